/*
 * Sends kernel event messages to an HTTP endpoint as multipart form posts. RequestService first
 * rewrites the ticket status values in TicketProcessing events. It then asks the concrete
 * subclass's CreateWebRequest to build the request and applies the configured timeout. Finally it
 * turns the response, or any exception, into an error code and message, where 0 means success.
 * EAWebRequesterHTTP_EVENT is the one subclass listed in the static array. It maps header
 * attributes, event parameters and meta items to form fields and adds the message's file
 * attachments.
 */
using System;
using System.Web.Services.Protocols;

using Evtaria.Common.Definitions.EnterpriseAlert.Constants;
using Evtaria.Web;
using Evtaria.Xml;
using Evtaria.Modules.WebConnector.EAEventHandler;
using Evtaria.DataAccess.EA;
using Evtaria.Modules;

namespace Evtaria.Modules.WebConnector
{
	public abstract class EAWebRequesterPredefinedHTTP : WebRequesterPredefined
	{
		/// <summary>
		/// Registry of the predefined HTTP requesters; it currently holds one instance, the
		/// HTTP_EVENT requester.
		/// </summary>
		public static readonly EAWebRequesterPredefinedHTTP[] AllPredefinedWebRequesterHTTP = 
			new EAWebRequesterPredefinedHTTP[]
			   {
				   new EAWebRequesterHTTP_EVENT()
			   };


		/// <summary>
		/// Subclasses turn the prepared message into a ready-to-send request; RequestService sets
		/// the timeout on the result afterwards.
		/// </summary>
		protected abstract CWebRequest CreateWebRequest(CXMLMessage xmlMessage);

		private void CorrectMessageToHandle(ref CXMLMessage xmlMessage)
		{
			// Both conditions must hold, so a TicketProcessing event with a non-event header, or
			// any other event type, passes through untouched.
			if ("event" == xmlMessage.GetNodeValue("mm_message/mm_header/@type") &&	
			"TicketProcessing" == xmlMessage.GetNodeValue("mm_message/mm_event/@type"))
			{
				string[] xmlPathsToChange = new string[] {
															 string.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", "NewStatus"),
															 string.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", "OldStatus"),
															 "mm_message/mm_meta/item[@name=\"EATicketStatus\"]/value"
														 };
				// Each of the two event parameters and the one meta item is converted on its own.
				// A path whose converted value is null or empty keeps its original value.
				foreach (string xmlPath in xmlPathsToChange)
				{
					string status = xmlMessage.GetNodeValue(xmlPath);
					status = TicketStatus.FromInternalTicketStatus(status);

					if (!string.IsNullOrEmpty(status))
					{
						xmlMessage.PutNode(xmlPath, status);
					}
				}
			}
		}

		protected override bool RequestService(out string strErrorMsg, out int nErrorCode)
		{
			try
			{
				Logger.LogDebug(this, "RequestService", "", "Request HTTP Service");

				// This must run before CreateWebRequest, so the converted status values are the
				// ones copied into the EP_ and TP_ form fields.
				CorrectMessageToHandle(ref m_XMLMessage);

				CWebRequest httpRequest = CreateWebRequest(m_XMLMessage);
				httpRequest.Timeout = this.m_tsRequestTimeout;

				// A non-null response counts as success whatever its body says. The whole body is
				// returned through strErrorMsg with code 0.
				System.Net.WebResponse webResponse = httpRequest.GetResponse();
				if(webResponse != null)
				{
					nErrorCode = 0;
					System.IO.StreamReader reader = new System.IO.StreamReader(webResponse.GetResponseStream());
					strErrorMsg = reader.ReadToEnd();
					webResponse.Close();
				}
				else //if We reach this point the webResponse must be null. So this is an unknown error
				{
					nErrorCode = -1; 
					strErrorMsg = "Invalid Response";
				}
				
			}
			catch(System.Net.WebException e)
			{
				// Every WebException gets the generic message first. The HTTP status details are
				// added only when the server actually replied.
				strErrorMsg = string.Format(StringTable.ERROR_CALLING_HTTP_SERVICE, e.Message);
				if(e.Response is System.Net.HttpWebResponse)
				{
					System.Net.HttpWebResponse response = e.Response as System.Net.HttpWebResponse;
					// For example, HttpStatusCode.NotFound formats as "404", which becomes error
					// code 404.
					nErrorCode = int.Parse(Enum.Format(typeof(System.Net.HttpStatusCode), response.StatusCode, "d")); //get the numeric format of the StatusCode
					if(response.StatusDescription.Trim().Length > 0)
					{
						strErrorMsg = strErrorMsg  + " ("  + response.StatusDescription.Trim() +")";
					}
					response.Close();
				}
				else
				{
					// No HTTP response, for example a timeout or a failed connection, gives the
					// generic code -1.
					nErrorCode = -1; 
				}

			}
			catch(Exception e)
			{
				// Any other failure also reports -1, including the ArgumentException
				// CreateWebRequest throws for non-event messages.
				strErrorMsg = string.Format(StringTable.ERROR_CALLING_HTTP_SERVICE, e.Message);
				nErrorCode = -1; 
			}

			// Only code 0 counts as success, so every caught exception makes this return false.
			return nErrorCode == 0;
		}
	}

	public class EAWebRequesterHTTP_EVENT : EAWebRequesterPredefinedHTTP
	{
		public EAWebRequesterHTTP_EVENT()
		{
			this.Name = "HTTP_EVENT";
		}

		protected override CWebRequest CreateWebRequest(CXMLMessage xmlMessage)
		{
			// Only messages whose header type is "event" are accepted. Anything else throws, and
			// RequestService turns that into error code -1.
			if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") != "event")
			{
				throw new ArgumentException("Only event messages from kernel are supported.", "xmlMessage");
			}

			Logger.LogDebug(this, "CreateWebRequest", "", "Create HTTP_EVENT");
			// The request is always sent as multipart/form-data, which lets file attachments be
			// added further down.
			CPostWebRequest httpRequest = new CPostWebRequest(this.m_strTargetURL, CPostWebRequest.ContentTypes.MULTIPART_FORMDATA);

			// Header attributes become fixed field names; an attribute missing from the message
			// still yields a field, with whatever GetNodeValue returns.
			httpRequest.AddParameter("EventID", xmlMessage.GetNodeValue("mm_message/mm_header/@index"));
			httpRequest.AddParameter("EventName", xmlMessage.GetNodeValue("mm_message/mm_event/@name"));
			httpRequest.AddParameter("EventType", xmlMessage.GetNodeValue("mm_message/mm_event/@type"));
			httpRequest.AddParameter("Options", xmlMessage.GetNodeValue("mm_message/mm_header/@msg_options"));
			httpRequest.AddParameter("StringRef", xmlMessage.GetNodeValue("mm_message/mm_header/@strref"));
			httpRequest.AddParameter("Timestamp", xmlMessage.GetNodeValue("mm_message/mm_header/@timestamp"));

			// event parameters
			System.Collections.Specialized.NameValueCollection eventParameters = xmlMessage.GetEventParameters();
			// Each event parameter becomes a field with an EP_ prefix, for example parameter
			// "Priority" becomes "EP_Priority".
			foreach (string key in eventParameters)
			{
				httpRequest.AddParameter("EP_" + key, eventParameters[key]);
			}

			// meta items
			System.Collections.Specialized.NameValueCollection metaItems = xmlMessage.GetMetaItems();
			// Meta items get a TP_ prefix instead, so they cannot collide with event parameter
			// fields of the same name.
			foreach (string key in metaItems)
			{
				httpRequest.AddParameter("TP_" + key, metaItems[key]);
			}

			// add all event attachments
			string strAttachmentID = string.Format("MMSContentAttachment-{0}@evtaria.com",xmlMessage.GetNodeValue("mm_message/mm_header/@index"));
			// The attachment content ID is built from the message's header index, so each event's
			// attachments get their own ID.
			AttachmentHelper.AddFileAttachmentsToPostRequest(httpRequest, xmlMessage, strAttachmentID, true, false);

			// Added last, this field tells the receiving side which request type produced the
			// post.
			httpRequest.AddParameter("HTTPRequestType", "HTTP_EVENT");

			return httpRequest;
		}

		public override Common.CommLinks.CommLinkMetaData GetCommLinkMetaData()
		{
			// This requester exposes no comm-link metadata, so callers get null.
			return null; // no meta data for EA
		}
	}
}
