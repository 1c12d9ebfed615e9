/*
 * Runs an inbound MSMQ connection that polls its input queue on a dedicated thread. InitSpecific
 * starts the thread for every queue type except Out, and ExitSpecific stops it. On each pass the
 * thread lists the queued messages, then hands each one to CheckReceiveAndHandleMessage. That
 * method asks MessagingProcessor whether it can take the message, first as parsed XML and then as
 * a native message. A message is removed with ReceiveById only after a positive check. The thread
 * field, the stop event and the error counter are shared between start, stop and the loop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Messaging;
using Evtaria.Xml;

using Evtaria.Common;

namespace Evtaria.MessageQueuing.MSMQ2
{
	#region MSMQ connection stored

	/// <summary>
	/// 
	/// Provides MSMQ message queuing services to store message in MSMQ queues.
	/// 
	/// </summary>
	/// 

	public class MSMQConnectionStored : MSMQConnection
	{

		#region Members

		/// <summary>
		/// Null means no receiver is running. The loop keeps running only while this field still
		/// refers to its own thread, so clearing it also ends a thread that outlived the stop
		/// timeout.
		/// </summary>
		private Thread m_threadMessageReceiver;
		/// <summary>
		/// Set by StopMessageReceiver and reset by StartMessageReceiver. The loop polls it between
		/// steps and also uses it as a sleep that a stop request can cut short.
		/// </summary>
		private ManualResetEvent m_eventStopMessageReceiver = new ManualResetEvent(false);

		/// <summary>
		/// Counts consecutive failed passes. Only the first failure of a run is logged, and a fully
		/// completed pass or an IOTimeout sets it back to 0.
		/// </summary>
		private int m_nReaderErrorsInSeries = 0;

		#endregion


		#region Constructinon

		/// <summary>
		/// The constructor
		/// </summary>
		/// 
		public MSMQConnectionStored()
		{
			InboundReaderCurrentPosition = 0;
		}

		/// <summary>
		/// The constructor
		/// </summary>
		/// 
		/// <param name="strMessageQueueName">
		/// The name of the message queue
		/// </param>
		/// 
		/// <param name="messageQueueType">
		/// The type of the message queue
		/// </param>
		/// 
		/// <param name="handlerLocation">
		/// The location of the handler
		/// </param>
		/// 
		public MSMQConnectionStored(
			string               strMessageQueueName,
			MessageQueueTypes    messageQueueType,
			MessageQueueHandlerLocations  handlerLocation) : base(
				strMessageQueueName,
				messageQueueType,
				handlerLocation)
		{
		}

		/// <summary>
		/// The inbound reader current position as a zero based index in queue sequency for help extension logging.
		/// </summary>
		/// 
		public int InboundReaderCurrentPosition { get; private set; }
        #endregion

        #region Virtual methods

        /// <summary>
        /// Do initialization of a message queue connection.
        /// </summary>
        /// 
        protected override void InitSpecific()
		{
			if (m_MessageQueueType != MessageQueueTypes.Out)
			{
                // Start message receiver only if the queue is inbound
                StartMessageReceiver();
			}
		}


		/// <summary>
		/// Do termination of a message queue connection.
		/// </summary>
		/// 
		protected override void ExitSpecific()
		{
			StopMessageReceiver();
		}

		#endregion


		#region Implementation


		/// <summary>
		/// 
		/// Start thread MessageReceiverProc to receive and process messages from inbound MSMQ queue.
		/// 
		/// </summary>
		/// 
		private void StartMessageReceiver()
		{
			// Returns early while a receiver exists, so repeated starts never create a second
			// thread.
			if (m_threadMessageReceiver != null)
				return;

			m_threadMessageReceiver = new Thread(MessageReceiverProc);
			// The event is reset before the thread starts, so a Set left over from an earlier stop
			// cannot make the new loop exit at once.
			m_eventStopMessageReceiver.Reset();
			m_threadMessageReceiver.Start();
		}


		/// <summary>
		/// 
		/// Stop thread MessageReceiverProc.
		/// 
		/// </summary>
		/// 
		private void StopMessageReceiver()
		{
			if (m_threadMessageReceiver == null)
				return;

			Logger.LogDebug(this, nameof(MessageReceiverProc), ToString(),
                "Stopping Message Receiver loop...");
			// Setting the event wakes the loop at its next wait. If the thread has not ended
			// within 30 seconds, only a warning is logged.
			m_eventStopMessageReceiver.Set();
			if (!m_threadMessageReceiver.Join(30000))
				Logger.LogWarn(this, nameof(MessageReceiverProc), ToString(),
					string.Format("Message Receiver ({0}) not stopped after 30 seconds.",
						m_threadMessageReceiver.ManagedThreadId));
			// Clearing the field lets a lingering old thread break at its next identity check, and
			// lets a later start create a fresh thread.
			m_threadMessageReceiver = null;
		}


		/// <summary>
		/// 
		/// MSMQ message receiver thread procedure.
		/// 
		/// </summary>
		/// 
		private void MessageReceiverProc()
		{
			Logger.LogDebug(this, nameof(MessageReceiverProc), ToString(),
				String.Format("Message Receiver loop ({0}) started.", 
					Thread.CurrentThread.ManagedThreadId));
			m_nReaderErrorsInSeries = 0;
			// WaitOne(10) both tests for a stop request and spaces passes at least 10 ms apart.
			while (!m_eventStopMessageReceiver.WaitOne(10))
			{
				if (m_threadMessageReceiver != Thread.CurrentThread)
					break;

				int nHandledMessagesTotal = 0;
				try 
				{
					// Holding the queue object for the whole pass serialises listing and receiving
					// with any other code that locks MessageQueueIn.
					lock (MessageQueueIn)
					{
						// The check runs at the start of a pass. After seven failed passes in a
						// row, the next pass marks receiving invalid until a pass succeeds.
						if (m_nReaderErrorsInSeries > 6)
						{
							IsReceivingValid = false;
						}
						// An unreadable queue is logged once per run of errors, then the loop
						// waits 5 seconds in a way a stop request can interrupt.
						if (!MessageQueueIn.CanReadQueue())
						{
							if (m_nReaderErrorsInSeries == 0)
							{
								Logger.LogError(this, nameof(MessageReceiverProc), ToString(),
									"Cannot read from queue: " + MessageQueueIn.Path);
							}
							m_nReaderErrorsInSeries++;
							if (m_eventStopMessageReceiver.WaitOne(5000))
								break;
							continue;
						}

						// Both counters restart on each pass. They only ever describe the current
						// listing.
						InboundReaderCurrentPosition = 0;
						nHandledMessagesTotal = 0;
						bool bHandlersDisabled = false;

						using (MessageEnumerator enumQueue = MessageQueueIn.GetMessageEnumerator())
						{
							if (m_eventStopMessageReceiver.WaitOne(0) ||
							m_threadMessageReceiver != Thread.CurrentThread)
								break;

							MessagingProcessor.OnMessageReceiverNewIteration();

							// Mono's enumerator holds back the messages it walked until it is closed, so the
							// queue is listed first and each message is then received by its ID.
							Queue<Message> queueMessages = new Queue<Message>();
							// The first MoveNext waits up to 10 seconds for any message. Once one
							// is listed, the rest are collected with a zero wait, so the listing
							// ends as soon as the queue is drained.
							while (enumQueue.MoveNext(queueMessages.Count == 0 ? new TimeSpan(0, 0, 0, 10) : TimeSpan.Zero))
								queueMessages.Enqueue(enumQueue.Current);
							enumQueue.Close();

							// The listed messages are only snapshots. Each one leaves the queue
							// only when CheckReceiveAndHandleMessage receives it by ID.
							Message message = queueMessages.Count > 0 ? queueMessages.Dequeue() : null;
							while (message != null)
							{
								// The counter is incremented before the stop check, so it equals
								// the 1-based position of the message being processed.
								InboundReaderCurrentPosition++;

								if (m_eventStopMessageReceiver.WaitOne(0) ||
								m_threadMessageReceiver != Thread.CurrentThread)
									break;

								// A discarded message also comes back as MessageHandled, so it
								// counts toward nHandledMessagesTotal.
								MessageHandlerResults checkResult = CheckReceiveAndHandleMessage(
									message);
								if (checkResult == MessageHandlerResults.MessageHandled)
								{
									// Message received and handled, do next
									message = queueMessages.Count > 0 ? queueMessages.Dequeue() : null;
									nHandledMessagesTotal++;
								}
								else if (checkResult == MessageHandlerResults.MessageInvalid)
								{
									// Message handler detected invalid message
									// skip this message
									Logger.LogError(this, nameof(MessageReceiverProc),
										ToString(),
										"Invalid message received: " + message.Body?.ToString());
									message = queueMessages.Count > 0 ? queueMessages.Dequeue() : null;
								}
								else if (checkResult == MessageHandlerResults.CannotHandleAnyMessageNow)
								{
									// Message handlers can't handle this message
									// Interrupt processing to give some times...
									bHandlersDisabled = true;
									// This result ends the pass. Messages still in the local list
									// stay in MSMQ and are listed again on the next pass.
									break;
								}
								else
								{
									// Still message to process later
									message = queueMessages.Count > 0 ? queueMessages.Dequeue() : null;
								}
								if (bHandlersDisabled)
									break;
							} // while (message != null)
						
						} // using (MessageEnumerator enumQueue = MessageQueueIn.GetMessageEnumerator())

						// If messages were looked at but none was handled, the loop pauses before
						// re-listing the same messages. For example, three messages all answered
						// CannotHandleMessageNow give position 3 and total 0, so the loop sleeps 1
						// second.
						if (InboundReaderCurrentPosition > 0 && nHandledMessagesTotal == 0)
						{
							Thread.Sleep(1000);
						}
						// Reaching this point counts as a successful pass, which ends any run of
						// errors.
						m_nReaderErrorsInSeries = 0;
						IsReceivingValid = true;
					} // lock ()
				}
				catch (MessageQueueException msgqex)
				{
					//
					// IOTimeout: No more messages in the queue (MessageQueue timeout exceeded)
					// Just sleep longer
					//
					if (msgqex.MessageQueueErrorCode == MessageQueueErrorCode.IOTimeout)
					{
						// A receive timeout is not treated as an error. It gets the same back-off
						// as above but shorter, and the error state is reset.
						if (InboundReaderCurrentPosition != 0 && nHandledMessagesTotal == 0)
						{
							Thread.Sleep(600);
						}
						m_nReaderErrorsInSeries = 0;
						IsReceivingValid = true;
					}
					//
					// MessageAlreadyReceived: Message already received from MSMQ queue (async read of list of handlers result)
					// Do nothing
					//
					else if (msgqex.MessageQueueErrorCode == MessageQueueErrorCode.MessageAlreadyReceived)
					{
					}
					//
					// Other errors
					//
					else
					{
						// Only the first error of a run is logged, and every error adds a fixed
						// 500 ms pause.
						if (m_nReaderErrorsInSeries == 0)
						{
							Logger.LogError(this, nameof(MessageReceiverProc), ToString(),
								"Error on receiving message: " + 
								Logger.FormatExceptionLogString(msgqex));
						}
						m_nReaderErrorsInSeries++;
						Thread.Sleep(500);
					}
				}
				catch (Exception e)
				{
					// Errors of other types follow the same counting rule: log once per run, then
					// pause 500 ms.
					if (m_nReaderErrorsInSeries == 0)
					{
						Logger.LogError(this, nameof(MessageReceiverProc), ToString(),
							"Error on receiving message: " + Logger.FormatExceptionLogString(e));
					}
					m_nReaderErrorsInSeries++;
					Thread.Sleep(500);
				}
			} // while(!m_eventStopMessageReceiver.WaitOne(10))
			// Reached after a stop request, after a lost thread identity, or when a wait inside
			// the pass saw the stop event.
			Logger.LogDebug(this, nameof(MessageReceiverProc),ToString(),
				String.Format("Message Receiver loop ({0}) stopped.",
					Thread.CurrentThread.ManagedThreadId));
		}


		/// <summary>
		/// 
		/// Check message and and if can be handled, handle received message.
		/// 
		/// </summary>
		/// 
		/// <param name="message">
		/// The MSMQ message.
		/// </param>
		/// 
		/// <returns>
		/// The result of the message handling.
		/// </returns>
		/// 
		private MessageHandlerResults CheckReceiveAndHandleMessage(Message message)
		{
			// checkResult starts as CanHandleMessage, so a body that fails to parse as XML goes
			// straight to the native check. handleResult stays null until a handler has run, and
			// bReceived records that the message has left the queue.
			MessageHandlerCheckResults checkResult = MessageHandlerCheckResults.CanHandleMessage;
			MessageHandlerResults? handleResult = null;
			CXMLMessage xmlMsg = null;
			bool bReceived = false;
			try
			{
				// Undecodable or missing extension bytes give a fresh object. An empty
				// OriginalMessageID takes this message's Id, so an ID already carried in the
				// extension is kept.
				MSMQMessageExtensionData extData = MSMQMessageExtensionData.FromBytes(message.Extension);
				if (extData == null)
					extData = new MSMQMessageExtensionData();
				if (string.IsNullOrEmpty(extData.OriginalMessageID))
					extData.OriginalMessageID = message.Id;

				// Try first to parse the message as an XML message
				xmlMsg = new CXMLMessage();
				if(xmlMsg.SetXml(message.Body.ToString()))
				{
					// XML message parsed successfully
					extData.ToXMLMessage(xmlMsg);
					// Check but do not receive yet!!!
					checkResult = MessagingProcessor.CheckReceivedMessage(this, xmlMsg);
					// The message is received by ID only after the check has passed and the
					// processor accepts XML messages. A rejected message therefore stays in the
					// queue.
					if(checkResult == MessageHandlerCheckResults.CanHandleMessage)
					{
						if(MessagingProcessor.CanHandleXMLMessages)
						{
							// Now we realy receive it from the queue if available. Mono's queue hands a message
							// out only after a wait, so each receive by ID waits up to a second.
							if(MessageQueueIn.ReceiveById(message.Id, new TimeSpan(0, 0, 0, 1)) != null)
							{
								bReceived = true;
								// Handle message
								handleResult = MessagingProcessor.HandleReceivedMessage(this, xmlMsg);
							}
						}
					}
				}

				// check: if first attempt was not successful then try to parse the message as a native MSMQ message
				if (handleResult == null)
				{
					// Clearing xmlMsg makes any later put-back use the native message. bReceived
					// is kept, so a message already received on the XML path is not received a
					// second time.
					xmlMsg = null;

					// Check but do not receive yet!!!
					if (checkResult == MessageHandlerCheckResults.CanHandleMessage)
					{
						// CheckReceivedMessage
						checkResult = MessagingProcessor.CheckReceivedMessage(this, message);
					}

					// If the XML check returned anything other than CanHandleMessage, the native
					// check is skipped and that XML result decides the switch below.
					if (checkResult == MessageHandlerCheckResults.CanHandleMessage)
					{
						// Now we really receive it from the queue if available
						if (!bReceived)
						{
							bReceived = MessageQueueIn.ReceiveById(message.Id, new TimeSpan(0, 0, 0, 1)) != null;
						}

						if (bReceived)
						{
							// Handle message
							handleResult = MessagingProcessor.HandleReceivedMessage(this, message);
						}
					}
				}

				// MessageHandled and MessageInvalid are returned as they are. Any other handler
				// result means the message was received but not finished, so it is put back.
				if (handleResult != null)
				{
					switch (handleResult.Value)
					{
						case MessageHandlerResults.MessageHandled:
							return handleResult.Value;
						case MessageHandlerResults.MessageInvalid:
							return handleResult.Value;
						default:
							PutMessageBackToInQueue(message, xmlMsg);
							return handleResult.Value;
					}
				}

				// Check results
				switch (checkResult)
				{
					// Here no handler produced a result. A message already received is dropped
					// with a warning rather than put back, and the returned value ends the current
					// pass.
					case MessageHandlerCheckResults.CanHandleMessage:
						// XML and native MSMQ message
						// No handler was accepted

						if (bReceived)
						{
							Logger.LogWarn(this, "CheckAndHandleReceivedMessage", ToString(),
								"No handler for receive message available. Discard message: " + message.Body?.ToString());
						}

						return MessageHandlerResults.CannotHandleAnyMessageNow;

					// An invalid message is received here if it is still queued, so it is not
					// listed again on later passes.
					case MessageHandlerCheckResults.MessageInvalid:
						// XML and native MSMQ message
						// Message invalid
						if (!bReceived)
						{
							bReceived = MessageQueueIn.ReceiveById(message.Id, new TimeSpan(0, 0, 0, 1)) != null;
						}
						return MessageHandlerResults.MessageInvalid;

					// A message is put back only if it was already removed from the queue. One
					// never received is simply left in place for a later pass.
					case MessageHandlerCheckResults.CannotHandleMessageNow:
						// XML and native MSMQ message
						// XML and native message can be handled generaly
						// but now not at the time or another (resource) is around

						if (bReceived)
						{
							PutMessageBackToInQueue(message, xmlMsg);
						}
						return MessageHandlerResults.CannotHandleMessageNow;

					// A discarded message is taken out of the queue and reported as handled.
					case MessageHandlerCheckResults.DiscardMessage:
						// XML and native MSMQ message
						if (!bReceived)
						{
							bReceived = MessageQueueIn.ReceiveById(message.Id, new TimeSpan(0, 0, 0, 1)) != null;
						}
						return MessageHandlerResults.MessageHandled;

					default:
						// XML and native MSMQ message
						// None of this cases occured so put the message back
						if (bReceived)
						{
							PutMessageBackToInQueue(message, xmlMsg);
						}
						return MessageHandlerResults.CannotHandleAnyMessageNow;
				}
			}
			catch (MessageQueueException msgqex)
			{
				//
				// IOTimeout: No more messages in the queue (MessageQueue timeout exceeded)
				// Just sleep longer
				//
				if (msgqex.MessageQueueErrorCode == MessageQueueErrorCode.IOTimeout)
				{
					// A receive that timed out is reported as retry-later, so the loop moves on to
					// the next message.
					return MessageHandlerResults.CannotHandleMessageNow;
				}
				throw msgqex;
			}
			catch (Exception e)
			{
				// The message is put back only if it had been received and the option flag is set.
				// A failure while putting it back is ignored so that the handler's exception still
				// propagates.
				if (bReceived && (
						(ProcessingOptions & ProcessingOptions.PutReceivedMessageBackToQueueOnHandlerError) ==
						ProcessingOptions.PutReceivedMessageBackToQueueOnHandlerError))
				{
					try
					{
						PutMessageBackToInQueue(message, xmlMsg);
					}
					catch {}
                }
                throw e;
			}
		}

		#endregion

	}

	#endregion
}
