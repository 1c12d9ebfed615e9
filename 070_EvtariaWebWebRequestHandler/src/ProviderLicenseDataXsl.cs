/*
 * Maps a License XML element to an object holding a license name and a typed signature. ToXML and
 * FromXML convert in each direction through XmlObjectSerializer. Text values pass through
 * XmlHelper.TrimXmlElementValue when set, and the signature keeps its text as element content with
 * its kind as an attribute.
 */
using System;
using System.Xml.Serialization;
using Evtaria.Xml;

namespace Evtaria.Web.WebRequestHandler
{
    /// <summary>
    /// Container for license information.
    /// </summary>
	[Serializable]
	[XmlRoot("License")]
	public class ProviderLicenseDataXsl
	{
        public enum SignatureType { Full, LicenseName }

        /// <summary>
        /// Contains the message signature;
        /// </summary>
        [Serializable]
        public class LicenseDataSignatureXsl
        {
            private string m_strValue;

            [XmlText]
            public string Value
            {
                get { return m_strValue; }
                set { m_strValue = XmlHelper.TrimXmlElementValue(value); }
            }

            private SignatureType m_Type;

            /// <summary>
            /// XmlAttribute writes this as a Type attribute on the signature element, using the
            /// enum member name, for example Type="Full" or Type="LicenseName".
            /// </summary>
            [XmlAttribute]
            public SignatureType Type
            {
                get { return m_Type; }
                set { m_Type = value; }
            }
        }

        #region structure members
        private string m_strLicenseName;
		public string  LicenseName 
		{
  			get { return m_strLicenseName; } 
  			set { m_strLicenseName = XmlHelper.TrimXmlElementValue(value); }
		}

        private LicenseDataSignatureXsl m_Signature;
        public LicenseDataSignatureXsl Signature
        {
            get { return m_Signature; }
            set { m_Signature = value; }
        }
        #endregion

        /// <summary>
        /// Converts the information to a xml string.
        /// </summary>
        public string ToXML()
        {
            return XmlObjectSerializer.GetObjectXmlString(this, true);
        }

        /// <summary> 
        /// Converts an xml string to ProviderLicenseDataXsl.
        /// </summary>
        public static ProviderLicenseDataXsl FromXML(string strXML)
        {
            // Returns null when the parsed object is null or is not a ProviderLicenseDataXsl.
            // Because of the explicit is check, the as cast below cannot yield null.
            object objParsed = XmlObjectSerializer.GetObjectFromXmlString(strXML, typeof(ProviderLicenseDataXsl));
            if ((objParsed != null) &&
                (objParsed is ProviderLicenseDataXsl))
            {
                return (objParsed as ProviderLicenseDataXsl);
            }
            return null;
        }
    }
}
