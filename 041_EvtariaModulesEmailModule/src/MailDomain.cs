/*
 * Caches the MX records for one mail domain, together with a port and the time the entry was
 * created. Callers can pick the preferred mail exchanger and tell when the cached lookup has
 * outlived its TTL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Messaging.DNS;

namespace Evtaria.Modules.EmailModule
{

	public class MailDomain
	{
		public string Domain { get; set; }

		private List<RecordMX> m_listMXRecords = new List<RecordMX>();
		public List<RecordMX> MXRecords { get { return m_listMXRecords; } }

		public RecordMX DefaultMXRecord
		{
			get
			{
				if(m_listMXRecords.Count == 0)
				{
					return null;
				}
				// The lowest PREFERENCE wins, so records with 20 and 10 yield the one with 10.
				return m_listMXRecords.OrderBy(r => r.PREFERENCE).First();
			}
		}

		public string DefaultMailServer
		{
			get
			{
				if(m_listMXRecords.Count == 0)
				{
					return null;
				}
				return DefaultMXRecord.EXCHANGE;
			}
		}

		public DateTime Created { get; set; }

		public bool RecordExpired
		{
			get
			{
				RecordMX mx = DefaultMXRecord;
				// return true on no record
				if(mx == null || mx.RR == null)
				{
					return true;
				}
				// check ttl
				if(Created.AddSeconds(mx.RR.TTL) < DateTime.Now)
				{
					return true;
				}
				// OK
				return false;
			}
		}

		public int Port { get; set; }

		public MailDomain(string strDomain, int iPort)
		{
			Domain = strDomain;
			Created = DateTime.Now;
			Port = iPort;
		}
	}
}
