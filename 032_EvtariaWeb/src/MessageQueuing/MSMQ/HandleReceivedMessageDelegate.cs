/*
 * Declares a delegate that passes one received XML message to a handler and an enum for the
 * handler's receive-more-or-stop answer.
 */
namespace Evtaria.Web.MessageQueuing.MSMQ
{
	public delegate HandleReceivedMessageResult HandleReceivedMessageDelegate (Evtaria.Xml.CXMLMessage xmlReceiveMessage);
	/// <summary>
	/// ReceiveMore is zero, so a default or uninitialized result means ReceiveMore.
	/// </summary>
	public enum HandleReceivedMessageResult { ReceiveMore, StopReceiving }
}
