/*
 * Carries descriptive data for a communication link (media type, splitter settings and four text
 * fields) and converts it to and from an XML string through the project's XML serializer. The four
 * string setters run each value through an XML trimming helper before storing it, so a getter may
 * return a different string than the one assigned, while the two typed properties keep their
 * values exactly as given. FromXML gives null instead of an object when the serializer's result is
 * null or of another type.
 */
using System;

namespace Evtaria.Common.CommLinks
{
    [Serializable]
    public class CommLinkMetaData
    {
        private Evtaria.Common.Definitions.MediaType.MediaTypes m_MediaType;
        private Evtaria.Common.SplitterSettings.SplitterSettings m_SplitterSettings;
        private string m_strProtocolName;
        private string m_strName;
        private string m_strDescription;
        private string m_strGroup;


        /// <summary>
        /// MediaType
        /// </summary>
        public Evtaria.Common.Definitions.MediaType.MediaTypes MediaType
        {
            set
            {
                m_MediaType = value;
            }
            get
            {
                return m_MediaType;
            }
        }


        /// <summary>
        /// SplitterSettings
        /// </summary>
        public Evtaria.Common.SplitterSettings.SplitterSettings SplitterSettings
        {
            set
            {
                m_SplitterSettings = value;
            }
            get
            {
                return m_SplitterSettings;
            }
        }


        /// <summary>
        /// ProtocolName
        /// </summary>
        public string ProtocolName
        {
            set
            {
                // Trimming happens on assignment, not on read, so ToXML writes the already trimmed
                // value; Name, Description and Group follow the same rule.
                m_strProtocolName = Evtaria.Xml.XmlHelper.TrimXmlElementValue( value );
            }
            get
            {
                return m_strProtocolName;
            }
        }


        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            set
            {
                m_strName = Evtaria.Xml.XmlHelper.TrimXmlElementValue( value );
            }
            get
            {
                return m_strName;
            }
        }


        /// <summary>
        /// Description
        /// </summary>
        public string Description
        {
            set
            {
                m_strDescription = Evtaria.Xml.XmlHelper.TrimXmlElementValue( value );
            }
            get
            {
                return m_strDescription;
            }
        }


        /// <summary>
        /// Group
        /// </summary>
        public string Group
        {
            set
            {
                m_strGroup = Evtaria.Xml.XmlHelper.TrimXmlElementValue( value );
            }
            get
            {
                return m_strGroup;
            }
        }

        public string ToXML()
        {
            return Evtaria.Xml.XmlObjectSerializer.GetObjectXmlString(this, true);
        }

        public static CommLinkMetaData FromXML( string strXML )
        {
            object objectFromXml = Evtaria.Xml.XmlObjectSerializer.GetObjectFromXmlString(strXML, typeof(CommLinkMetaData));
            // The type test keeps a non-null result of another type from being returned, and the
            // as-cast after it then cannot yield null.
            if (objectFromXml != null && objectFromXml is CommLinkMetaData )
                return objectFromXml as CommLinkMetaData;
            return null;
        }
    }
}
