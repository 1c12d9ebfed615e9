/*
 * Keeps string codes for component types and a static registry of BusinessComponentType objects
 * keyed by name. Parse fills the registry from the configType nodes of an XML document. Types is
 * null until Parse has run, and each Parse call replaces the whole registry.
 */
using System.Collections.Generic;

using System.Xml;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
	public class BusinessComponentTypes
	{
		public const string EMAIL						= "EMAIL";
		public const string XMS							= "XMS";
		public const string XMSC						= "XMSC";
        public const string SMPPSERVERSERVICE           = "SMPPSERVER";
        public const string TWOWAYSOAP                  = "TWOWAYSOAP";
        public const string MM7SERVER                   = "MM7SERVER";
        public const string INTERNAL_SMTP_MANAGER       = "SMTPSERVER";
		public const string SPLITTING					= "SPLITTING";
		public const string SYSTEM						= "SYSTEM";
        public const string ROUTING                     = "ROUTING";
        public const string BILLINGGENERALSETTINGS      = "BILLINGGENERALSETTINGS";
        public const string BILLINGPRICES               = "BILLINGPRICES";
        public const string BILLINGMODELS               = "BILLINGMODELS";
        public const string MMSEND                      = "MMSEND";
        public const string FILE_INTERFACE              = "FILE_INTERFACE";

		public static Dictionary<string, BusinessComponentType> Types
		{
			get { return m_businessComponentTypes; }
		}

		public static void Parse(XmlDocument doc)
		{
			// The new dictionary is published before the loop. So a document without configType
			// nodes leaves an empty registry, and an exception partway through leaves the entries
			// added so far.
			m_businessComponentTypes = new Dictionary<string, BusinessComponentType>();

			XmlNodeList ndList = doc.SelectNodes("config/configTypes/configType");

            if (ndList == null)
            {
                return;
            }

			foreach (XmlNode nd in ndList)
			{
				BusinessComponentType type = BusinessComponentType.Parse(nd);
				// Dictionary.Add throws ArgumentException when two nodes share a name.
				m_businessComponentTypes.Add(type.Name, type);
			}
		}

		private static Dictionary<string, BusinessComponentType> m_businessComponentTypes;
	}
}
