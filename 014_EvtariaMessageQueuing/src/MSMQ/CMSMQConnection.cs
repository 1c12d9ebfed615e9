using System;
using System.Messaging;

namespace Evtaria.MessageQueuing.MSMQ
{
	public class CMSMQConnection : CBaseMSMQConnection
	{
    public CMSMQConnection()
    {
    }

    public CMSMQConnection(string strMessageQueueName, EMessageQueueType messageQueueType, EMessageQueueHandlerLocation messageQueueHandlerLocation)
      : base(strMessageQueueName, messageQueueType, messageQueueHandlerLocation)
    {

    }

    /// <summary>
    /// Starts the first asynchronous receive; each completion starts the next one, which keeps the
    /// receive loop going.
    /// </summary>
    protected override bool InitSpecific()
    {
      if( m_MessageQueueType != EMessageQueueType.Out)
      {
        m_MessageQueueIn.ReceiveCompleted+=new ReceiveCompletedEventHandler(MessageQueueIn_ReceiveCompleted);
        m_MessageQueueIn.BeginReceive();
      }

      return true;
    }

    protected virtual void MessageQueueIn_ReceiveCompleted(object source, ReceiveCompletedEventArgs asyncResult)
    {
      // Under the init/exit lock, a callback never runs a handler at the same time as Init or
      // Exit.
      lock( m_lockObjectInitExit )
      {
        if( !m_bInitialized )
          return;

        MessageQueue queue1 = (MessageQueue) source;
        if ( !queue1.CanReadQueue() )
          return;

        Message message = null;
        try
        {
          message = queue1.EndReceive(asyncResult.AsyncResult);
        }
        catch( System.Messaging.MessageQueueException )
        {
          // A receive error restarts receiving only while the connection is still initialized.
          if( m_bInitialized )
            queue1.BeginReceive();
          return;
        }

        if( !m_bInitialized )
        {
          queue1.Send(message);
          return;
        }

        bool bMessageHandled = false;

        // An XML handler takes only "NOMIME" messages whose body parses; anything else falls
        // through to the text handler, and only when there is none to the raw-message handler.
        if (message.Label.ToUpper()=="NOMIME")
        {
          if (m_XmlMessageHandler != null)
          {
            Evtaria.Xml.CXMLMessage xmlMessage = new Evtaria.Xml.CXMLMessage();
            if (xmlMessage.SetXml(message.Body.ToString()))
            {
              m_XmlMessageHandler(xmlMessage);
              bMessageHandled = true;
            }
          }
        }

        if( !bMessageHandled )
        {
          if (m_TextMessageHandler != null)
            m_TextMessageHandler(message.Body.ToString(), message.Label);
          else
            if (m_MessageHandler != null)
              m_MessageHandler(message);
        }

        queue1.BeginReceive();
      }

    }



  }

}
