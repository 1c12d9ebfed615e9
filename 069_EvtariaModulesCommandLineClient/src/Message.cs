/*
 * Wraps one outgoing XML message for the queue together with a tag telling what kind of request it
 * is. Each Create method builds the XML through the CXMLMessage factories, sets the tag, and
 * replaces whatever an earlier Create call stored, so one instance holds one request at a time.
 * QueueManager reads the XML to send it and the tag to decide which reply completes its wait.
 */
using System;
using Evtaria.Xml;

namespace Evtaria.Modules.CommandLineClient
{
	class Message
	{
        /// <summary>
        /// Evaluates to "/Command line tool"; used as the source of every message built here except
        /// the user message, whose source comes from the caller.
        /// </summary>
        private static readonly string m_strServiceName = string.Format("/{0}", "Command line tool");
        
        public enum MessageType
        {
            None = 0,
            UserMessage = 1,
            InputMessage = 2,
            InputEvent = 3,
            GetTicketStatus = 4,
            GetMessageStatus = 5,
            CreateTicket = 6
        };

        /// <summary>
        /// Stays None, and m_Message stays null, until a Create method runs; GetXML and XMLMessage
        /// return null until then.
        /// </summary>
        private MessageType m_MessageType = MessageType.None;
        private CXMLMessage m_Message;

		public Message()
		{
		}

        public MessageType MsgType
        {
            get
            {
                return m_MessageType;
            }
        }

		public CXMLMessage XMLMessage
		{
			get
			{
				return m_Message;
			}
		}

        /// <summary>
        /// Outbound message whose source, destination, sender, recipient, subject and timestamp all
        /// come from the caller; DateTime.MinValue is passed through when no timestamp was given.
        /// </summary>
        public void CreateUserMessage(string strServiceFrom,
            string strServiceTo,
            string strFrom,
            string strTo,
            string strSubject,
            DateTime timeStamp,
            int nOptions,
            string strMessageText,
            string strUsername,
            string strPassword)
        {
            m_MessageType = MessageType.UserMessage;

            //Create a new message for delivery
            m_Message = CXMLMessage.CreateUserMessage(
                "outbound",
                strServiceFrom,
                strServiceTo,
                strFrom,
                strTo,
                strSubject,
                strMessageText,
                timeStamp,
                nOptions,
                0,
                0,
                string.Empty,
                strUsername,
                strPassword,
                0,
                (int)XMLMessageSysOptions.JSYS_USE_AGENT
                );
        }

        /// <summary>
        /// Inbound message from this tool carrying only text and options; no destination or
        /// recipients are set.
        /// </summary>
        public void CreateInputMessage(string strMessageText, 
            string strUserName,
            string strPassword,
            int nOptions)
        {
            m_MessageType = MessageType.InputMessage;
            
            //Create a new message for delivery
            m_Message = CXMLMessage.CreateUserMessage(
                "inbound" ,
                m_strServiceName,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                strMessageText,
                DateTime.MinValue,
                nOptions,
                0,
                0,
                string.Empty,
                strUserName,
                strPassword,
                0,
                (int)XMLMessageSysOptions.JSYS_USE_AGENT
                );

        }
        /// <summary>
        /// Builds a connector event rather than a user message, then adds the text as the EventText
        /// parameter and sets the header option attributes directly, since the event factory call
        /// takes no options.
        /// </summary>
        public void CreateInputEvent(string strMessageText, 
            string strUserName, 
            string strPassword, 
            int nOptions)
        {
            m_MessageType = MessageType.InputEvent;

            CXMLMessage msg = CXMLMessage.CreateEventMessage(
                m_strServiceName, 
                string.Empty, 
                "ConnectorEvent", 
                "NewConnectorEvent",
                0,
                string.Empty,
                strUserName,
                strPassword);

            //Add the Event Paramater
            msg.AddNodeRecursive("mm_message/mm_event/param[@name=\"EventText\"]/value",
                strMessageText);

            // The caller's options, including any unicode flag, go into msg_options; sys_options
            // gets the same agent flag the other message kinds pass to their factory.
            msg.PutNode("mm_message/mm_header/@msg_options",
                nOptions.ToString());
            msg.PutNode("mm_message/mm_header/@sys_options",
                ((int)XMLMessageSysOptions.JSYS_USE_AGENT).ToString());

            m_Message = msg;
        }

        public void CreateGetStatusMessage(int nMessageID,
            string strUsername,
            string strPassword)
        {
            m_MessageType = MessageType.GetMessageStatus;

           
            // Status query sent as a command to the log manager service; the requested index
            // travels as a command parameter.
            m_Message = CXMLMessage.CreateCommandMessage(
                0,
                m_strServiceName,
                "/Internal Log Manager",
                "GETSTATUS",
                strUsername,
                strPassword);

            m_Message.PutCommandParameter("index", nMessageID.ToString());
        }

        public void CreateTicket(string strExternalTicket, 
            string strServiceTo,
            string strTo,
            string strMessageText, 
            string strUsername,
            string strPassword, 
            int nOptions)
        {
            // The caller's options are OR-ed on top of SKIP_USER_COMMANDS, so that flag is always
            // set on ticket messages whatever the caller passes.
            int nOpt = 0;
            nOpt = nOpt | (int)XMLMessageOptions.SKIP_USER_COMMANDS;
            nOpt = nOpt | nOptions;

            m_MessageType = MessageType.CreateTicket;

            m_Message = CXMLMessage.CreateUserMessage(
                "outbound",
                m_strServiceName,
                strServiceTo,
                string.Empty,
                strTo,
                string.Empty,
                strMessageText,
                DateTime.MinValue,
                nOpt,
                0,
                0,
                string.Empty,
                strUsername,
                strPassword,
                0,
                (int)XMLMessageSysOptions.JSYS_USE_AGENT
                );

            // The external ticket id goes in as a meta item, not in the text, and can only be
            // added after the factory call has created the XML.
            m_Message.PutMetaItem("ExternalTicketID", strExternalTicket);
        }
        public void CreateGetStatusTicket(string strExternalTicket, 
            string strUsername, 
            string strPassword)
        {
            m_MessageType = MessageType.GetTicketStatus;

           
            // Ticket status query sent as a command to the profile manager service, naming the
            // ticket by its external id.
            m_Message = CXMLMessage.CreateCommandMessage(
                0,
                m_strServiceName,
                "/Internal Profile Manager",
                "GetTicketStatus",
                strUsername,
                strPassword);

            m_Message.PutCommandParameter("ExternalID", strExternalTicket);
        }
        /// <summary>
        /// Returns the same object as XMLMessage; callers that change it, such as by adding event
        /// parameters, change what will be sent.
        /// </summary>
        public CXMLMessage GetXML()
        {
            return m_Message;
        }
        
	}
}
