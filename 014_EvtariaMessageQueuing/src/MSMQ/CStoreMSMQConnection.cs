/*
 * Polls the in-queue from a worker thread instead of receiving asynchronously. A check supplied by
 * the caller decides for each message whether to consume it or leave it for a later pass. Init
 * starts the thread through InitSpecific, and Exit stops it through ExitSpecific before the queues
 * close. Each pass walks the queue with an enumerator, removes the messages the check reports as
 * handled or rejected, skips the rest, and pauses when it removes nothing.
 */
using System;
using System.Messaging;

namespace Evtaria.MessageQueuing.MSMQ
{
	public class CStoreMSMQConnection : CBaseMSMQConnection
	{
    public enum MessageHandlerResult
    {
      /// <summary>
      /// The message matched and was handled
      /// </summary>
      MessageHandled = 0,

      /// <summary>
      /// The message matched and was rejected
      /// </summary>
      MessageRejected = 1,

      /// <summary>
      /// The message didn't match, but can be handled later
      /// </summary>
      NoMatch = 2,

      /// <summary>
      /// A message is not handled by all connected message receiver
      /// </summary>
      NoMatchForAll = 4
    }

    /// <summary>
    /// The int argument counts the messages visited in the current pass, removed ones included, not
    /// a message's present position in the queue.
    /// </summary>
    public delegate MessageHandlerResult CheckAndHandleXmlMessageDelegate(Evtaria.Xml.CXMLMessage xmlMessage, int nPositionOfMessageInQueue);
    private CheckAndHandleXmlMessageDelegate m_CheckAndHandleXmlMessage;
    private Common.Threading.WorkerThread m_MyThread;

		public CStoreMSMQConnection(CheckAndHandleXmlMessageDelegate checkAndHandleXmlMessage )
		{
      // The worker runs GetNextMatchingMessage as its loop body; it is created here but only
      // started by Init.
      m_MyThread = new Evtaria.Common.Threading.WorkerThread(new Evtaria.Common.Threading.WorkerThread.Loop(this.GetNextMatchingMessage), 0.1);
      m_CheckAndHandleXmlMessage = checkAndHandleXmlMessage;
		}

    public CStoreMSMQConnection(string strMessageQueueName, EMessageQueueType messageQueueType, EMessageQueueHandlerLocation messageQueueHandlerLocation, CheckAndHandleXmlMessageDelegate checkAndHandleXmlMessage )
      : base(strMessageQueueName, messageQueueType, messageQueueHandlerLocation)
    {
      m_MyThread = new Evtaria.Common.Threading.WorkerThread(new Evtaria.Common.Threading.WorkerThread.Loop(this.GetNextMatchingMessage), 0.1);
      m_CheckAndHandleXmlMessage = checkAndHandleXmlMessage;
    }

    protected override bool InitSpecific()
    {
      m_MyThread.Start();
      return true;
    }

    protected override bool ExitSpecific()
    {
      m_MyThread.Stop();
      return true;
    }

    /// <summary>
    /// The thread starts inside InitSpecific, before Init sets m_bInitialized, so the first calls
    /// may return here without doing any work.
    /// </summary>
    public void GetNextMatchingMessage()
    {
      if( !m_bInitialized )
        return;

      if( !m_MessageQueueIn.CanReadQueue() )
        return;

      if( m_CheckAndHandleXmlMessage == null )
        return;

      lock(m_MessageQueueIn)
      {
        // Mono has no cursor; its enumerator holds the messages it walked until it is closed.
        MessageEnumerator cursor = null;
        try
        {
          // mutipeek ..
          int nCountMessages = 0, nCountHandledMessages = 0;
          bool bNoMatchForAll = false;

          cursor = m_MessageQueueIn.GetMessageEnumerator(); 
          // Waits up to 10 seconds for a first message; if none arrives, the pass ends with
          // nothing counted.
          Message message = cursor.MoveNext(new System.TimeSpan(0,0,0,10)) ? cursor.Current : null;
          while( message != null )
          {
            if (message.Label.ToUpper()=="NOMIME")
            {
              if (m_CheckAndHandleXmlMessage != null)
              {
                Evtaria.Xml.CXMLMessage xmlMessage = new Evtaria.Xml.CXMLMessage();
                if (xmlMessage.SetXml(message.Body.ToString()))
                {
                  // Example: in a queue A, B, C the check handles A and declines B and C. A is
                  // removed, B is offered with position 1 and C with position 2, then the
                  // 10-second wait runs out and the pass ends with one message handled.
                  switch( m_CheckAndHandleXmlMessage(xmlMessage, nCountMessages) )
                  {
                    // Rejected and handled are treated alike: both remove the message, and after
                    // RemoveCurrent the next message is fetched without waiting.
                    case MessageHandlerResult.MessageRejected:
                      // remove the message from the queue
                      cursor.RemoveCurrent();

                      message = cursor.MoveNext(System.TimeSpan.Zero) ? cursor.Current : null;

                      ++nCountHandledMessages;
                      break;
                    case MessageHandlerResult.MessageHandled:
                      // remove the message from the queue
                      cursor.RemoveCurrent();

                      message = cursor.MoveNext(System.TimeSpan.Zero) ? cursor.Current : null;

                      ++nCountHandledMessages;
                      break;
                    // Ends the pass at once and leaves this message and all later ones in the
                    // queue.
                    case MessageHandlerResult.NoMatchForAll:
                      bNoMatchForAll = true;
                      break;
                    case MessageHandlerResult.NoMatch:
                    default:
                      // take the next ..
                      message = cursor.MoveNext(new System.TimeSpan(0,0,0,10)) ? cursor.Current : null;
                      break;
                  }
                }
                else
                {
                  // A NOMIME body that fails to parse is skipped and stays in the queue.
                  message = cursor.MoveNext(new System.TimeSpan(0,0,0,10)) ? cursor.Current : null;
                }
              }
              else
              {
                return;
              }
            }
            else
            {
              // Messages not labelled NOMIME are never offered to the check and stay in the queue.
              message = cursor.MoveNext(new System.TimeSpan(0,0,0,10)) ? cursor.Current : null;
            }

            if( bNoMatchForAll )
              break;

            ++nCountMessages;
          }

          // A pass that saw nothing or removed nothing pauses 900 ms before the worker calls
          // again.
          if( nCountMessages == 0 )
          {
            System.Threading.Thread.Sleep(900);
          }
          else
          {
            if( nCountHandledMessages == 0 )
              System.Threading.Thread.Sleep(900);
          }
        }	
        catch
        {
        }
        finally
        {
          // Runs however the pass ends, including the early return and swallowed exceptions.
          if( cursor != null )
            cursor.Close();
        }
      }
    }

  }

}
