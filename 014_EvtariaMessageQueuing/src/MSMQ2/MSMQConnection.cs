/*
 * Wraps a pair of System.Messaging queues for one named channel: an out queue for sending and an
 * in queue that is read continuously, with received bodies handed to a pluggable messaging
 * processor. Settings are made while the connection is uninitialized. Init validates them, opens
 * the queues and starts an asynchronous receive loop. Exit stops the loop, resends buffered
 * messages and closes the queues. Each receive callback runs under the same lock as Init and Exit,
 * offers the message first as XML and then raw to the processor, and puts it back into the in
 * queue with an expiry in its extension data when it cannot be handled yet. Send and receive
 * validity flags record failures so that ReInitializeInvalidConnections can rebuild a broken
 * connection.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Messaging;
using System.Threading;
using Evtaria.Xml;
using Evtaria.Common;
using Evtaria.Common.Conversion;
using Evtaria.Common.Logging;

#endregion

namespace Evtaria.MessageQueuing.MSMQ2
{
    /// <summary>
    /// One instance serves one queue name and its in/out suffix pair, and owns the queue handles
    /// and the receive loop.
    /// </summary>
    public class MSMQConnection : IDisposable, IMSMQConnection
    {
        #region Members

        /// <summary>
        /// Holds the queue name, machine and scope. Init derives one MSMQInfo per direction from
        /// it, using the suffixed queue names.
        /// </summary>
        private MSMQInfo m_MSMQInfo = new MSMQInfo();
        /// <summary>
        /// In opens only the in queue, Out only the out queue, and InOut opens both. Init,
        /// SendMessage and PutMessageBackToInQueue all branch on this value.
        /// </summary>
        protected MessageQueueTypes m_MessageQueueType = MessageQueueTypes.InOut;
        /// <summary>
        /// Decides which suffix names the in queue, so the two ends of a channel each read the
        /// queue the other writes.
        /// </summary>
        private MessageQueueHandlerLocations m_HandlerLocation = MessageQueueHandlerLocations.ClientSide;
        private string m_strMessageQueueSuffixIn = "_in";
        private string m_strMessageQueueSuffixOut = "_out";
        private bool m_bCreateQueueIfNotExists;
        private IMessagingProcessor m_MessagingProcessor;

        /// <summary>
        /// Serializes Init, Exit and every receive callback, so a message is never handled while
        /// the queues are being opened or closed.
        /// </summary>
        private object m_lockObjectInitExit = new object();

        /// <summary>
        /// Filled by BufferMessageToPutBackToQueueOnExit and read and cleared only by Exit. It is
        /// locked on the list itself because buffering may happen on any thread.
        /// </summary>
        private List<CXMLMessage> m_listMessagesPutBackToQueueOnExit = new List<CXMLMessage>();
        /// <summary>
        /// Original IDs of the messages put back during the current pass over the in queue. A
        /// repeated ID means every left message has come round once.
        /// </summary>
        private List<string> m_listMessageIDsOfSequenceLeavedInQueue = new List<string>();
        /// <summary>
        /// Counts consecutive failed receives. Any successful receive resets it, and a count above
        /// 6 marks receiving invalid.
        /// </summary>
        private int m_nReaderErrorsInSeries = 0;

        #endregion


        #region Properties

        public CTraceLogger Logger { get; set; }

        public Boolean EnableMultiConnectionAtOneMachine { get; set; }
        /// <summary>
        /// Checked in CheckAndHandleReceivedMessage to decide whether a message goes back to the
        /// queue when a handler throws.
        /// </summary>
        public ProcessingOptions ProcessingOptions { get; set; }

        /// <summary>
        /// Set by Init and nulled by Exit. It stays null when the queue type excludes that
        /// direction.
        /// </summary>
        protected MessageQueue MessageQueueIn { get; private set; }
        protected MessageQueue MessageQueueOut { get; private set; }

        /// <summary>
        /// True only while both directions are valid. Setting it sets both flags together, which
        /// Init does before its checks and again after any failure.
        /// </summary>
        public Boolean IsValid
        {
            get
            {
                return this.IsSendingValid && this.IsReceivingValid;
            }
            private set
            {
                this.IsSendingValid = value;
                this.IsReceivingValid = value;
            }
        }

        /// <summary>
        /// A failed send sets this false and a successful send sets it true, so one send error
        /// makes IsValid false until the next good send or a reinitialization.
        /// </summary>
        protected Boolean IsSendingValid
        {
            get;
            set;
        }

        /// <summary>
        /// Cleared after the seventh receive error in a row and set again by the next successful
        /// receive.
        /// </summary>
        protected Boolean IsReceivingValid
        {
            get;
            set;
        }

        public Boolean IsInitialized { get; protected set; }

        /// <summary>
        /// Governs only failures of the Send call itself. State errors in SendMessage throw
        /// regardless of this setting.
        /// </summary>
        public Boolean ThrowSendingExceptions
        {
            get;
            set;
        }

        /// <summary>
        /// Example: on machine HOST with multi-connection enabled, the result is HOST_ followed by
        /// this instance's hash code, so two connections on one machine get different identifiers.
        /// </summary>
        public String InstanceIdentifier
        {
            get
            {
                if (this.EnableMultiConnectionAtOneMachine)
                    return Environment.MachineName + "_" + this.GetHashCode().ToString();
                else
                    return Environment.MachineName;
            }
        }

        private MSMQInfo MessageQueueInfo
        {
            get
            {
                return this.m_MSMQInfo;
            }
            set
            {
                this.CheckStateForPropertyChanges();
                this.m_MSMQInfo = value;
            }
        }


        public String MessageQueueName
        {
            get
            {
                return this.MessageQueueInfo.QueueName;
            }
            set
            {
                this.CheckStateForPropertyChanges();
                this.MessageQueueInfo.QueueName = value;
            }
        }



        /// <summary>
        /// For a local queue the stored machine name is ignored and the current machine name is
        /// returned.
        /// </summary>
        public String MessageQueueMachineName
        {
            get
            {
                if (this.IsLocalQueue)
                    return Environment.MachineName;
                else
                    return this.MessageQueueInfo.MachineName;
            }
            set
            {
                this.CheckStateForPropertyChanges();
                this.MessageQueueInfo.MachineName = value;
            }
        }

        public MessageQueueScopes MessageQueueScope
        {
            get
            {
                return this.MessageQueueInfo.Scope;
            }
            set
            {
                this.CheckStateForPropertyChanges();
                this.MessageQueueInfo.Scope = value;
            }
        }



        public MessageQueueTypes MessageQueueType
        {
            get
            {
                return this.m_MessageQueueType;
            }
            set
            {
                this.CheckStateForPropertyChanges();
                this.m_MessageQueueType = value;
            }
        }

        public MessageQueueHandlerLocations HandlerLocation
        {
            get
            {
                return this.m_HandlerLocation;
            }
            set
            {
                this.CheckStateForPropertyChanges();
                this.m_HandlerLocation = value;
            }
        }


        public String MessageQueueSuffixIn
        {
            get
            {
                return this.m_strMessageQueueSuffixIn;
            }
            set
            {
                this.CheckStateForPropertyChanges();
                this.m_strMessageQueueSuffixIn = value;
            }
        }

        public String MessageQueueSuffixOut
        {
            get
            {
                return this.m_strMessageQueueSuffixOut;
            }
            set
            {
                this.CheckStateForPropertyChanges();
                this.m_strMessageQueueSuffixOut = value;
            }
        }

        /// <summary>
        /// Example: name orders with the default suffixes gives orders_in on the client side and
        /// orders_out for any other handler location, so the server reads what the client writes.
        /// </summary>
        public String MessageQueueNameIn
        {
            get
            {
                if (this.HandlerLocation == MessageQueueHandlerLocations.ClientSide)
                    return this.MessageQueueName + this.MessageQueueSuffixIn;
                else
                    return this.MessageQueueName + this.MessageQueueSuffixOut;
            }
        }

        /// <summary>
        /// Mirror of MessageQueueNameIn: orders_out on the client side and orders_in otherwise.
        /// </summary>
        public String MessageQueueNameOut
        {
            get
            {
                if (this.HandlerLocation == MessageQueueHandlerLocations.ClientSide)
                    return this.MessageQueueName + this.MessageQueueSuffixOut;
                else
                    return this.MessageQueueName + this.MessageQueueSuffixIn;
            }
        }

        /// <summary>
        /// Applies only to local queues. Remote queues are opened by direct format name without any
        /// existence check.
        /// </summary>
        public Boolean CreateQueueIfNotExists
        {
            get
            {
                return this.m_bCreateQueueIfNotExists;
            }
            set
            {
                this.CheckStateForPropertyChanges();
                this.m_bCreateQueueIfNotExists = value;
            }
        }

        /// <summary>
        /// Unlike the other settings, this setter has no initialization check, so the processor can
        /// be swapped while the receive loop runs.
        /// </summary>
        public IMessagingProcessor MessagingProcessor
        {
            get
            {
                return this.m_MessagingProcessor;
            }
            set
            {
                this.m_MessagingProcessor = value;
            }
        }

        /// <summary>
        /// Guard called by the configuration setters. Only Init reads those settings, so a change
        /// made while initialized would never reach the open queues.
        /// </summary>
        internal void CheckStateForPropertyChanges()
        {
            if (this.IsInitialized == true)
                throw new MSMQExeption("The MSMQ connection is initialize. Property changings are not allowed! Stop the connection with Exit() before setting a property.");
        }


        /// <summary>
        /// Label used by the CreateMSMQMessage overloads that take no label.
        /// </summary>
        public String MessageLabelDefault { get; set; }





        public Boolean IsLocalQueue
        {
            get
            {
                return this.MessageQueueInfo.IsLocalQueue;
            }
        }

        /// <summary>
        /// Lifetime given to a put-back message that has no expiry yet. Message.InfiniteTimeout
        /// means no expiry is set.
        /// </summary>
        public TimeSpan ValidityTimeOfMessagesLeavedInQueue { get; set; }

        #endregion


        #region Constructor and Finalizer

        /// <summary>
        /// Both validity flags start true, so IsValid holds before the first Init.
        /// </summary>
        public MSMQConnection()
        {
            this.IsSendingValid = true;
            this.IsReceivingValid = true;
            this.IsInitialized = false;

            this.Logger = CTraceLogger.GetDefaultLogger();

            this.ProcessingOptions = ProcessingOptions.None;

            this.EnableMultiConnectionAtOneMachine = false;

            this.MessageLabelDefault = "NOMIME";

            this.MessagingProcessor = new MessagingProcessor();
            this.ValidityTimeOfMessagesLeavedInQueue = MSMQConstants.DEFAULT_VALIDITY_OF_MESSAGES_LEAVED_IN_QUEUE;

            this.ThrowSendingExceptions = false;
        }

        /// <summary>
        /// Assigns through the guarded setters, which pass because a new instance is not
        /// initialized.
        /// </summary>
        public MSMQConnection(String strMessageQueueName, MessageQueueTypes messageQueueType, MessageQueueHandlerLocations handlerLocation)
            : this()
        {
            this.MessageQueueName = strMessageQueueName;
            this.MessageQueueType = messageQueueType;
            this.HandlerLocation = handlerLocation;
        }

        #endregion



        /// <summary>
        /// Validates the settings, opens the queues the type requires and starts receiving. It
        /// returns at once when already initialized. Any failure leaves IsValid false and surfaces
        /// as MSMQExeption, with other exception types wrapped.
        /// </summary>
        public void Init()
        {
            if (this.IsInitialized == true)
                return;

            // Reset first, so only a failure below can leave the flags false.
            this.IsValid = true;

            if (String.IsNullOrEmpty(this.MessageQueueName))
            {
                this.IsValid = false;
                throw new MSMQExeption("MessageQueueName must not be null!");
            }

            if (this.MessagingProcessor == null)
            {
                this.IsValid = false;
                throw new MSMQExeption("MessagingProcessor must not be null!");
            }

            // Only a pure Out connection may use a processor that cannot handle messages, since it
            // never receives.
            if (this.MessageQueueType != MessageQueueTypes.Out && this.MessagingProcessor.CanHandleMessages == false)
            {
                this.IsValid = false;
                throw new MSMQExeption("MessagingProcessor must be able to handle received messages if the MessageQueueType is 'in' or 'inout' !");
            }

            try
            {
                if (this.m_MessageQueueType != MessageQueueTypes.In)
                {
                    MSMQInfo msmqInfoOut = new MSMQInfo(this.MessageQueueInfo, this.MessageQueueNameOut);
                    this.MessageQueueOut = InitMessageQueue(msmqInfoOut, this.m_bCreateQueueIfNotExists);
                }

                if (this.m_MessageQueueType != MessageQueueTypes.Out)
                {
                    MSMQInfo msmqInfoIn = new MSMQInfo(this.MessageQueueInfo, this.MessageQueueNameIn);
                    this.MessageQueueIn = InitMessageQueue(msmqInfoIn, this.m_bCreateQueueIfNotExists);
                    // The receive path reads Extension for expiry and original ID. These filters
                    // make received messages carry both properties.
                    this.MessageQueueIn.MessageReadPropertyFilter.Extension = true;
                    this.MessageQueueIn.MessageReadPropertyFilter.AppSpecific = true;
                }


                // InitSpecific calls BeginReceive inside this lock. The callback waits on the same
                // lock, so it sees IsInitialized already true and re-arms instead of returning.
                lock (this.m_lockObjectInitExit)
                {
                    this.InitSpecific();

                    this.IsInitialized = true;
                    this.IsValid = true;
                }
            }
            catch (MSMQExeption exc)
            {
                this.IsValid = false;
                throw exc;
            }
            catch (Exception e)
            {
                this.IsValid = false;
                throw new MSMQExeption("Error initializing Message Queuing: " + e.Message, e);
            }
        }

        /// <summary>
        /// Local queues are opened by path and, when missing, created only if bCreateIfNotExists is
        /// set. Remote queues are opened by direct format name.
        /// </summary>
        private static MessageQueue InitMessageQueue(MSMQInfo msmqInfo, Boolean bCreateIfNotExists)
        {
            MessageQueue queue = null;
            if (msmqInfo.IsLocalQueue == true)
            {
                if (MessageQueue.Exists(msmqInfo.Path) == false)
                {
                    if (bCreateIfNotExists == true)
                        queue = MessageQueue.Create(msmqInfo.Path);
                    else
                        throw new MSMQExeption(String.Format("MessageQueue {0} does not exist and auto creation is disabled", msmqInfo.QueueName));
                }
                else
                {
                    queue = new MessageQueue(msmqInfo.Path);
                }
            }
            else
            {
                queue = new MessageQueue(msmqInfo.DirectFormatNameFull);
            }

            // Mono has no ActiveX formatter; the binary one is used at both ends.
            queue.Formatter = new BinaryMessageFormatter();

            return queue;
        }

        /// <summary>
        /// Does nothing while IsValid holds. Otherwise it calls Exit, ignoring errors, and tries
        /// Init again. A failed Init is only logged, so the caller can simply call this again on
        /// its next pass.
        /// </summary>
        public void ReInitializeInvalidConnections()
        {
            if (this.IsValid == false)
            {
                try
                {
                    this.Exit();
                }
                catch
                {
                }

                try
                {
                    this.Init();
                }
                catch (Exception e)
                {
                    this.Logger.LogWarn(this, "ReInitializeInvalidConnections", this.ToString(), "Could not initialize Connection to host: " + this.MessageQueueMachineName);
                    this.Logger.LogWarn(this, "ReInitializeInvalidConnections", this.ToString(), this.Logger.FormatExceptionLogString(e));
                }
            }
        }

        /// <summary>
        /// Locks the queue object as the send paths do, so a close cannot interleave with a send.
        /// Close and dispose errors are swallowed.
        /// </summary>
        private void CloseAndExitQueue(MessageQueue queue)
        {
            if (queue == null)
                return;

            lock(queue)
            {
                try
                {
                    queue.Close();
                }
                catch
                {
                }

                try
                {
                    queue.Dispose();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Order matters here. Buffered messages are resent while IsInitialized is still true and
        /// the in queue is open, because PutMessageBackToInQueue throws otherwise; only then is the
        /// flag cleared and the queues closed. Taking the init/exit lock makes Exit wait for any
        /// running receive callback.
        /// </summary>
        public void Exit()
        {
            if (this.IsInitialized == false)
                return;

            lock (this.m_lockObjectInitExit)
            {
                this.ExitSpecific();

                // put messages back in In-Queue
                lock (this.m_listMessagesPutBackToQueueOnExit)
                {
                    foreach (CXMLMessage messagePutBack in this.m_listMessagesPutBackToQueueOnExit)
                    {
                        object objValidUntil;
                        // Only a DateTime stored under MSMQ_ValidUntil that is not yet past
                        // counts. Messages without this value are dropped silently. The buffer is
                        // cleared afterwards, so a later Exit after another Init does not send the
                        // same messages again.
                        if (messagePutBack.AppSpecific.TryGetValue("MSMQ_ValidUntil", out objValidUntil) == true
                            && objValidUntil != null && objValidUntil is DateTime && ((DateTime)objValidUntil) >= DateTime.UtcNow)
                        {
                            // Goes through the XML overload, whose processor hook can veto the
                            // resend.
                            this.PutMessageBackToInQueue(messagePutBack);
                        }
                    }
                    this.m_listMessagesPutBackToQueueOnExit.Clear();
                }

                // Cleared before the queues close, so a receive callback that takes the lock next
                // returns without re-arming.
                this.IsInitialized = false;



                this.CloseAndExitQueue(this.MessageQueueOut);
                this.MessageQueueOut = null;

                this.CloseAndExitQueue(this.MessageQueueIn);
                this.MessageQueueIn = null;
            }
        }

        /// <summary>
        /// Stamps the expiry under MSMQ_ValidUntil, which Exit checks. Example: with tsValidity of
        /// 5 minutes, the message is resent only if Exit runs within those 5 minutes.
        /// </summary>
        public void BufferMessageToPutBackToQueueOnExit(CXMLMessage message, TimeSpan tsValidity)
        {
            message.AppSpecific["MSMQ_ValidUntil"] = DateTime.UtcNow.Add(tsValidity);

            lock (this.m_listMessagesPutBackToQueueOnExit)
            {
                this.m_listMessagesPutBackToQueueOnExit.Add(message);
            }
        }

        /// <summary>
        /// Hook run under the init/exit lock once the queues are open. An override that does not
        /// call the base starts no receive loop.
        /// </summary>
        protected virtual void InitSpecific()
        {
            if (this.m_MessageQueueType != MessageQueueTypes.Out)
            {
                // The completion comes to a callback: Mono's System.Messaging (RabbitMQ provider)
                // never raises ReceiveCompleted, so a message received that way would be lost.
                this.MessageQueueIn.BeginReceive(MessageQueue.InfiniteTimeout, this.MessageQueueIn, this.MessageQueueIn_ReceiveCompleted);
            }
        }

        /// <summary>
        /// Hook run first in Exit, under the same lock, before buffered messages are resent.
        /// </summary>
        protected virtual void ExitSpecific()
        {
        }



        /// <summary>
        /// Throws for an In connection or before Init. It forces the binary formatter onto the
        /// message before sending. A send failure marks sending invalid, then is either rethrown or
        /// logged with false returned, depending on ThrowSendingExceptions.
        /// </summary>
        public Boolean SendMessage(Message message)
        {
            if (this.m_MessageQueueType == MessageQueueTypes.In)
            {
                throw new MSMQExeption("The MessageQueueType must be 'out' or 'inout' to write in the out queue!");
            }

            if (this.IsInitialized == false || this.MessageQueueOut == null)
            {
                throw new MSMQExeption("This MSMQ connection is not correct initialized! (call Init() first)");
            }

            message.Formatter = new BinaryMessageFormatter();

            try
            {
                // Locked on the queue object, so concurrent senders and CloseAndExitQueue do not
                // overlap.
                lock (this.MessageQueueOut)
                    this.MessageQueueOut.Send(message);

                this.IsSendingValid = true;
            }
            catch (Exception e)
            {
                this.IsSendingValid = false;
                if (this.ThrowSendingExceptions == true)
                    throw;

                this.Logger.LogError(this, "SendMessage", this.ToString(), "Error sending message to queue: " + this.Logger.FormatExceptionLogString(e));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The processor may veto the send. In that case false is returned, nothing is sent and
        /// IsSendingValid is left unchanged.
        /// </summary>
        public Boolean SendMessage(CXMLMessage xmlMessage)
        {
            if (this.MessagingProcessor.OnBeforeMessageSent(this, xmlMessage) == false)
                return false;

            return this.SendMessage(this.CreateMSMQMessage(xmlMessage));
        }

        public Boolean SendMessage(CXMLMessage xmlMessage, String strLabel)
        {
            if (this.MessagingProcessor.OnBeforeMessageSent(this, xmlMessage) == false)
                return false;

            return this.SendMessage(this.CreateMSMQMessage(xmlMessage, strLabel));
        }

        /// <summary>
        /// The string overloads skip the processor hook and send the text as the body.
        /// </summary>
        public Boolean SendMessage(String strMessage, String strLabel)
        {
            return this.SendMessage(this.CreateMSMQMessage(strMessage, strLabel));
        }

        public Boolean SendMessage(String strMessage, String strLabel, MessagePriority priority)
        {
            return this.SendMessage(this.CreateMSMQMessage(strMessage, strLabel, priority));
        }

        public Boolean SendMessage(String strMessage, MessagePriority priority)
        {
            return this.SendMessage(this.CreateMSMQMessage(strMessage, priority));
        }


        /// <summary>
        /// Serves the receive path. When xmlMessage is not null the XML overload with its processor
        /// hook is taken; otherwise the raw message is resent.
        /// </summary>
        protected Boolean PutMessageBackToInQueue(Message message, CXMLMessage xmlMessage)
        {
            if (xmlMessage != null)
                return this.PutMessageBackToInQueue(xmlMessage);
            else
                return this.PutMessageBackToInQueue(message);
        }

        /// <summary>
        /// Resends into this connection's in queue, with this instance's hash code in AppSpecific.
        /// An already expired message is dropped and false returned. A message with no expiry gets
        /// now plus ValidityTimeOfMessagesLeavedInQueue, unless that value is infinite.
        /// </summary>
        public Boolean PutMessageBackToInQueue(Message message)
        {
            if (this.m_MessageQueueType == MessageQueueTypes.Out)
            {
                throw new MSMQExeption("The MessageQueueType must be 'in' or 'inout' to write in the in queue !");
            }

            if (this.IsInitialized == false || this.MessageQueueIn == null)
            {
                throw new MSMQExeption("This MSMQ connection is not correct initialized ! (call Init() first)");
            }

            message.AppSpecific = this.GetHashCode();

            MSMQMessageExtensionData extension = MSMQMessageExtensionData.FromBytes(message.Extension);
            if (extension == null)
                extension = new MSMQMessageExtensionData();

            if (extension.ExpireTime.HasValue == true)
            {
                if (extension.ExpireTime.Value.CompareTo(DateTime.UtcNow) < 0)
                {
                    return false;
                }
            }
            else
            {
                if (this.ValidityTimeOfMessagesLeavedInQueue != Message.InfiniteTimeout)
                {
                    extension.ExpireTime = DateTime.UtcNow.Add(this.ValidityTimeOfMessagesLeavedInQueue);
                }
            }

            if (extension.ExpireTime.HasValue == true)
            {
                // Example: a validity of 10 minutes and no prior expiry gives ExpireTime of now
                // plus 10 minutes and TimeToBeReceived of about 10 minutes. A later resend keeps
                // the same ExpireTime, so the remaining lifetime shrinks on each pass.
                message.TimeToBeReceived = extension.ExpireTime.Value.Subtract(DateTime.UtcNow);
            }

            message.Extension = extension.ToBytes();
            message.Formatter = new BinaryMessageFormatter();

            try
            {
                // Locked on the queue, as in SendMessage.
                lock (this.MessageQueueIn)
                    this.MessageQueueIn.Send(message);
            }
            catch (Exception e)
            {
                this.Logger.LogError(this, "PutMessageBackToInQueue", this.ToString(), "Error putting message back to queue: " + this.Logger.FormatExceptionLogString(e));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a fresh Message from the XML, using the default label and the header priority. It
        /// copies any extension data read from the XML onto the message before handing it to the
        /// raw overload.
        /// </summary>
        public Boolean PutMessageBackToInQueue(CXMLMessage xmlMessage)
        {
            if (this.MessagingProcessor.OnBeforePutMessageBackToInQueue(this, xmlMessage) == false)
                return false;

            Message message = this.CreateMSMQMessage(xmlMessage);

            MSMQMessageExtensionData extension = MSMQMessageExtensionData.FromXMLMessage(xmlMessage);
            if (extension != null)
                message.Extension = extension.ToBytes();

            return this.PutMessageBackToInQueue(message);
        }

        public Message CreateMSMQMessage(CXMLMessage xmlMessage, String strLabel)
        {
            MessagePriority mqPriority = MessagePriority.Normal;
            // A missing or unparseable priority attribute falls back to Normal. Low, Normal
            // and High map to Lowest, Normal and Highest.
            switch ((XMLMessagePriorities.MessagePriority)EnumHelper.ParseToEnum(typeof(XMLMessagePriorities.MessagePriority), xmlMessage.GetNodeValue("mm_message/mm_header/@priority"), XMLMessagePriorities.MessagePriority.Normal))
            {
                case XMLMessagePriorities.MessagePriority.Low:
                    mqPriority = MessagePriority.Lowest;
                    break;
                case XMLMessagePriorities.MessagePriority.Normal:
                    mqPriority = MessagePriority.Normal;
                    break;
                case XMLMessagePriorities.MessagePriority.High:
                    mqPriority = MessagePriority.Highest;
                    break;
                default:
                    mqPriority = MessagePriority.Normal;
                    break;
            }

            // The XML text becomes the body. Both send paths replace the formatter with the binary
            // one before sending.
            Message message = new Message(xmlMessage.GetXml());
            message.Label = strLabel;
            message.Priority = mqPriority;

            return message;
        }

        public Message CreateMSMQMessage(CXMLMessage xmlMessage)
        {
            return this.CreateMSMQMessage(xmlMessage, this.MessageLabelDefault);
        }

        public Message CreateMSMQMessage(String strMessage, String strLabel, MessagePriority priority)
        {
            Message message = new Message(strMessage);
            message.Label = strLabel;
            message.Priority = priority;

            return message;
        }

        public Message CreateMSMQMessage(String strMessage, MessagePriority priority)
        {
            return this.CreateMSMQMessage(strMessage, this.MessageLabelDefault, priority);
        }

        public Message CreateMSMQMessage(String strMessage, String strLabel)
        {
            return this.CreateMSMQMessage(strMessage, strLabel, MessagePriority.Normal);
        }

        public Message CreateMSMQMessage(String strMessage)
        {
            return this.CreateMSMQMessage(strMessage, this.MessageLabelDefault, MessagePriority.Normal);
        }

        /// <summary>
        /// Completion callback of the loop started in InitSpecific, which re-arms itself at the
        /// end. All handling runs under the init/exit lock, so Exit waits for it, including its
        /// sleeps.
        /// </summary>
        private void MessageQueueIn_ReceiveCompleted(IAsyncResult asyncResult)
        {
            Object source = asyncResult.AsyncState;
            lock (this.m_lockObjectInitExit)
            {
                if (this.IsInitialized == false)
                {
                    this.Logger.LogWarn(this, "MessageQueueIn_ReceiveCompleted", this.ToString(), "Cannot receive from queue. Instance not initialized!");
                    // Returning without BeginReceive ends the loop. A later Init starts a new one.
                    return;
                }

                MessageQueue mqueue = (MessageQueue)source;
                if (mqueue.CanReadQueue() == false)
                {
                    this.Logger.LogWarn(this, "MessageQueueIn_ReceiveCompleted", this.ToString(), "Cannot receive from queue. Reading from In-Queue not possible!");
                    // This return also ends the loop without re-arming.
                    return;
                }

                Message message = null;

                try
                {
                    message = mqueue.EndReceive(asyncResult);

                    if (this.IsInitialized == false)
                    {
                        mqueue.Send(message);
                        this.Logger.LogWarn(this, "MessageQueueIn_ReceiveCompleted", this.ToString(), "Cannot handle received message. Instance not initialized! -> Put message back.");
                        return;
                    }

                    MessageHandlerResults result = this.CheckAndHandleReceivedMessage(message);

                    switch (result)
                    {
                        // A handled or invalid message ends any pass over left messages, so the ID
                        // list starts over.
                        case MessageHandlerResults.MessageHandled:
                            this.m_listMessageIDsOfSequenceLeavedInQueue.Clear();
                            break;
                        case MessageHandlerResults.MessageInvalid:
                            this.Logger.LogError(this, "MessageQueueIn_ReceiveCompleted", this.ToString(), "Invalid message received: " + (message.Body != null ? message.Body.ToString() : String.Empty));
                            this.m_listMessageIDsOfSequenceLeavedInQueue.Clear();
                            break;
                        // This message was already put back by CheckAndHandleReceivedMessage, yet
                        // it still resets the pass.
                        case MessageHandlerResults.MessageHandled_LeaveInQueue:
                            this.m_listMessageIDsOfSequenceLeavedInQueue.Clear();
                            break;
                        // The message was put back for later. Its original ID is recorded, and an
                        // ID seen again means the queue has cycled through every left message. The
                        // list then restarts with that ID, the processor is told a new iteration
                        // began, and the loop pauses 1 second. Example: left messages A and B
                        // received as A, B, A; the second A triggers the pause.
                        default:
                            MSMQMessageExtensionData extensionOfReceivedMessage = MSMQMessageExtensionData.FromBytes(message.Extension);
                            if (extensionOfReceivedMessage != null)
                            {
                                if (!this.m_listMessageIDsOfSequenceLeavedInQueue.Contains(extensionOfReceivedMessage.OriginalMessageID))
                                {
                                    this.m_listMessageIDsOfSequenceLeavedInQueue.Add(extensionOfReceivedMessage.OriginalMessageID);
                                }
                                else
                                {
                                    this.m_listMessageIDsOfSequenceLeavedInQueue.Clear();
                                    this.m_listMessageIDsOfSequenceLeavedInQueue.Add(extensionOfReceivedMessage.OriginalMessageID);
                                    this.MessagingProcessor.OnMessageReceiverNewIteration();
                                    Thread.Sleep(1000);
                                }
                            }

                            break;
                    }

                    this.m_nReaderErrorsInSeries = 0;
                    this.IsReceivingValid = true;
                }
                catch (MessageQueueException ex)
                {
                    // Only the first error of a series is logged. The seventh error in a row
                    // clears IsReceivingValid, and every error waits 500 ms before the loop
                    // re-arms.
                    if (this.m_nReaderErrorsInSeries == 0)
                    {
                        this.Logger.LogError(this, "MessageQueueIn_ReceiveCompleted", this.ToString(), "MSMQ Error on receiving message: " + this.Logger.FormatExceptionLogString(ex));
                    }

                    this.m_nReaderErrorsInSeries++;
                    if (this.m_nReaderErrorsInSeries > 6)
                    {
                        this.IsReceivingValid = false;
                    }
                    Thread.Sleep(500);
                }
                catch (Exception ex)
                {
                    // Handler exceptions rethrown by CheckAndHandleReceivedMessage land here and
                    // count toward the same series.
                    if (this.m_nReaderErrorsInSeries == 0)
                    {
                        this.Logger.LogError(this, "MessageQueueIn_ReceiveCompleted", this.ToString(), "Error on receiving message: " + this.Logger.FormatExceptionLogString(ex));
                    }

                    this.m_nReaderErrorsInSeries++;
                    if (this.m_nReaderErrorsInSeries > 6)
                    {
                        this.IsReceivingValid = false;
                    }
                    Thread.Sleep(500);
                }

                // Re-arm only while still initialized.
                if (IsInitialized == true)
                    mqueue.BeginReceive(MessageQueue.InfiniteTimeout, mqueue, this.MessageQueueIn_ReceiveCompleted);
            }
        }

        /// <summary>
        /// Offers the message to the processor as parsed XML first and as the raw message second.
        /// It then maps the outcome for the receive loop and puts the message back when the result
        /// means retry later.
        /// </summary>
        private MessageHandlerResults CheckAndHandleReceivedMessage(Message message)
        {
            MessageHandlerCheckResults checkResult = MessageHandlerCheckResults.CanHandleMessage;
            MessageHandlerResults? result = null;

            CXMLMessage xmlMessage = null;
            try
            {
                // Extension data from an earlier put-back is kept. A first-time message gets its
                // own Id as OriginalMessageID, so later copies can be matched.
                MSMQMessageExtensionData extension = MSMQMessageExtensionData.FromBytes(message.Extension);
                if (extension == null)
                {
                    extension = new MSMQMessageExtensionData();
                }
                if (String.IsNullOrEmpty(extension.OriginalMessageID) == true)
                {
                    extension.OriginalMessageID = message.Id;
                }

                xmlMessage = new CXMLMessage();
                // A body that is not valid XML skips straight to the raw path, with checkResult
                // still CanHandleMessage.
                if (xmlMessage.SetXml(message.Body.ToString()) == true)
                {
                    extension.ToXMLMessage(xmlMessage);

                    checkResult = this.MessagingProcessor.CheckReceivedMessage(this, xmlMessage);

                    if (checkResult == MessageHandlerCheckResults.CanHandleMessage)
                    {
                        result = this.MessagingProcessor.HandleReceivedMessage(this, xmlMessage);
                    }
                }

                // The raw path runs only when there is no XML handler result and no check has
                // refused the message.
                if (result == null)
                {
                    if (checkResult == MessageHandlerCheckResults.CanHandleMessage)
                        checkResult = this.MessagingProcessor.CheckReceivedMessage(this, message);
                    if (checkResult == MessageHandlerCheckResults.CanHandleMessage)
                        result = this.MessagingProcessor.HandleReceivedMessage(this, message);
                }

                if (result != null)
                {
                    switch (result.Value)
                    {
                        case MessageHandlerResults.MessageHandled:
                            return result.Value;
                        case MessageHandlerResults.MessageInvalid:
                            return result.Value;
                        // Any other handler result, including MessageHandled_LeaveInQueue, puts
                        // the message back before returning.
                        default:
                            this.PutMessageBackToInQueue(message, xmlMessage);
                            return result.Value;
                    }
                }
                else
                {
                    switch (checkResult)
                    {
                        // Reached only when the raw handler returned no result. The message is
                        // logged and dropped, not put back.
                        case MessageHandlerCheckResults.CanHandleMessage:
                            this.Logger.LogWarn(this, "CheckAndHandleReceivedMessage", this.ToString(), "No handler for receive message available. Discard message: " + (message.Body != null ? message.Body.ToString() : String.Empty));
                            return MessageHandlerResults.CannotHandleAnyMessageNow;
                        case MessageHandlerCheckResults.MessageInvalid:
                            return MessageHandlerResults.MessageInvalid;
                        // A discard counts as handled, so the receive loop resets its pass.
                        case MessageHandlerCheckResults.DiscardMessage:
                            return MessageHandlerResults.MessageHandled;
                        // Put back and reported as retry-later, so the loop can track the pass.
                        case MessageHandlerCheckResults.CannotHandleMessageNow:
                            this.PutMessageBackToInQueue(message, xmlMessage);
                            return MessageHandlerResults.CannotHandleMessageNow;
                        default:
                            this.PutMessageBackToInQueue(message, xmlMessage);
                            return MessageHandlerResults.CannotHandleAnyMessageNow;
                    }
                }
            }
            catch (Exception e)
            {
                // The message is put back only if ProcessingOptions contains the flag. Errors from
                // that are swallowed, and the original exception goes on to the receive callback.
                if ((this.ProcessingOptions & ProcessingOptions.PutReceivedMessageBackToQueueOnHandlerError) == ProcessingOptions.PutReceivedMessageBackToQueueOnHandlerError)
                {
                    try
                    {
                        this.PutMessageBackToInQueue(message, xmlMessage);
                    }
                    catch
                    {
                    }
                }

                throw e;
            }
        }


        #region Static methods

        /// <summary>
        /// A null equals only another null. Otherwise local aliases are normalized first. Example:
        /// localhost and . both become the current machine name and match, and so does an empty
        /// string.
        /// </summary>
        public static Boolean MachineNamesEqual(String strMachine1, String strMachine2)
        {
            if (strMachine1 == null || strMachine2 == null)
                return (strMachine1 == strMachine2);

            CorrectMachineIfLocal(ref strMachine1);
            CorrectMachineIfLocal(ref strMachine2);
            return strMachine1.Equals(strMachine2, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Empty, localhost, . or the machine name in any case is replaced by
        /// Environment.MachineName. Any other name is left as given.
        /// </summary>
        public static void CorrectMachineIfLocal(ref String strMachine)
        {
            if (String.IsNullOrEmpty(strMachine) == true ||
                strMachine.Equals("localhost", StringComparison.CurrentCultureIgnoreCase) == true ||
                strMachine.Equals(".") == true ||
                strMachine.Equals(Environment.MachineName, StringComparison.CurrentCultureIgnoreCase) == true)
            {
                strMachine = Environment.MachineName;
            }
        }

        #endregion


        /// <summary>
        /// Gives name@machine, with _ and the hash code appended under multi-connection. Every log
        /// call here uses it as context.
        /// </summary>
        public override string ToString()
        {
            if (this.EnableMultiConnectionAtOneMachine == true)
                return String.Format("{0}@{1}_{2}", this.MessageQueueName, this.MessageQueueMachineName, this.GetHashCode());
            else
                return String.Format("{0}@{1}", this.MessageQueueName, this.MessageQueueMachineName);
        }

        /// <summary>
        /// Creates an uninitialized copy of the settings through the runtime type's parameterless
        /// constructor, with a cloned processor. Queues, validity flags and buffered messages are
        /// not copied. For a local queue the copied machine name is the current machine, since the
        /// getter returns it.
        /// </summary>
        public virtual MSMQConnection Clone()
        {
            MSMQConnection newMSMQConnection = Activator.CreateInstance(this.GetType()) as MSMQConnection;

            newMSMQConnection.HandlerLocation = this.HandlerLocation;
            newMSMQConnection.EnableMultiConnectionAtOneMachine = this.EnableMultiConnectionAtOneMachine;
            newMSMQConnection.Logger = this.Logger;
            newMSMQConnection.MessageQueueMachineName = this.MessageQueueMachineName;
            newMSMQConnection.MessageQueueName = this.MessageQueueName;
            newMSMQConnection.MessageQueueScope = this.MessageQueueScope;
            newMSMQConnection.MessageQueueSuffixIn = this.MessageQueueSuffixIn;
            newMSMQConnection.MessageQueueSuffixOut = this.MessageQueueSuffixOut;
            newMSMQConnection.MessageQueueType = this.MessageQueueType;
            newMSMQConnection.ProcessingOptions = this.ProcessingOptions;
            newMSMQConnection.CreateQueueIfNotExists = this.CreateQueueIfNotExists;
            newMSMQConnection.MessageLabelDefault = this.MessageLabelDefault;
            newMSMQConnection.ValidityTimeOfMessagesLeavedInQueue = this.ValidityTimeOfMessagesLeavedInQueue;
            newMSMQConnection.ThrowSendingExceptions = this.ThrowSendingExceptions;

            newMSMQConnection.MessagingProcessor = this.MessagingProcessor.Clone();

            return newMSMQConnection;
        }

        /// <summary>
        /// Disposes only the processor, and only when it is disposable. The queues are closed by
        /// Exit.
        /// </summary>
        public void Dispose()
        {
            if (this.MessagingProcessor is IDisposable)
            {
                (this.MessagingProcessor as IDisposable).Dispose();
            }
        }
    }
}
