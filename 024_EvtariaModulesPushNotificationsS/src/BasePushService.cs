/*
 * Provides the shared base for push services. Start and Stop do nothing, Push reports failure, and
 * IsValidMessage accepts any non-null message, so subclasses override what they need. Subclasses
 * pass results and status to subscribers through the two protected Handle methods, which ignore
 * null arguments and do nothing when there are no subscribers.
 */
using Evtaria.Common.Logging;
using Evtaria.Xml;

namespace Evtaria.Modules.PushNotifications.Services
{
	/// <summary>
	/// Provides delegation and service objects to a push service implementation.
	/// </summary>
	public abstract class BasePushService : IPushService
	{
		#region FIELD

		/// <summary>
		/// These limits are available to subclasses, but nothing in this class checks them.
		/// </summary>
		protected const int MAX_SUBJECT_LENGTH = 60;
		protected const int MAX_TEXT_LENGTH = 120;

		#endregion FIELD

		#region EVENT

		public event PushResultDelegate OnPushResult;

		public event PushStatusDelegate OnPushStatus;

		#endregion EVENT

		#region PROPERTY

		/// <summary>
		/// Represents the logging service.
		/// </summary>
		public CTraceLogger Logger { get; set; }

		#endregion PROPERTY

		#region METHOD

		public virtual void Start()
		{
		}

		public virtual void Stop()
		{
		}

		public virtual bool IsValidMessage(CXMLMessage xmlMessage)
		{
			if (xmlMessage == null)
				return false;

			return true;
		}

		public virtual bool Push(PushData pushData)
		{
			return false;
		}

		protected void HandlePushResult(PushResult result)
		{
			if (result == null)
				return;

			if (this.OnPushResult != null)
				this.OnPushResult(this, result);
		}

		protected void HandlePushStatus(PushStatus status)
		{
			if (status == null)
				return;

			if (this.OnPushStatus != null)
				this.OnPushStatus(this, status);
		}

		#endregion METHOD
	}
}
