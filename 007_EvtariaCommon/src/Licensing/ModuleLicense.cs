/*
 * Holds one license's restrictions parsed from text of the form "name: key=value, key=value;". A
 * key may repeat and then collects several values in order. GetRestrictionValueMax,
 * GetRestrictionValueSum and GetRestrictionValueLogicalDisjunct combine a key's values by maximum,
 * sum or bitwise OR. LicenseInfo fills instances and stores them by LicenseName.
 */
using System;
using System.Collections.Generic;

using Evtaria.Common.Conversion;


namespace Evtaria.Common.Licensing
{
	public class ModuleLicense
	{
		public class RestrictionParams
		{
			public const string MAX_SERVICES = "MaxServices";
			public const string MAX_INSTANCES = "MaxInstances";
			public const string SECURITY_MODE = "SecurityMode";
			public const string PUBLIC_KEY = "PublicKey";
		}

		/// <summary>
		/// A value of -1 makes the max and sum getters return -1 at once.
		/// </summary>
		public const int INFINITE = -1; //no restriction

		private string m_strLicenseName = "";
		private bool m_bLicensed;
		/// <summary>
		/// Maps each parameter name to all its values in the order they appeared.
		/// </summary>
		private Dictionary <string, string[]> m_dictModuleRestrictions = new Dictionary<string,string[]>();

		#region properties
		public string LicenseName 
		{
			get { return m_strLicenseName; }
			set { m_strLicenseName = value; }
		}

		public bool Licensed 
		{
			get { return m_bLicensed; }
			set { m_bLicensed = value; }
		}
		public Dictionary <string, string[]> ModuleRestrictions 
		{
			get { return m_dictModuleRestrictions; }
		}

		#endregion

		public ModuleLicense() {}

		public bool ParseModuleRestrictions(string strModuleRestrictions)
		{
			// Exactly one ':' is required, so "a:b:c" or text without a colon returns false.
			string[] aParts = strModuleRestrictions.Split(':');
			if (aParts.Length != 2) 
			{
				return false;
			}

			this.m_strLicenseName = aParts[0].Trim();
			if (this.m_strLicenseName == string.Empty)
			{
				return false;
			}

			// Trailing ';' and spaces are stripped from both ends, and empty entries such as those
			// from ",," are dropped.
			strModuleRestrictions = aParts[1].Trim(new Char[] {';', ' '});
			string[] aRestrictions = strModuleRestrictions.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
			foreach (string strRestriction in aRestrictions)
			{
				// Splits only on the first '=', so values may contain '='; an entry without '=' is
				// ignored.
				string[] aRestriction = strRestriction.Split(new char[] { '=' }, 2, StringSplitOptions.None);
				if (aRestriction.Length == 2)
				{
					string strParam = aRestriction[0].Trim();
					string strValue = aRestriction[1].Trim();
					// The first occurrence is stored even when empty; later empty duplicates are
					// ignored. For example "m: MaxInstances=2, MaxInstances=3" yields ["2","3"].
					if (!this.m_dictModuleRestrictions.ContainsKey(strParam))
					{
						this.m_dictModuleRestrictions.Add(strParam, new string[]{strValue});
					}
					else if (strValue.Length > 0)
					{
						string[] astrValues = this.m_dictModuleRestrictions[strParam];
						Array.Resize <string>(ref astrValues, astrValues.Length + 1);
						astrValues[astrValues.Length - 1] = strValue;
						this.m_dictModuleRestrictions[strParam] = astrValues;
					}
				}
			}

			return true;
		}

		public bool GetRestrictionValueMax(string strRestrictionName, out long lValue)
		{
			lValue = 0;
			if (!this.m_dictModuleRestrictions.ContainsKey(strRestrictionName))
			{				
				return false;
			}

			// If no value parses as a number, the method still returns true with -10000000.
			// Examples: ["2","5"] gives 5, and ["2","-1"] gives -1.
			long lMaxValue = -10000000;
			foreach (string strValue in this.m_dictModuleRestrictions[strRestrictionName])
			{
				long lValueCurrent;
				if (long.TryParse(strValue, out lValueCurrent))
				{
					if (lValueCurrent == ModuleLicense.INFINITE)
					{
						lValue = ModuleLicense.INFINITE;
						return true;
					}
					else if (lValueCurrent > lMaxValue)
					{
						lMaxValue = lValueCurrent;
					}
				}
			}

			lValue = lMaxValue;
			return true;
		}

		public bool GetRestrictionValueSum(string strRestrictionName, out long lValue)
		{
			lValue = 0;
			if (!this.m_dictModuleRestrictions.ContainsKey(strRestrictionName))
			{
				return false;
			}

			// Non-numeric values are skipped, e.g. ["2","x","3"] gives 5.
			long lSum = 0;
			foreach (string strValue in this.m_dictModuleRestrictions[strRestrictionName])
			{
				long lValueCurrent;
				if (long.TryParse(strValue, out lValueCurrent))
				{
					if (lValueCurrent == ModuleLicense.INFINITE)
					{
						lValue = ModuleLicense.INFINITE;
						return true;
					}
					else
					{
						lSum += lValueCurrent;
					}
				}
			}

			lValue = lSum;
			return true;
		}

		public bool GetRestrictionValueLogicalDisjunct(string strRestrictionName, out long lValue)
		{
			lValue = 0;
			if (!this.m_dictModuleRestrictions.ContainsKey(strRestrictionName))
			{
				return false;
			}

			// Bitwise OR of all numeric values, e.g. ["1","4"] gives 5. -1 is not special-cased
			// here, but OR with -1 already yields -1.
			long lValuePartial = 0;
			foreach (string strValue in this.m_dictModuleRestrictions[strRestrictionName])
			{
				long lValueCurrent;
				if (long.TryParse(strValue, out lValueCurrent))
				{
					lValuePartial |= lValueCurrent;
				}
			}

			lValue = lValuePartial;
			return true;
		}
	}
}
