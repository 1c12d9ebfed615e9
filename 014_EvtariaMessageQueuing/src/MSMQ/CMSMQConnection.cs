/*
 * Adds asynchronous receiving to the base connection. After Init opens the queues, it starts one
 * pending receive on the in-queue, and each completion hands the message to one handler and starts
 * the next receive. Completions run under the same lock as Init and Exit, so a message taken after
 * Exit is sent back to its queue instead of being handled.
 */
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

    protected override bool InitSpecific()
    {
      // Send-only connections have no in-queue, so no receive is started.
      if( m_MessageQueueType != EMessageQueueType.Out)
      {
        BeginReceive(m_MessageQueueIn);
      }

      return true;
    }

    /// <summary>
    /// The completion comes to a callback: Mono's System.Messaging (RabbitMQ provider) never raises
    /// ReceiveCompleted. Its pending receive also outlives Exit (Close), so a message it takes
    /// then is put back on the queue below.
    /// </summary>
    protected void BeginReceive(MessageQueue queue)
    {
      // The queue itself is passed as the async state, and the callback casts it back as its
      // source.
      queue.BeginReceive(MessageQueue.InfiniteTimeout, queue, asyncResult => MessageQueueIn_ReceiveCompleted(asyncResult.AsyncState, asyncResult));
    }

    protected virtual void MessageQueueIn_ReceiveCompleted(object source, IAsyncResult asyncResult)
    {
      lock( m_lockObjectInitExit )
      {
        MessageQueue queue1 = (MessageQueue) source;
        if ( !queue1.CanReadQueue() )
          return;

        Message message = null;
        try
        {
          message = queue1.EndReceive(asyncResult);
        }
        catch( System.Messaging.MessageQueueException )
        {
          // A failed receive is retried only while the connection is initialized, so an exited
          // connection stops listening.
          if( m_bInitialized )
            BeginReceive(queue1);
          return;
        }

        if( !m_bInitialized )
        {
          queue1.Send(message);
          return;
        }

        bool bMessageHandled = false;

        // A NOMIME message whose body parses goes to the XML handler. Anything else goes to the
        // text handler, or to the raw message handler if no text handler is set. Handlers run
        // while the lock is held, so Exit on another thread waits for them to return.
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

        BeginReceive(queue1);
      }

    }



  }

}
