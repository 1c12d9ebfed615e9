/*
 * Converts a kernel event message held as XML into an event object for a SOAP event-handler
 * service and sends it. RequestService first rewrites ticket status values in the inherited
 * m_XMLMessage in place through CorrectMessageToHandle, then builds the event with CreateEAEvent,
 * calls HandleEAEvent and passes on the response's error text and code. CreateEAEvent fills the
 * event from header attributes, event parameters, meta items (as ticket parameters) and MIME
 * attachments. Since the message is changed before conversion, the corrected statuses appear in
 * the event that is sent.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web.Services.Protocols;
using Evtaria.Modules.WebConnector.EAEventHandler;
using Evtaria.Xml;
using Evtaria.Common.CommLinks;

namespace Evtaria.Modules.WebConnector
{

    public class EAWebRequesterPredefinedWS_EVENT : EAWebRequesterPredefinedWS
    {
        public EAWebRequesterPredefinedWS_EVENT()
        {
            this.Name = "WS_EVENT";
        }


        /// <summary>
        /// Returns true only when the response Result is 0; in every case the service's error
        /// message and code are handed back unchanged. A new service proxy is created on each call.
        /// </summary>
        protected override bool RequestService(out string strErrorMsg, out int nErrorCode)
        {
            Logger.LogDebug(this, "RequestWebService", "", "Send WS_Event");
            m_EAEventHandlerService = new EAEventHandlerService();
            InitializeWebServiceProxy(m_EAEventHandlerService);

            // correct Ticket-Status that kernel sends, which is always in english
            CorrectMessageToHandle(ref m_XMLMessage);

            // Runs after the status correction, so converted values reach both the event
            // parameters and the ticket parameters.
            EAEventType eaEvent = this.CreateEAEvent(m_XMLMessage);
            EAResponseType eaResponse = m_EAEventHandlerService.HandleEAEvent(eaEvent);
            strErrorMsg = eaResponse.ErrorMsg;
            nErrorCode = eaResponse.Result;
            if (nErrorCode == 0)
                return true;
            return false;
        }


        ///<summary>
        /// creates an EA event out of an MMService event
        ///</summary>
        ///<exception cref="ArgumentException">
        ///when message is not an event from kernel
        ///</exception>
        public EAEventType CreateEAEvent(CXMLMessage xmlMessage)
        {
            // Any message whose header type is not "event" throws here, before any part of the
            // result is built.
            string messageType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");
            if (messageType != "event")
            {
                throw new ArgumentException("Only event messages from kernel are supported.", "xmlMessage");
            }

            var eaEvent = new EAEventType();

            eaEvent.ID = xmlMessage.GetNodeIntValue("mm_message/mm_header/@index");
            eaEvent.Name = xmlMessage.GetNodeValue("mm_message/mm_event/@name");
            eaEvent.Type = xmlMessage.GetNodeValue("mm_message/mm_event/@type");

            // When the header timestamp yields null, the current UTC time is used instead.
            eaEvent.Timestamp = xmlMessage.GetNodeDateTimeValue("mm_message/mm_header/@timestamp") ?? DateTime.UtcNow;

            NameValueCollection eventParameters = xmlMessage.GetEventParameters();
            var parameterList = new List<ParameterType>();
            // Enumerating a NameValueCollection yields its keys, and the indexer joins several
            // values of one key with commas, so each key becomes exactly one parameter.
            foreach (string param in eventParameters)
            {
                var tempParam = new ParameterType { Name = param, Value = eventParameters[param] };
                parameterList.Add(tempParam);
            }
            eaEvent.EventParameters = parameterList.ToArray();

            // Meta items are copied into ticket parameters in the same key-by-key way.
            NameValueCollection metaItems = xmlMessage.GetMetaItems();
            var ticketParameters = new List<ParameterType>();
            foreach (string metaItem in metaItems)
            {
                var tempMetaItem = new ParameterType { Name = metaItem, Value = metaItems[metaItem] };
                ticketParameters.Add(tempMetaItem);
            }
            eaEvent.TicketParameters = ticketParameters.ToArray();


            // setup attachments
            string mmsAttachmentsBodyID = string.Format("MMSContentAttachment-{0}@evtaria.com", eaEvent.ID);

            ComMMTools.ComMimeMessage mmsAttachments =
                AttachmentHelper.GetMimeAttachments(xmlMessage, mmsAttachmentsBodyID, false);

            int nAttPartCount = mmsAttachments.GetPartsCount();

            // With no parts, Attachments is left unset rather than assigned an empty array.
            if (nAttPartCount > 0)
            {
                eaEvent.Attachments = new AttachmentType[nAttPartCount];

                for (int att_ind = 0; att_ind < nAttPartCount; att_ind++)
                {
                    eaEvent.Attachments[att_ind] = new AttachmentType();

                    string strContent = mmsAttachments.GetPartBody(att_ind);

                    string AttPartHeaderChars = mmsAttachments.GetPartHeader(att_ind);

                    string ContentType = mmsAttachments.GetHeaderParameter(AttPartHeaderChars, "Content-Type");
                    // Only the first attribute of the Content-Type header value is kept.
                    ContentType = mmsAttachments.GetParameterFirstAttribute(ContentType);

                    string ContentID = mmsAttachments.GetHeaderParameter(AttPartHeaderChars, "Content-ID");
                    // Double quotes are stripped from the ID, but angle brackets stay in the
                    // stored ID.
                    ContentID = ContentID.Replace("\"", "");

                    string ContentLoc = mmsAttachments.GetHeaderParameter(AttPartHeaderChars, "Content-Location");
                    string TrEnc = mmsAttachments.GetHeaderParameter(AttPartHeaderChars, "Transfer-Encoding");

                    // Without a Content-Location, the location is derived from the Content-ID
                    // minus angle brackets; for example, <img1> gives location img1 while the ID
                    // stays <img1>.
                    if (ContentLoc == "")
                    {
                        ContentLoc = ContentID;
                        ContentLoc = ContentLoc.Replace("<", "");
                        ContentLoc = ContentLoc.Replace(">", "");
                    }

                    // Only a value equal to BASE64 after trimming and upper-casing counts as
                    // base64; anything else, including an empty header, is marked as no encoding.
                    if (TrEnc.Trim().ToUpper() == "BASE64")
                    {
                        eaEvent.Attachments[att_ind].Encoding = Evtaria.Modules.WebConnector.EAEventHandler.AttEncodingType.base64;
                    }
                    else
                    {
                        eaEvent.Attachments[att_ind].Encoding = Evtaria.Modules.WebConnector.EAEventHandler.AttEncodingType.noencoding;
                    }

                    eaEvent.Attachments[att_ind].Location = ContentLoc;
                    eaEvent.Attachments[att_ind].ID = ContentID;
                    // The part body is stored as returned, without decoding.
                    eaEvent.Attachments[att_ind].Value = strContent;
                    eaEvent.Attachments[att_ind].ContentType = ContentType;
                }
            }


            return eaEvent;
        }

        ///<summary>
        /// message is adapted if necessary, so that a magic layer can use it
        ///</summary>
        private void CorrectMessageToHandle(ref CXMLMessage xmlMessage)
        {
            // Only event messages of type TicketProcessing are rewritten; all others pass through
            // untouched.
            var messageType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");
            var eventType = xmlMessage.GetNodeValue("mm_message/mm_event/@type");
            if (messageType == "event" && eventType == "TicketProcessing")
            {


                // correct TicketStatus, for different languages

                // paths to nodes that have to be corrected
                string[] nodePathes = {   
                    string.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", "NewStatus"),
                    string.Format("mm_message/mm_event/param[@name=\"{0}\"]/value", "OldStatus"),
                    string.Format("mm_message/mm_meta/item[@name=\"{0}\"]/value", "EATicketStatus")
                };


                // The two event parameters and the meta item are converted independently of each
                // other.
                foreach (var xPath in nodePathes)
                {
                    var nodeValue = xmlMessage.GetNodeValue(xPath);
                    nodeValue = Common.Definitions.EnterpriseAlert.Constants.TicketStatus.FromInternalTicketStatus(nodeValue);

                    // FromInternalTicketStatus can return empty when none of the ticket statuses fit
                    if (!string.IsNullOrEmpty(nodeValue))
                    {
                        // A node is overwritten only when conversion yields a value, so unmatched
                        // statuses keep their original text.
                        xmlMessage.PutNode(xPath, nodeValue);
                    }
                }

            }
        }

        /// <summary>
        /// No comm-link metadata is supplied for this requester.
        /// </summary>
        public override CommLinkMetaData GetCommLinkMetaData()
        {
            return null;
        }

    }
}
