/*
 * Specializes the receiving connection so XML messages reach a handler together with the queue
 * message Id, wrapped in XmlMessageQueueParameters. It declares its own XML handler field, which
 * its receive callback reads in place of the base one. A static switch and a static database
 * logger, shared by all instances, turn on file tracing and per-message database logging. With the
 * switch on, received XML headers are stamped with queue message ids before they are logged.
 */
using System;
using System.Messaging;
using Evtaria.Xml;
using Evtaria.Common;
using Evtaria.Common.Logging;

namespace Evtaria.MessageQueuing.MSMQ
{
	public class CMultiMSMQConnection : CMSMQConnection
	{
    public delegate void XmlMessageQueueHandlerDelegate(XmlMessageQueueParameters xmlMessage);

    /// <summary>
    /// Hides the base field of the same name with a different delegate type; only the overridden
    /// receive callback below reads it.
    /// </summary>
    protected XmlMessageQueueHandlerDelegate m_XmlMessageHandler;

    public XmlMessageQueueHandlerDelegate XmlMessageHandler
    {
      set 
      {
        CheckStateForPropertyChanges();
        m_XmlMessageHandler = value;
      }
    }

    /// <summary>
    /// Static, so one switch affects every instance. The constructors read it once to configure
    /// their own logger, while LogInternalMessage and the receive callback read it on every call.
    /// </summary>
    private static bool m_bInternalDebug = false;

    public static bool InternalDebug 
    {
      get { return m_bInternalDebug; }
      set { m_bInternalDebug = value; }
    }

    private static DbLogger m_dbLogger;

    public static DbLogger InternalDbLogger
    {
      get { return m_dbLogger; }
      set { m_dbLogger = value; }
    }

    protected CTraceLogger Logger
    {
      get { return m_Logger; }
    }

    private CTraceLogger m_Logger;

    /// <summary>
    /// Both constructors build the logger the same way; tracing and logging are on only if
    /// InternalDebug was already set when the instance was created.
    /// </summary>
    public CMultiMSMQConnection()
    {
      m_Logger = new CTraceLogger();
      if (InternalDebug)
      {
        m_Logger.SetLogFilePath(@"C:\temp\MSMQ.log", true);
        m_Logger.EnableTrace = true;
        m_Logger.EnableLogging = true;
      }
      else
      {
        m_Logger.EnableTrace = false;
        m_Logger.EnableLogging = false;
      }
    }

    public CMultiMSMQConnection(string strMessageQueueName, EMessageQueueType messageQueueType, EMessageQueueHandlerLocation messageQueueHandlerLocation)
      : base(strMessageQueueName, messageQueueType, messageQueueHandlerLocation)
    {
      m_Logger = new CTraceLogger();
      if (InternalDebug)
      {
        m_Logger.SetLogFilePath(@"C:\temp\MSMQ.log", true);
        m_Logger.EnableTrace = true;
        m_Logger.EnableLogging = true;
      }
      else
      {
        m_Logger.EnableTrace = false;
        m_Logger.EnableLogging = false;
      }
    }
    
    /// <summary>
    /// Does nothing unless debugging is on and a database logger has been set. Each entry is tagged
    /// with this instance's hash code, carries header attributes read from the XML, and holds the
    /// full text with line breaks removed.
    /// </summary>
    private void LogInternalMessage(string strMessage, CXMLMessage xmlMessage, bool bError)
    {
      if (InternalDebug && (m_dbLogger != null))
      {
        m_dbLogger.Log(
          "CMultiMSMQConnection: " + GetHashCode().ToString(),
          xmlMessage.GetNodeValue("mm_message/mm_header/@current_msg_queue_id"),
          xmlMessage.GetNodeValue("mm_message/mm_header/@orig_msg_queue_id"),
          strMessage,
          xmlMessage.GetNodeValue("mm_message/mm_header/@expires"),
          xmlMessage.GetNodeValue("mm_message/mm_header/@service_from"),
          xmlMessage.GetNodeValue("mm_message/mm_header/@service_to"),
          xmlMessage.GetXml().Replace("\n", "").Replace("\r", ""));
      }
    }


    protected override void MessageQueueIn_ReceiveCompleted(object source, IAsyncResult asyncResult)
    {
      lock( m_lockObjectInitExit )
      {
        MessageQueue queue1 = (MessageQueue) source;
        if ( !queue1.CanReadQueue() )
        {
          Logger.LogError("Message queue can't read");
          return;
        }

        Message message = null;
        try
        {
          message = queue1.EndReceive(asyncResult);
        }
        catch( System.Messaging.MessageQueueException exc)
        {
          Logger.LogErrorFormat("Message queue exception: {0}.", exc.Message);
          if( m_bInitialized )                         
            BeginReceive(queue1);
          return;
        }

        if( !m_bInitialized )
        {
          queue1.Send(message);
          Logger.LogDebug("Connection has exited. Placing message back on to the queue. ");
          return;
        }

        bool bMessageHandled = false;

        if (message.Label.ToUpper()=="NOMIME")
        {
          if (m_XmlMessageHandler != null)
          {
            CXMLMessage xmlMessage = new CXMLMessage();
            if (xmlMessage.SetXml(message.Body.ToString()))
            {

              // The original id is written only when the header has none, so a message resent
              // through several queues keeps its first id, while current_msg_queue_id always shows
              // the latest one.
              if (InternalDebug)
              {                
                if (String.IsNullOrEmpty(xmlMessage.GetNodeValue("mm_message/mm_header/@orig_msg_queue_id")))
                {
                  xmlMessage.PutNode("mm_message/mm_header/@orig_msg_queue_id", message.Id);
                }
                
                xmlMessage.PutNode("mm_message/mm_header/@current_msg_queue_id", message.Id);

                LogInternalMessage("Message received. ", xmlMessage, false);
              }
              
              // The handler gets the queue message Id along with the parsed XML; Handled is left
              // at false here and this method never reads it back.
              XmlMessageQueueParameters parameters = new XmlMessageQueueParameters();
              parameters.XmlMessage = xmlMessage;
              parameters.Id = message.Id;

              m_XmlMessageHandler(parameters);
              bMessageHandled = true;
            }
          }
        }

        // Same fallback as the base callback: the text handler first, otherwise the raw message
        // handler.
        if( !bMessageHandled )
        {
          if (m_TextMessageHandler != null)
            m_TextMessageHandler(message.Body.ToString(), message.Label);
          else
            if (m_MessageHandler != null)
              m_MessageHandler(message);
        }

        // Each completion starts exactly one new receive, and that receive is started while the
        // lock is still held.
        BeginReceive(queue1);
      }

    }


    /// <summary>
    /// Argument of XmlMessageQueueHandlerDelegate; Id is the queue id of the received message.
    /// </summary>
    public class XmlMessageQueueParameters
    {
      public CXMLMessage XmlMessage { get; set; }

      public bool Handled { get; set; }

      public string Id { get; set; }
    }
	}
}
