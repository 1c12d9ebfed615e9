/*
 * Wraps an OPC AE SubscriptionState together with a name. Without a given state, it creates one
 * with defaults: active, zero buffer time and keep-alive, a maximum size of 1024, and the name. A
 * given state is used as it is.
 */
using Opc.Ae;

namespace Evtaria.Modules.OPCConnector.OpcInterfaces.Ae
{
	public class AeState
	{
		private SubscriptionState m_subscriptionState = null;
		private string m_strName;

		public AeState(SubscriptionState state, string strName)
		{
			if (state == null)
			{
				this.m_subscriptionState = new SubscriptionState();
				// The name must be set before GetDefaults runs, because GetDefaults copies it into
				// the state's Name.
				this.m_strName = strName;
				GetDefaults();
			}
			else
			{
				this.m_subscriptionState = state;
			}
			this.m_strName = strName;
		}

		public SubscriptionState GetSubscriptionState
		{
			get { return this.m_subscriptionState; }
		}

		public bool ActiveState
		{
			get { return this.m_subscriptionState.Active; }
			set { this.m_subscriptionState.Active = value; }
		}

		public void GetDefaults()
		{
			this.m_subscriptionState.Active = true;
			this.m_subscriptionState.BufferTime = 0;
			this.m_subscriptionState.KeepAlive = 0;
			this.m_subscriptionState.MaxSize = 1024;
			this.m_subscriptionState.Name = this.m_strName;
		}

		/// <summary>
		/// Overwrites all five values, including the state's Name, which then may differ from the
		/// stored name.
		/// </summary>
		public void SetStateValues(bool bActive, int nBufferTime, int nKeepAlive, int nMaxSize, string strName)
		{
			this.m_subscriptionState.Active = bActive;
			this.m_subscriptionState.BufferTime = nBufferTime;
			this.m_subscriptionState.KeepAlive = nKeepAlive;
			this.m_subscriptionState.MaxSize = nMaxSize;
			this.m_subscriptionState.Name = strName;
		}

	}
}
