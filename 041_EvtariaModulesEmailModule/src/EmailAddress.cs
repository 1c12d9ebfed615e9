using System;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// One recipient as the message names it: "user@domain" or "Display Name &lt;user@domain&gt;".
	/// </summary>
	public class EmailAddress
	{
		public string Address { get; set; }
		public string DisplayName { get; set; }

		public EmailAddress(string strAddress)
		{
			strAddress = strAddress.Trim();
			int nStart = strAddress.LastIndexOf('<');
			int nEnd = strAddress.LastIndexOf('>');
			if (nStart >= 0 && nEnd > nStart)
			{
				Address = strAddress.Substring(nStart + 1, nEnd - nStart - 1).Trim();
				DisplayName = strAddress.Substring(0, nStart).Trim().Trim('"');
			}
			else
			{
				Address = strAddress;
				DisplayName = string.Empty;
			}
		}

		/// <summary>
		/// The part after the last "@", or null when there is none.
		/// </summary>
		public static string GetDomainFromAddress(string strAddress)
		{
			if (string.IsNullOrEmpty(strAddress))
			{
				return null;
			}
			int nPosition = strAddress.LastIndexOf('@');
			if (nPosition < 0 || nPosition == strAddress.Length - 1)
			{
				return null;
			}
			return strAddress.Substring(nPosition + 1).Trim().TrimEnd('>');
		}
	}
}
