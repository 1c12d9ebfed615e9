/*
 * Turns a signed "ModuleSettings" XML message into license data. FromXMLMessage runs its checks in
 * a fixed order and returns the first failure: command name, the Licensed parameter, the target
 * service name, the header timestamp's age, and then the signature against the embedded public
 * key. After that it decodes the base64 ModuleRestrictions into a ModuleLicense and stores it
 * under that license's name, copies the numeric counters, and may add a common-restrictions
 * ModuleLicense. The restriction getters read only the entry named "mmserver-cfg" in that
 * dictionary, so they depend on a successful parse having put it there.
 */
using System;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Text;

using Newtonsoft.Json; //http://www.codeplex.com/Json .NET

using Evtaria.Xml;
using Evtaria.Common.Conversion;
using Evtaria.Common.Security;


namespace Evtaria.Common.Licensing
{
	public class LicenseInfo
	{
		/// <summary>
		/// FromXMLMessage returns these values. Only Parsed means the instance was filled and
		/// Initialized set; every other value names the first check that failed.
		/// </summary>
		public enum ParsingResult
		{
			Parsed = 0,
			NoModuleSettingsMessage = 1,
			NoLicenseInformation = 2,
			InvalidSignature = 3,
			InvalidLicenseName = 4,
			InvalidMessage = 5,
			MessageExpired = 6,
		}

		private string m_strName = "";
		private string[] m_astrAllowedModules;
		private string[] m_astrForbiddenModules;
		private int m_nClients;
		private int m_nRecipients;
		private int m_nThroughput;
		private int m_nSubscriptionUsers;
		private bool m_bInitialized;

		/// <summary>
		/// Keyed by each ModuleLicense's LicenseName. It holds the module's own restrictions and,
		/// when present and differently named, the common restrictions.
		/// </summary>
		private Dictionary<string, ModuleLicense> m_dictModuleLicenses = new Dictionary<string, ModuleLicense>();

		#region public properties
		public int Clients 
		{
			get { return this.m_nClients; }
		}
		public int Recipients 
		{
			get { return this.m_nRecipients; }
		}
		public int Throughput 
		{
			get { return this.m_nThroughput; }
		}
		public int SubscriptionUsers 
		{
			get { return this.m_nSubscriptionUsers; }
		}

		public Dictionary<string, ModuleLicense> ModuleLicenses 
		{
			get { return this.m_dictModuleLicenses; }
		}
		public bool Initialized 
		{
			get { return this.m_bInitialized; }
		}

		public DateTime TimeStamp 
		{
			get;
			private set;
		}

		/// <summary>
		/// True once the current UTC time is more than one day past TimeStamp, e.g. a TimeStamp of
		/// 10:00 is expired from just after 10:00 the next day. A never-parsed instance has
		/// TimeStamp DateTime.MinValue, so it counts as expired.
		/// </summary>
		public bool IsExpired()
		{
			DateTime dt = DateTime.UtcNow;
			return (dt.CompareTo (this.TimeStamp.Add (new TimeSpan(1, 0, 0, 0))) > 0);
		}
		#endregion public properties

		/// <summary>
		/// Uses one name both for the target service and for the license name inside the
		/// restrictions.
		/// </summary>
		public ParsingResult FromXMLMessage(CXMLMessage xmlMessage, string strLicenseName)
		{
			return FromXMLMessage(xmlMessage, strLicenseName, strLicenseName);
		}
		public ParsingResult FromXMLMessage(CXMLMessage xmlMessage, string strLicenseName, DateTime dtMustNotBeOlderThan)
		{
			return FromXMLMessage(xmlMessage, strLicenseName, strLicenseName, dtMustNotBeOlderThan);
		}
		public ParsingResult FromXMLMessage(CXMLMessage xmlMessage, string strLicenseNameModule, string strLicenseNameModuleRestrictions)
		{
			// Default age limit: the message timestamp may be at most one day older than the
			// current UTC time.
			return FromXMLMessage(xmlMessage, strLicenseNameModule, strLicenseNameModuleRestrictions, DateTime.UtcNow.Subtract(TimeSpan.FromDays(1)));
		}

		public ParsingResult FromXMLMessage(CXMLMessage xmlMessage, string strLicenseNameModule, string strLicenseNameModuleRestrictions, DateTime dtMustNotBeOlderThan)
		{
			if (xmlMessage.GetNodeValue("mm_message/mm_command/@name") != "ModuleSettings")
			{
				return ParsingResult.NoModuleSettingsMessage;
			}

			NameValueCollection nvcCommandParams = xmlMessage.GetCommandParameters(false);
			if (string.IsNullOrEmpty(nvcCommandParams["Licensed"]))
			{
				return ParsingResult.NoLicenseInformation;
			}

			string strServiceOfLicense;
			ModuleServiceAddress adrServiceTo = xmlMessage.GetServiceAddressTo();
			// A non-empty queue name takes precedence over the module name.
			if (string.IsNullOrEmpty(adrServiceTo.QueueName))
			{
				strServiceOfLicense = adrServiceTo.ModuleName;
			}
			else
			{
				strServiceOfLicense = adrServiceTo.QueueName;
			}

			// This comparison is case-sensitive, unlike the later license-name check.
			if (strServiceOfLicense != strLicenseNameModule) //msg_header.service_from (request / response) or msg_header.service_to (dispatching events)
			{
				return ParsingResult.InvalidLicenseName;
			}

			DateTime dt;
			// The message is expired when the limit is later than its timestamp, e.g. with the
			// default limit of now minus one day, a timestamp 30 hours old gives MessageExpired. A
			// missing or unparseable timestamp gives InvalidMessage.
			if (DateTime.TryParse(xmlMessage.GetNodeValue("mm_message/mm_header/@timestamp"), out dt))
			{
				if (dtMustNotBeOlderThan.CompareTo (dt) > 0)
				{
					return ParsingResult.MessageExpired;
				}
			}
			else
			{
				return ParsingResult.InvalidMessage;
			}

			// TimeStamp is assigned before the signature check, so it holds the message time even
			// when InvalidSignature is then returned.
			TimeStamp = dt;

			CryptHelper cryptHelper = new CryptHelper();
			string strPublicKey = "BgIAAAAkAABSU0ExAAIAAAEAAQDZWTC57jTjor3C87Oxx4H5Allc+bFX123DCL3YKPfJbexfGkJ1AmEiB7XcPLhRLMIE8FT7noVmGlDfFoxoQEup";
			// The name and age checks run before this point, so those results are reported without
			// verifying the signature.
			if (!cryptHelper.VerifySignedMessage(strPublicKey, xmlMessage))
			{
				return ParsingResult.InvalidSignature;
			}

			string strModuleRestrictionsBase64 = nvcCommandParams["ModuleRestrictions"];
			if (strModuleRestrictionsBase64 == null)
			{
				return ParsingResult.InvalidMessage;
			}

			UnicodeEncoding encoder = new UnicodeEncoding();

			// The restrictions arrive as base64 of UTF-16 little-endian text (UnicodeEncoding's
			// default). Invalid base64 throws FormatException instead of returning a
			// ParsingResult.
			byte[] aTemp = System.Convert.FromBase64String(strModuleRestrictionsBase64);
			strModuleRestrictionsBase64 = encoder.GetString(aTemp);

			ModuleLicense moduleLicense = new ModuleLicense();
			if (!moduleLicense.ParseModuleRestrictions(strModuleRestrictionsBase64))
			{
				return ParsingResult.InvalidMessage;
			}

			// Compared case-insensitively, so "ModA" matches "moda".
			if (moduleLicense.LicenseName.ToLower() != strLicenseNameModuleRestrictions.ToLower())
			{
				return ParsingResult.InvalidLicenseName;
			}
			// Only the exact value "1" counts as licensed; any other non-empty value gives false.
			moduleLicense.Licensed = (nvcCommandParams["Licensed"] == "1");

			//load licensed info (special for licensing module)
			int nValue;
			// A missing or non-numeric counter leaves its previous value, which is 0 on a fresh
			// instance.
			if (int.TryParse(nvcCommandParams["Clients"], out nValue))
			{
				this.m_nClients = nValue;
			}
			if (int.TryParse(nvcCommandParams["Recipients"], out nValue))
			{
				this.m_nRecipients = nValue;
			}
			if (int.TryParse(nvcCommandParams["Throughput"], out nValue))
			{
				this.m_nThroughput = nValue;
			}
			if (int.TryParse(nvcCommandParams["SubscriptionUsers"], out nValue))
			{
				this.m_nSubscriptionUsers = nValue;
			}
			
			// Dictionary.Add throws ArgumentException if this name is already present, e.g. when a
			// second message is parsed into the same instance.
			m_dictModuleLicenses.Add(moduleLicense.LicenseName, moduleLicense);

			//parse common module restrictions
			string strCommonModuleRestrictionsBase64 = nvcCommandParams["CommonRestrictions"];
			// Common restrictions are optional. If they fail to parse they are skipped without
			// error, and an entry whose name already exists is not replaced.
			if (!string.IsNullOrEmpty (strCommonModuleRestrictionsBase64))
			{
				aTemp = System.Convert.FromBase64String(strCommonModuleRestrictionsBase64);
				strCommonModuleRestrictionsBase64 = encoder.GetString(aTemp);

				ModuleLicense moduleLicenseCommon = new ModuleLicense();
				if (moduleLicenseCommon.ParseModuleRestrictions(strCommonModuleRestrictionsBase64))
				{
					if (!m_dictModuleLicenses.ContainsKey(moduleLicenseCommon.LicenseName))
					{
						m_dictModuleLicenses.Add(moduleLicenseCommon.LicenseName, moduleLicenseCommon);
					}
				}
			}

			m_bInitialized = true;

			return ParsingResult.Parsed;
		}

		/// <summary>
		/// Each of the three getters returns false with 0 when there is no "mmserver-cfg" entry;
		/// otherwise it returns that entry's aggregate for the named restriction.
		/// </summary>
		public bool GetCommonRestrictionValueMax(string strRestrictionName, out long lValue)
		{
			lValue = 0;
			ModuleLicense moduleLicenseCommon;
			if (!this.m_dictModuleLicenses.TryGetValue ("mmserver-cfg", out moduleLicenseCommon))
			{
				return false;
			}

			return moduleLicenseCommon.GetRestrictionValueMax(strRestrictionName, out lValue);
		}

		public bool GetRestrictionValueSum(string strRestrictionName, out long lValue)
		{
			lValue = 0;
			ModuleLicense moduleLicenseCommon;
			if (!this.m_dictModuleLicenses.TryGetValue ("mmserver-cfg", out moduleLicenseCommon))
			{
				return false;
			}

			return moduleLicenseCommon.GetRestrictionValueSum(strRestrictionName, out lValue);
		}

		public bool GetRestrictionValueLogicalDisjunct(string strRestrictionName, out long lValue)
		{
			lValue = 0;
			ModuleLicense moduleLicenseCommon;
			if (!this.m_dictModuleLicenses.TryGetValue ("mmserver-cfg", out moduleLicenseCommon))
			{
				return false;
			}

			return moduleLicenseCommon.GetRestrictionValueLogicalDisjunct(strRestrictionName, out lValue);
		}
	}
}
