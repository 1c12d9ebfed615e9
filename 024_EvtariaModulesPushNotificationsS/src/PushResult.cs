using Evtaria.Xml;

namespace Evtaria.Modules.PushNotifications.Services
{
	/// <summary>
	/// Outcome of one push: whether the push server took it, and what it answered. A result
	/// without its own XML is matched to its message by MessageIndex.
	/// </summary>
	public class PushResult
	{
		public int MessageIndex { get; set; }

		public bool Success { get; set; }

		public string Error { get; set; }

		public string ResponseCode { get; set; }

		public string ResponseMessage { get; set; }

		public CXMLMessage XMLMessage { get; set; }
	}
}
