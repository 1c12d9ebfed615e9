/*
 * Sends one Message over a local private queue and blocks until the matching reply arrives or 30
 * seconds pass, then returns a text for the console. SendMessage opens the connection with
 * CheckAndHandleXmlMessage as the filter, stamps a random session id into the header and sends.
 * Replies are matched on that session id, dispatched by header type, and turned into m_strResponse
 * according to the request's MsgType. Setting m_eventReceived is what releases the waiting
 * SendMessage.
 */
using System;
using System.Threading;

using Evtaria.Xml;
using Evtaria.MessageQueuing.MSMQ;

namespace Evtaria.Modules.CommandLineClient
{
	class QueueManager
	{
        /// <summary>
        /// Milliseconds SendMessage waits for a reply before reporting a server error.
        /// </summary>
        private const int WAIT_TIMEOUT = 30000;	  
        private const int DELETE_TIMEOUT = 10000; 

        private Message m_Msg;
        
         /// <summary>
         /// Session id of the sent message; replies whose sessionid header differs are not handled.
         /// </summary>
         private string m_strUniqueID = "";
        
		/// <summary>
		/// Written by the reply handlers and read by SendMessage once m_eventReceived has been
		/// signalled.
		/// </summary>
		private string m_strResponse = "";
		private AutoResetEvent m_eventReceived = new AutoResetEvent(false);
         
		public QueueManager(Message message)
		{
            m_Msg = message;
        }
        
		public string SendMessage()
		{
            CXMLMessage xml = m_Msg.GetXML();
            
            CStoreMSMQConnection mq = new CStoreMSMQConnection(new CStoreMSMQConnection.CheckAndHandleXmlMessageDelegate(this.CheckAndHandleXmlMessage));

            mq.MessageQueueHandlerLocation = CStoreMSMQConnection.EMessageQueueHandlerLocation.ServerSide; 
            mq.MessageQueueScope = CStoreMSMQConnection.EMessageQueueScope.Private; 
            mq.MessageQueueType = CStoreMSMQConnection.EMessageQueueType.InOut; 
            mq.XmlMessageHandler = new CStoreMSMQConnection.XmlMessageHandlerDelegate(this.HandleXMLMessage); 

            mq.MachineName = "."; 
            // "." addresses the local machine; with the private scope this targets the local
            // private queue named mmcmdline.
            mq.MessageQueueName = "mmcmdline"; 

            //create connection to queue
            if(!mq.Init())
                return StringTable.IDS_ERROR_INIT_QUEUE;

            //send message	
            AddUniqueIDToXML(xml);		
            // The session id has to be in the XML before this call, since it is what lets the
            // reply filter recognise the answer.
            if(!mq.SendMessage(xml.GetXml(), 
                "NOMIME"))
            {   
                mq.Exit(); //close connection
                return StringTable.IDS_ERROR_SEND_QUEUE;
            }
       			
            m_eventReceived.Reset();
			string strResult = "";

            //wait for response
            int ret = WaitHandle.WaitAny((new WaitHandle[] {m_eventReceived}),WAIT_TIMEOUT, false);
			
            mq.Exit(); //close connection
			
			// WaitAny returns the index of the signalled handle, 0 here, or WaitHandle.WaitTimeout
			// (0x102) when 30 seconds pass with no reply; any other result leaves the empty
			// string.
			if(ret == 0)
			{
				strResult = m_strResponse;
			}
            else if(ret == 0x00000102)
			{
				strResult = StringTable.IDS_ERROR_SERVER;
			}

			return strResult;
        }
        /// <summary>
        /// Filter called for messages on the queue: a matching session id is handled and consumed,
        /// other messages older than 40 seconds are rejected, and the rest are left as no match.
        /// </summary>
        private CStoreMSMQConnection.MessageHandlerResult CheckAndHandleXmlMessage(CXMLMessage xml, int nPositionOfMessageInQueue)
        {
            if(xml.GetNodeValue("mm_message/mm_header/@sessionid") == m_strUniqueID)
            {
                HandleXMLMessage(xml); 
                return(CStoreMSMQConnection.MessageHandlerResult.MessageHandled);
            }
            if(IsExpiredMessage(xml))
                return CStoreMSMQConnection.MessageHandlerResult.MessageRejected;

            
            return CStoreMSMQConnection.MessageHandlerResult.NoMatch;
        }
        private bool IsExpiredMessage(CXMLMessage xml)
        {
            // ParseExact throws if the header timestamp is missing or not in exactly this format;
            // the parsed value is compared against UTC below.
            DateTime timeStamp = DateTime.ParseExact(
                    xml.GetNodeValue("mm_message/mm_header/@timestamp"),
                    "yyyy-MM-dd HH:mm:ss",
                    null);

            TimeSpan tsDeleteTreshold = new TimeSpan(0, 0, 40);

            // Expired when the stamp is earlier than now minus 40 seconds; e.g. at 12:00:50 UTC
            // the cut-off is 12:00:10, so a stamp of 12:00:05 is expired and 12:00:20 is not.
            if(DateTime.Compare(DateTime.UtcNow.Subtract(tsDeleteTreshold), timeStamp) > 0)
                return(true);
            else
                return(false);

        }

        private void HandleXMLMessage(CXMLMessage xml)
        {
            // Only "user" and "status" replies are acted on; any other type returns without
            // setting the event, so the wait continues.
            string strType = xml.GetNodeValue("mm_message/mm_header/@type");
            string strDest = xml.GetNodeValue("mm_message/mm_header/@service_to");

            if(strType == "user")//received a user message
            {
                HandleUserMessage(xml);
                return;
            }
            if(strType == "status")//received a status message
            {
                HandleStatusMessage(xml);
                return;
            }
		}

        /// <summary>
        /// Builds the session id from eight random decimal digits, seeded from the thread id and
        /// tick count, and writes it to the sessionid header; the digits pass through int, so
        /// leading zeros drop: "00471234" becomes "471234".
        /// </summary>
        private void AddUniqueIDToXML(CXMLMessage xml)
        {
            /*********************************/
            /*     Generate unique message   */
            /*      with session id           */
            /*    add to message xml          */
            /*********************************/
            Random rnd = new Random(Thread.CurrentThread.ManagedThreadId * Environment.TickCount);

            string strRnd ="";
            for(int i=0; i< 8; i++)
                strRnd += string.Format("{0}", rnd.Next() % 10);
            m_strUniqueID = string.Format("{0}", CmdLineParser.ConvertStringToInt(strRnd));

            xml.PutNode("mm_message/mm_header/@sessionid", m_strUniqueID);
        }
        private void HandleStatusMessage(CXMLMessage xml)                             
        {      
            // For sent messages and events, a "transmitted" status answers with the message index
            // taken from the reply header; any other status gives the transmission error.
            if( m_Msg.MsgType == Message.MessageType.UserMessage ||
                m_Msg.MsgType == Message.MessageType.InputMessage ||
                m_Msg.MsgType == Message.MessageType.InputEvent)
            {            
 				if(xml.GetNodeValue("mm_message/mm_status/@status") == "transmitted")
				{
					string strMessageId = xml.GetNodeValue("mm_message/mm_header/@index");
					m_strResponse = string.Format(StringTable.IDS_MSG_INDEX, strMessageId);
				}
				else
				{
					m_strResponse = StringTable.IDS_ERROR_TRANSMISSION;
				}
                m_eventReceived.Set();
            }
            
            // Ticket creation reports only success or failure, without an index.
            if( m_Msg.MsgType == Message.MessageType.CreateTicket)
            {
 				if(xml.GetNodeValue("mm_message/mm_status/@status") == "transmitted")
				{
                    m_strResponse = StringTable.IDS_ERROR_SUCCESS;
				}
				else
				{
					m_strResponse = StringTable.IDS_ERROR_TRANSMISSION;
				}
                m_eventReceived.Set();
            }

            if( m_Msg.MsgType == Message.MessageType.GetTicketStatus)
            {
                string status = xml.GetNodeValue("mm_message/mm_status/@status");
                string description = xml.GetNodeValue("mm_message/mm_status/description");
                // An error whose description equals the not-existing text gets its own message;
                // every other status and description is shown as returned.
                if(status == "error" && description == StringTable.IDS_TICKET_NOT_EXISTING)
		            m_strResponse = StringTable.IDS_ERROR_TICKET_STATUS;
                else
                    m_strResponse = string.Format(StringTable.IDS_TICKET_STATUS, status, description);

                m_eventReceived.Set();
            }     
        }
        private void HandleUserMessage(CXMLMessage xml)
        {
            // A message status query is answered by a user-type reply with data items, so for
            // GetMessageStatus this handler, not HandleStatusMessage, completes the wait.
            if(m_Msg.MsgType == Message.MessageType.GetMessageStatus)
            {
                string message_id     = xml.GetNodeValue("mm_message/mm_data/item[@name=\"MSGINDEX\"]/value");
                string last_status    = xml.GetNodeValue("mm_message/mm_data/item[@name=\"LASTSTATUS\"]/value");
                string error_code     = xml.GetNodeValue("mm_message/mm_data/item[@name=\"ERRORCODE\"]/value");
                string error_text     = xml.GetNodeValue("mm_message/mm_data/item[@name=\"ERRORTEXT\"]/value");
                string last_timestamp = xml.GetNodeValue("mm_message/mm_data/item[@name=\"LASTTIMESTAMP\"]/value");

                // An empty or missing MSGINDEX item is reported as a status error instead of
                // formatting the other items.
                if(message_id == null || message_id.Length == 0)
                {
                    m_strResponse = StringTable.IDS_ERROR_STATUS;
                }
                else
                {
                    m_strResponse = string.Format(StringTable.IDS_MSG_STATUS, 
                                message_id, last_status, error_code, error_text, last_timestamp);
                }
                m_eventReceived.Set();
            }
        }
	}
}
