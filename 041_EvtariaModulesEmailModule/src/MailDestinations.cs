/*
 * Holds an email's recipients in separate To, Cc and Bcc lists, which are filled either directly
 * through the list properties or by parsing a semicolon-separated string in the second
 * constructor. In that string each entry may start with a to:, cc: or bcc: prefix, matched
 * case-insensitively, to choose its list, and entries without a prefix go to To.
 * FirstAvailableAddress picks one recipient to stand for the whole set, and Domain carries a
 * MailDomain set by callers.
 */
using System;
using System.Collections.Generic;

namespace Evtaria.Modules.EmailModule
{
	public class MailDestinations
	{
		private List<EmailAddress> m_listTo = new List<EmailAddress>();
		public List<EmailAddress> ToList { get { return m_listTo; } }

		private List<EmailAddress> m_listCC = new List<EmailAddress>();
		public List<EmailAddress> CcList { get { return m_listCC; } }

		private List<EmailAddress> m_listBcc = new List<EmailAddress>();
		public List<EmailAddress> BccList { get { return m_listBcc; } }

		/// <summary>
		/// Checks To, then Cc, then Bcc and returns the first entry of the first non-empty list, or
		/// null when all three are empty.
		/// </summary>
		public EmailAddress FirstAvailableAddress
		{
			get
			{
				if(m_listTo.Count > 0)
				{
					return m_listTo[0];
				}
				if(m_listCC.Count > 0)
				{
					return m_listCC[0];
				}
				if(m_listBcc.Count > 0)
				{
					return m_listBcc[0];
				}
				return null;
			}
		}

		public MailDomain Domain { get; set; }

		public MailDestinations()
		{
		}

		public MailDestinations(string strTo, string strDefaultRecipientDomain)
		{
			// Split semicolon separated list into List objects
			string[] strRecips = strTo.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			foreach(string s in strRecips)
			{
				string strAddr = s.Trim();
				if(!string.IsNullOrEmpty(strAddr))
				{
					// try to apply default destination domain
					if(!string.IsNullOrEmpty(strDefaultRecipientDomain) && strAddr.IndexOf('@') == -1)
					{
						strAddr = strAddr + "@" + strDefaultRecipientDomain;
					}
					if(strAddr.StartsWith("to:", StringComparison.InvariantCultureIgnoreCase))
					{
						// Requires at least one character after the three-character prefix.
						if (strAddr.Length >= 4)
						{
							strAddr = strAddr.Substring("to:".Length);
							EmailAddress addr = new EmailAddress(strAddr);
							m_listTo.Add(addr);
						}
					}
					else if(strAddr.StartsWith("bcc:", StringComparison.InvariantCultureIgnoreCase))
					{
						if (strAddr.Length >= 5)
						{
							strAddr = strAddr.Substring("bcc:".Length);
							EmailAddress addr = new EmailAddress(strAddr);
							m_listBcc.Add(addr);
						}
					}
					else if(strAddr.StartsWith("cc:", StringComparison.InvariantCultureIgnoreCase))
					{
						if (strAddr.Length >= 4)
						{
							strAddr = strAddr.Substring("cc:".Length);
							EmailAddress addr = new EmailAddress(strAddr);
							m_listCC.Add(addr);
						}
					}
					else
					{
						// default, if no keyword is set, assume 'to'
						EmailAddress addr = new EmailAddress(strAddr);
						m_listTo.Add(addr);
					}
				}
			}
		}
	}
}
