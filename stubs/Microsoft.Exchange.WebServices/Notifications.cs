// Stands in for the EWS managed API's pull and push subscriptions and the server's event
// notifications (see Service.cs). The server side compares the subscribed folders' mails with
// what it saw last: a new mail is a Created and a NewMail event, a changed one Modified, a gone one
// Deleted. A push subscription's server thread posts them to the listener's URL as EWS's
// SendNotification SOAP request, a second after subscribing and then each second that something changed, and a
// status event after subscribing and every <frequency> minutes that nothing did; it ends when the
// listener answers Unsubscribe or can't be reached three times running.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;

namespace Microsoft.Exchange.WebServices.Data
{
	public enum EventType
	{
		Status,
		NewMail,
		Deleted,
		Modified,
		Moved,
		Copied,
		Created,
		FreeBusyChanged
	}

	public class ItemEvent
	{
		internal ItemEvent(EventType eventType, DateTime timeStamp, ItemId itemId, FolderId parentFolderId)
		{
			EventType = eventType;
			TimeStamp = timeStamp;
			ItemId = itemId;
			ParentFolderId = parentFolderId;
		}

		public EventType EventType { get; private set; }
		public DateTime TimeStamp { get; private set; }
		public ItemId ItemId { get; private set; }
		public ItemId OldItemId { get; private set; }
		public FolderId ParentFolderId { get; private set; }
		public FolderId OldParentFolderId { get; private set; }
	}

	public sealed class GetEventsResults
	{
		internal GetEventsResults(IEnumerable<ItemEvent> itemEvents)
		{
			ItemEvents = itemEvents.ToList();
		}

		public IEnumerable<ItemEvent> ItemEvents { get; private set; }
	}

	/// <summary>
	/// The server's view of the subscribed folders: the mails it saw last and their change keys.
	/// </summary>
	internal class FolderWatch
	{
		private readonly ExchangeService m_service;
		private readonly List<FolderId> m_folders;
		private readonly EventType[] m_eventTypes;
		private Dictionary<string, KeyValuePair<string, string>> m_seen;

		internal FolderWatch(ExchangeService service, IEnumerable<FolderId> folderIds, EventType[] eventTypes)
		{
			m_service = service;
			m_folders = folderIds.ToList();
			m_eventTypes = eventTypes;
			m_seen = Snapshot();
		}

		private Dictionary<string, KeyValuePair<string, string>> Snapshot()
		{
			Dictionary<string, KeyValuePair<string, string>> items = new Dictionary<string, KeyValuePair<string, string>>();
			foreach (FolderId folderId in m_folders)
			{
				string strFolder = MailStore.FolderPath(m_service, folderId);
				string strFolderId = MailStore.FolderUniqueId(MailStore.MailboxOf(m_service, folderId), strFolder);
				foreach (string strFile in Directory.GetFiles(strFolder, "*.eml"))
				{
					items[strFolderId + "/" + Path.GetFileNameWithoutExtension(strFile)] = new KeyValuePair<string, string>(strFolderId, MailStore.ChangeKey(strFile));
				}
			}
			return items;
		}

		internal List<ItemEvent> Changes()
		{
			Dictionary<string, KeyValuePair<string, string>> now = Snapshot();
			List<ItemEvent> events = new List<ItemEvent>();
			DateTime dtNow = DateTime.Now;
			foreach (var item in now)
			{
				KeyValuePair<string, string> before;
				ItemId id = new ItemId(item.Key) { ChangeKey = item.Value.Value };
				if (!m_seen.TryGetValue(item.Key, out before))
				{
					events.Add(new ItemEvent(EventType.Created, dtNow, id, new FolderId(item.Value.Key)));
					events.Add(new ItemEvent(EventType.NewMail, dtNow, id, new FolderId(item.Value.Key)));
				}
				else if (before.Value != item.Value.Value)
				{
					events.Add(new ItemEvent(EventType.Modified, dtNow, id, new FolderId(item.Value.Key)));
				}
			}
			foreach (var item in m_seen.Where(i => !now.ContainsKey(i.Key)))
			{
				events.Add(new ItemEvent(EventType.Deleted, dtNow, new ItemId(item.Key), new FolderId(item.Value.Key)));
			}
			m_seen = now;
			return events.Where(e => m_eventTypes == null || m_eventTypes.Length == 0 || m_eventTypes.Contains(e.EventType)).ToList();
		}
	}

	public sealed class PullSubscription
	{
		private FolderWatch m_watch;

		internal PullSubscription(ExchangeService service, IEnumerable<FolderId> folderIds, EventType[] eventTypes)
		{
			Service = service;
			Id = Guid.NewGuid().ToString();
			m_watch = new FolderWatch(service, folderIds, eventTypes);
		}

		public ExchangeService Service { get; private set; }
		public string Id { get; private set; }

		public GetEventsResults GetEvents()
		{
			if (m_watch == null)
				throw new ServiceResponseException(ServiceError.ErrorInvalidSubscription, "The subscription is no longer valid.");
			Service.Trace(TraceFlags.EwsRequest, "GetEvents " + Id);
			return new GetEventsResults(m_watch.Changes());
		}

		public void Unsubscribe()
		{
			Service.Trace(TraceFlags.EwsRequest, "Unsubscribe " + Id);
			m_watch = null;
		}
	}

	public sealed class PushSubscription
	{
		private const string MessagesNamespace = "http://schemas.microsoft.com/exchange/services/2006/messages";
		private const string TypesNamespace = "http://schemas.microsoft.com/exchange/services/2006/types";

		private readonly FolderWatch m_watch;
		private readonly Uri m_url;
		private readonly int m_nFrequency;
		private long m_nWatermark;

		internal PushSubscription(ExchangeService service, IEnumerable<FolderId> folderIds, Uri url, int frequency, EventType[] eventTypes)
		{
			Service = service;
			Id = Guid.NewGuid().ToString();
			m_url = url;
			m_nFrequency = Math.Max(1, frequency);
			m_watch = new FolderWatch(service, folderIds, eventTypes);
			new Thread(Notify) { IsBackground = true, Name = "EWS push " + Id }.Start();
		}

		public ExchangeService Service { get; private set; }
		public string Id { get; private set; }

		private void Notify()
		{
			int nFailures = 0;
			DateTime dtLastSent = DateTime.MinValue;
			while (nFailures < 3)
			{
				// The subscriber has the subscription's answer before its first notification.
				Thread.Sleep(1000);
				List<ItemEvent> events;
				try
				{
					events = m_watch.Changes();
				}
				catch (Exception)
				{
					events = new List<ItemEvent>();
				}
				if (events.Count > 0 || DateTime.UtcNow - dtLastSent >= TimeSpan.FromMinutes(m_nFrequency))
				{
					try
					{
						if (Post(events))
							return;
						nFailures = 0;
						dtLastSent = DateTime.UtcNow;
					}
					catch (Exception)
					{
						nFailures++;
					}
				}
			}
		}

		/// <summary>
		/// Posts one notification; true when the listener answers Unsubscribe.
		/// </summary>
		private bool Post(List<ItemEvent> events)
		{
			StringBuilder soap = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(soap, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				writer.WriteStartElement("soap", "Envelope", "http://schemas.xmlsoap.org/soap/envelope/");
				writer.WriteStartElement("soap", "Body", "http://schemas.xmlsoap.org/soap/envelope/");
				writer.WriteStartElement("m", "SendNotification", MessagesNamespace);
				writer.WriteAttributeString("xmlns", "t", null, TypesNamespace);
				writer.WriteStartElement("ResponseMessages", MessagesNamespace);
				writer.WriteStartElement("SendNotificationResponseMessage", MessagesNamespace);
				writer.WriteAttributeString("ResponseClass", "Success");
				writer.WriteElementString("ResponseCode", MessagesNamespace, "NoError");
				writer.WriteStartElement("Notification", MessagesNamespace);
				writer.WriteElementString("SubscriptionId", TypesNamespace, Id);
				writer.WriteElementString("PreviousWatermark", TypesNamespace, m_nWatermark.ToString());
				writer.WriteElementString("MoreEvents", TypesNamespace, "false");
				if (events.Count == 0)
				{
					writer.WriteStartElement("StatusEvent", TypesNamespace);
					writer.WriteElementString("Watermark", TypesNamespace, (++m_nWatermark).ToString());
					writer.WriteEndElement();
				}
				foreach (ItemEvent itemEvent in events)
				{
					writer.WriteStartElement(itemEvent.EventType + "Event", TypesNamespace);
					writer.WriteElementString("Watermark", TypesNamespace, (++m_nWatermark).ToString());
					writer.WriteElementString("TimeStamp", TypesNamespace, XmlConvert.ToString(itemEvent.TimeStamp, XmlDateTimeSerializationMode.Utc));
					writer.WriteStartElement("ItemId", TypesNamespace);
					writer.WriteAttributeString("Id", itemEvent.ItemId.UniqueId);
					if (itemEvent.ItemId.ChangeKey != null)
						writer.WriteAttributeString("ChangeKey", itemEvent.ItemId.ChangeKey);
					writer.WriteEndElement();
					writer.WriteStartElement("ParentFolderId", TypesNamespace);
					writer.WriteAttributeString("Id", itemEvent.ParentFolderId.UniqueId);
					writer.WriteEndElement();
					writer.WriteEndElement();
				}
				writer.WriteEndDocument();
			}
			Service.Trace(TraceFlags.EwsRequest, "SendNotification " + m_url + Environment.NewLine + soap);
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(m_url);
			request.Method = "POST";
			request.ContentType = "text/xml; charset=utf-8";
			request.Headers["SOAPAction"] = "\"" + MessagesNamespace + "/SendNotification\"";
			request.Timeout = 30000;
			byte[] body = Encoding.UTF8.GetBytes(soap.ToString());
			using (Stream stream = request.GetRequestStream())
				stream.Write(body, 0, body.Length);
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream()))
			{
				XmlDocument answer = new XmlDocument();
				answer.LoadXml(reader.ReadToEnd());
				XmlNode status = answer.GetElementsByTagName("SubscriptionStatus", MessagesNamespace).Cast<XmlNode>().FirstOrDefault();
				return status != null && status.InnerText == "Unsubscribe";
			}
		}
	}
}
