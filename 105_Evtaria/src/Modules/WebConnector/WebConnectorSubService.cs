using System;
using System.Collections.Specialized;
using Evtaria.Messaging.Attachments;

namespace Evtaria.Modules.WebConnector
{
	/// <summary>
	/// Base of the web connector's services: one target URL, the request timeout and the number of
	/// resends, read from the service's configuration; the predefined services keep the defaults.
	/// </summary>
	public abstract class WebConnectorSubService : SubService
	{
		protected WebConnectorMainBase m_MainService;
		protected string m_strTargetURL = "";
		protected TimeSpan m_tsRequestTimeout = TimeSpan.FromSeconds(30);
		protected int m_nResendAttempts = 0;

		public WebConnectorSubService(WebConnectorMainBase mainService)
		{
			m_MainService = mainService;
			MainModule = mainService;
		}

		public string TargetURL
		{
			get { return m_strTargetURL; }
		}

		public TimeSpan RequestTimeout
		{
			get { return m_tsRequestTimeout; }
		}

		public int ResendAttempts
		{
			get { return m_nResendAttempts; }
		}

		/// <summary>
		/// Reads and writes attachments in the attachment directory the server's module settings
		/// name.
		/// </summary>
		public AttachmentHelper AttachmentHelper
		{
			get { return new AttachmentHelper(m_MainService.ModuleSettings.AttachmentDirectory); }
		}

		protected override NameValueCollection GetProperties()
		{
			NameValueCollection configCollection = base.GetProperties();
			configCollection.Add("TargetURL", m_strTargetURL);
			configCollection.Add("RequestTimeout", ((int)m_tsRequestTimeout.TotalSeconds).ToString());
			configCollection.Add("ResendAttempts", m_nResendAttempts.ToString());
			return configCollection;
		}

		/// <summary>
		/// The timeout is given in seconds; a missing or unreadable number keeps the default.
		/// </summary>
		protected override bool SetProperties(NameValueCollection configCollection)
		{
			if (base.SetProperties(configCollection) == false)
			{
				return false;
			}
			m_strTargetURL = configCollection["TargetURL"] ?? "";
			int nValue;
			if (int.TryParse(configCollection["RequestTimeout"], out nValue) && nValue > 0)
			{
				m_tsRequestTimeout = TimeSpan.FromSeconds(nValue);
			}
			if (int.TryParse(configCollection["ResendAttempts"], out nValue))
			{
				m_nResendAttempts = nValue;
			}
			return true;
		}
	}
}
