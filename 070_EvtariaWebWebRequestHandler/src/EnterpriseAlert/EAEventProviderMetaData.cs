using System;
using Evtaria.Xml;

namespace Evtaria.Web.WebRequestHandler.EnterpriseAlert
{
    [Serializable]
    public class EAEventProviderMetaData
    {
        /// <summary>
        /// Describes one event parameter that the provider exposes. All three strings are trimmed
        /// on assignment.
        /// </summary>
        [Serializable]
        public class Parameter
        {
            private string m_strName;
            /// <summary> 
            /// The name of the event parameter specified by the application which uses the event
            /// provider or the name specified by the user (supplier master).
            /// </summary>
            public string Name
            {
                get { return m_strName; }
                // Trimming here also applies during deserialization, so surrounding whitespace in
                // the XML never reaches the stored name.
                set { m_strName = XmlHelper.TrimXmlElementValue(value); }
            }


            private string m_strDisplayName;
            /// <summary>
            /// The actual name displayed to the user.
            /// </summary>
            public string DisplayName
            {
                get { return m_strDisplayName; }
                set { m_strDisplayName = XmlHelper.TrimXmlElementValue(value); }
            }

            private string m_strDescription;
            /// <summary>
            /// An additional descriptive text.
            /// </summary>
            public string Description
            {
                get { return m_strDescription; }
                set { m_strDescription = XmlHelper.TrimXmlElementValue(value); }
            }
        }

        /// <summary>
        /// Null when the XML has no parameter list; callers must check it before they iterate.
        /// </summary>
        public Parameter[] Parameters { get; set; }

        public string ToXML()
        {
            return XmlObjectSerializer.GetObjectXmlString(this, true);
        }

        public static EAEventProviderMetaData FromXML(string strXML)
        {
            // Returns null rather than throwing when the result is null or of another type.
            object objParsed = XmlObjectSerializer.GetObjectFromXmlString(strXML, typeof(EAEventProviderMetaData));
            if ((objParsed != null) &&
                (objParsed is EAEventProviderMetaData))
            {
                return (objParsed as EAEventProviderMetaData);
            }
            return null;
        }
    }
}
