using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Lifetime;

namespace Evtaria.Common.DynamicAssemblies
{
	/// <summary>
	/// Renews the leases of remote objects registered with it until they are unregistered, so
	/// objects living in another AppDomain are not collected while in use.
	/// </summary>
	public class LifeTimeServicesSponsor : MarshalByRefObject, ISponsor
	{
		private readonly Dictionary<ILease, string> m_Leases = new Dictionary<ILease, string>();

		/// <summary>
		/// False when the object has no lease, e.g. it lives in this AppDomain.
		/// </summary>
		public bool Register(MarshalByRefObject obj, string strName)
		{
			ILease lease = System.Runtime.Remoting.RemotingServices.GetLifetimeService(obj) as ILease;
			if (lease == null)
				return false;
			lock (m_Leases)
			{
				lease.Register(this);
				m_Leases[lease] = strName;
			}
			return true;
		}

		public void UnregisterAll()
		{
			lock (m_Leases)
			{
				foreach (ILease lease in m_Leases.Keys)
				{
					try { lease.Unregister(this); }
					catch { }
				}
				m_Leases.Clear();
			}
		}

		public TimeSpan Renewal(ILease lease)
		{
			lock (m_Leases)
			{
				return m_Leases.ContainsKey(lease) ? lease.InitialLeaseTime : TimeSpan.Zero;
			}
		}

		/// <summary>
		/// The sponsor itself lives as long as its AppDomain.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
