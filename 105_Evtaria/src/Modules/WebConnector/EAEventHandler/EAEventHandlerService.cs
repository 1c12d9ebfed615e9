using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Evtaria.Modules.WebConnector.EAEventHandler
{
	/// <summary>
	/// Client of the event handler web service that the WS_EVENT requester calls: one SOAP
	/// operation, HandleEAEvent, taking the event and answering with a result code (0: handled)
	/// and an error text.
	/// </summary>
	[WebServiceBinding(Name = "EAEventHandlerSoap", Namespace = "http://evtaria.com/EAEventHandler")]
	public class EAEventHandlerService : SoapHttpClientProtocol
	{
		[SoapDocumentMethod("http://evtaria.com/EAEventHandler/HandleEAEvent", RequestNamespace = "http://evtaria.com/EAEventHandler", ResponseNamespace = "http://evtaria.com/EAEventHandler", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		[return: XmlElement("HandleEAEventResult")]
		public EAResponseType HandleEAEvent(EAEventType EAEvent)
		{
			object[] results = this.Invoke("HandleEAEvent", new object[] { EAEvent });
			return (EAResponseType)results[0];
		}
	}

	[XmlType(Namespace = "http://evtaria.com/EAEventHandler")]
	public class EAEventType
	{
		public int ID;
		public string Name;
		public string Type;
		public DateTime Timestamp;
		public ParameterType[] EventParameters;
		public ParameterType[] TicketParameters;
		public AttachmentType[] Attachments;
	}

	[XmlType(Namespace = "http://evtaria.com/EAEventHandler")]
	public class ParameterType
	{
		public string Name { get; set; }
		public string Value { get; set; }
	}

	[XmlType(Namespace = "http://evtaria.com/EAEventHandler")]
	public class AttachmentType
	{
		public AttEncodingType Encoding;
		public string Location;
		public string ID;
		public string ContentType;
		public string Value;
	}

	[XmlType(Namespace = "http://evtaria.com/EAEventHandler")]
	public enum AttEncodingType
	{
		noencoding,
		base64
	}

	[XmlType(Namespace = "http://evtaria.com/EAEventHandler")]
	public class EAResponseType
	{
		public int Result;
		public string ErrorMsg;
	}
}
