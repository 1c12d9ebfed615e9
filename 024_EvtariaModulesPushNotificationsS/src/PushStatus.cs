using Evtaria.Xml;

namespace Evtaria.Modules.PushNotifications.Services
{
	/// <summary>
	/// A change of a pushed message's status (e.g. "buffered"), reported with its error code and
	/// description.
	/// </summary>
	public class PushStatus
	{
		public PushStatus()
		{
		}

		public PushStatus(PushData pushData)
		{
		}

		public int MessageIndex { get; set; }

		public string MessageStatus { get; set; }

		public int ErrorCode { get; set; }

		public string Description { get; set; }

		public CXMLMessage XMLMessage { get; set; }
	}
}
