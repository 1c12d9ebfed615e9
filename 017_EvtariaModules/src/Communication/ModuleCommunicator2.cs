/*
 * Connects a module to message queues through three connections: a messaging connection, a config
 * connection and an outbound-only events connection that writes to the queue "mmevents". The
 * constructor builds them and routes received XML to MainModule through CheckXMLMessage and
 * HandleXMLMessage. Init assigns queue names and hosts and starts a self-re-arming timer that
 * reinitializes invalid connections. HandleModuleSettings swaps the messaging connection between a
 * single and a multi-machine form to follow the kernel instance list. SendMessage picks a
 * connection from the message header and retries once with truncated node values when the queue
 * reports insufficient resources.
 */
using Evtaria.MessageQueuing;
using Evtaria.MessageQueuing.MSMQ2;
using System;
using System.Linq;
using Evtaria.Xml;
using Evtaria.Xml.Commands;
using System.Xml;
using Evtaria.Database;
using System.Messaging;
using System.Threading;
using Microsoft.Win32;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Collections;
using System.ServiceModel;
using Evtaria.DataAccess.EA;

namespace Evtaria.Modules.Communication
{
    public class ModuleCommunicator2 : ModuleCommunicatorBase
    {
        /// <summary>
        /// Used in SendMessage only to choose the wording of a warning, never to reject a message;
        /// 1024 * 1024 * 2 is 2,097,152 characters, and the log doubles the character count when it
        /// reports bytes.
        /// </summary>
        public const int MAX_MESSAGE_STRING_LENGTH = 1024 * 1024 * 2; // 2 MB
        /// <summary>
        /// Every node value longer than this is cut to its first 1000 characters by
        /// TruncateMessage, so a 5000-character text keeps characters 0 to 999.
        /// </summary>
        public const int TRUNCATE_NODE_VALUES_TO_STRING_LENGTH = 1000; // 1000 characters

        /// <summary>
        /// Delegates with bStoreQueue false, so the messaging connection is a plain MSMQConnection.
        /// </summary>
        public ModuleCommunicator2(MainModule mainModule)
            : this(mainModule, false)
        {
        }

        /// <summary>
        /// bStoreQueue only selects MSMQConnectionStored over MSMQConnection for the messaging
        /// connection; no queue name or host is set here, because Init assigns them later.
        /// </summary>
        public ModuleCommunicator2(MainModule mainModule, bool bStoreQueue)
            : base(mainModule)
        {
            if (bStoreQueue)
            {
                // Both variants of the messaging connection share one setup: the checker and
                // handler point at this instance, and the new-iteration handler points at
                // MainModule.
                MSMQConnectionMM = new MSMQConnectionStored
                {
                    HandlerLocation = MessageQueueHandlerLocations.ServerSide,
                    MessageQueueScope = MessageQueueScopes.Private,
                    CreateQueueIfNotExists = true,
                    MessageQueueType = MessageQueueTypes.InOut,
                    Logger = mainModule.Logger,
                    ThrowSendingExceptions = true,
                    MessagingProcessor = new MessagingProcessor
                    {
                        XmlMessageChecker = new CanHandleXMLMessageDelegate(CheckXMLMessage),
                        XmlMessageHandler = new HandleXMLMessageDelegate(HandleXMLMessage),
                        MessageReceiverNewIterationHandler = new HandleMessageReceiverNewIterationDelegate(MainModule.OnMessageReceiverNewIteration)
                    }
                };
            }
            else
            {
                MSMQConnectionMM = new MSMQConnection
                {
                    HandlerLocation = MessageQueueHandlerLocations.ServerSide,
                    MessageQueueScope = MessageQueueScopes.Private,
                    CreateQueueIfNotExists = true,
                    MessageQueueType = MessageQueueTypes.InOut,
                    Logger = mainModule.Logger,
                    ThrowSendingExceptions = true,
                    MessagingProcessor = new MessagingProcessor
                    {
                        XmlMessageChecker = new CanHandleXMLMessageDelegate(CheckXMLMessage),
                        XmlMessageHandler = new HandleXMLMessageDelegate(HandleXMLMessage),
                        MessageReceiverNewIterationHandler = new HandleMessageReceiverNewIterationDelegate(MainModule.OnMessageReceiverNewIteration)
                    }
                };
            }
            // The config connection gets the same checker and handler but no
            // MessageReceiverNewIterationHandler, so only the messaging connection reports
            // receiver iterations to MainModule.
            MSMQConnectionCFG = new MSMQConnection
            {
                HandlerLocation = MessageQueueHandlerLocations.ServerSide,
                MessageQueueScope = MessageQueueScopes.Private,
                CreateQueueIfNotExists = true,
                MessageQueueType = MessageQueueTypes.InOut,
                Logger = mainModule.Logger,
                ThrowSendingExceptions = true,
                MessagingProcessor = new MessagingProcessor
                {
                    XmlMessageChecker = new CanHandleXMLMessageDelegate(CheckXMLMessage),
                    XmlMessageHandler = new HandleXMLMessageDelegate(HandleXMLMessage)
                }
            };
            // Out-only and built without a MessagingProcessor, so this connection only sends; the
            // empty out suffix and fixed name give the queue "mmevents", which Init passes again.
            MSMQConnectionEvents = new MSMQConnection
            {
                HandlerLocation = MessageQueueHandlerLocations.ServerSide,
                MessageQueueScope = MessageQueueScopes.Private,
                CreateQueueIfNotExists = true,
                MessageQueueType = MessageQueueTypes.Out,
                MessageQueueSuffixOut = "",
                MessageQueueName = "mmevents",
                Logger = mainModule.Logger,
                ThrowSendingExceptions = true
            };
        }

        /// <summary>
        /// HandleModuleSettings can replace this with a MultiMSMQConnection that wraps the current
        /// single connection, and later put that single connection back.
        /// </summary>
        private IMSMQConnection MSMQConnectionMM { get; set; }
        private IMSMQConnection MSMQConnectionCFG { get; set; }
        private IMSMQConnection MSMQConnectionEvents { get; set; }
        /// <summary>
        /// Guards only the timer field; connection work uses lock(this) instead.
        /// </summary>
        private Object m_synchReinitiateInvalidConnections = new Object();
        /// <summary>
        /// One-shot timer (period Infinite) that ReInitializeInvalidConnections re-arms after each
        /// pass; it is null when stopped.
        /// </summary>
        private Timer m_timerReinitiateInvalidConnections;
        /// <summary>
        /// Defaults to 30 seconds; TimeSpan.Zero means no timer is created.
        /// </summary>
        private TimeSpan m_tsInvalidConnectionReInitiationInterval = new TimeSpan(0, 0, 30);

        /// <summary>
        /// Resets the connection only when the host differs by MachineNamesEqual, the queue name
        /// differs by case-sensitive comparison, or it is not initialized. It then initializes it
        /// if a name is given. For example, an initialized connection already pointing at the same
        /// name and host is left untouched, while a changed host causes Exit, reassignment and a
        /// fresh Init.
        /// </summary>
        private void InitMSMQConnection(IMSMQConnection connection, string strQueueName, string strQueueHost)
        {
            if (connection is MSMQConnection)
            {
                MSMQConnection c = connection as MSMQConnection;
                if (!MSMQConnection.MachineNamesEqual(c.MessageQueueMachineName, strQueueHost) || c.MessageQueueName != strQueueName || !c.IsInitialized)
                {
                    c.Exit();
                    c.MessageQueueName = strQueueName;
                    c.MessageQueueMachineName = strQueueHost;
                }
            }
            else if (connection is MultiMSMQConnection)
            {
                MultiMSMQConnection c = connection as MultiMSMQConnection;
                // For a multi connection only the main connection's name and host are compared and
                // replaced; the other machine connections are not touched here.
                if (!MSMQConnection.MachineNamesEqual(c.MSMQConnectionMain.MessageQueueMachineName, strQueueHost) || c.MSMQConnectionMain.MessageQueueName != strQueueName || !c.IsInitialized)
                {
                    c.Exit();
                    c.MSMQConnectionMain.MessageQueueName = strQueueName;
                    c.MSMQConnectionMain.MessageQueueMachineName = strQueueHost;
                }
            }
            // With an empty queue name the connection is left uninitialized. The logger is
            // refreshed before Init so the connection logs through the current MainModule logger.
            if (!String.IsNullOrEmpty(strQueueName) && !connection.IsInitialized)
            {
                connection.Logger = MainModule.Logger;
                connection.Init();
            }
        }

        /// <summary>
        /// Connects config, then messaging, then events. A failure on config or messaging writes to
        /// the event log and the logger and returns false at once, which also skips the timer
        /// setup. Events failures are ignored. The result is true only when both config and
        /// messaging are initialized; the events connection is never required.
        /// </summary>
        public override bool Init()
        {
            try
            {
                MainModule.Logger.LogInfo(this, "Init", "", "Connect to config queue: " + MSMQConfigName);
                InitMSMQConnection(MSMQConnectionCFG, MSMQConfigName, MSMQConfigHost);
            }
            catch (Exception e)
            {
                MainModule.WriteEventLogEntry(String.Format(StringTable.ERROR_MSMQ_INIT, e.Message), System.Diagnostics.EventLogEntryType.Error);
                MainModule.Logger.LogError(this, "Init", "", String.Format(StringTable.ERROR_MSMQ_INIT, e.Message));
                return false;
            }
            try
            {
                MainModule.Logger.LogInfo(this, "Init", "", "Connect to messaging queue: " + MSMQName);
                InitMSMQConnection(MSMQConnectionMM, MSMQName, MSMQHost);
            }
            catch (Exception e)
            {
                MainModule.WriteEventLogEntry(String.Format(StringTable.ERROR_MSMQ_INIT, e.Message), System.Diagnostics.EventLogEntryType.Error);
                // Unlike the config branch, the logger receives the full formatted exception here,
                // while the event log gets only the message.
                MainModule.Logger.LogError(this, "Init", "", String.Format(StringTable.ERROR_MSMQ_INIT, MainModule.Logger.FormatExceptionLogString(e)));
                return false;
            }
            try
            {
                MainModule.Logger.LogInfo(this, "Init", "", "Connect to events queue: mmevents");
                // The events queue lives on the messaging host, not the config host.
                InitMSMQConnection(MSMQConnectionEvents, "mmevents", MSMQHost);
            }
            catch { }

            // The timer is created only once, so a repeated Init keeps the running schedule, and a
            // zero interval creates none.
            lock (m_synchReinitiateInvalidConnections)
            {
                if (m_timerReinitiateInvalidConnections == null && m_tsInvalidConnectionReInitiationInterval != TimeSpan.Zero)
                {
                    // Due time is the interval in milliseconds and the period is Infinite, so it
                    // fires once; for 30 seconds, that is 30000 ms.
                    m_timerReinitiateInvalidConnections = new Timer(ReInitializeInvalidConnections, this, (int)m_tsInvalidConnectionReInitiationInterval.TotalMilliseconds, Timeout.Infinite);
                }
            }

            if (MSMQConnectionCFG.IsInitialized)
            {
                return MSMQConnectionMM.IsInitialized;
            }
            return false;
        }

        /// <summary>
        /// Runs all three reinitializations under lock(this), so it cannot interleave with
        /// HandleModuleSettings swapping the messaging connection or with Exit closing the
        /// connections. Re-arming only after the work means passes never overlap and the interval
        /// counts from the end of the previous pass.
        /// </summary>
        private void ReInitializeInvalidConnections(object target)
        {
            lock (this)
            {
                MSMQConnectionMM.ReInitializeInvalidConnections();
                MSMQConnectionCFG.ReInitializeInvalidConnections();
                MSMQConnectionEvents.ReInitializeInvalidConnections();
            }
            lock (m_synchReinitiateInvalidConnections)
            {
                // A null field means Exit or a zero interval stopped the timer meanwhile, so no
                // new pass is scheduled. Reading the property picks up an interval changed since
                // the last pass.
                if (m_timerReinitiateInvalidConnections != null)
                {
                    // Invoke the timer method every x milliseconds. Act as a singleshot due to third argument is -1
                    m_timerReinitiateInvalidConnections.Change(
                        (int)InvalidConnectionReInitiationInterval.TotalMilliseconds,
                        Timeout.Infinite);
                }
            }
        }

        /// <summary>
        /// Stops the timer first so it is not re-armed, then closes all three connections under the
        /// same lock the timer callback and settings handler use.
        /// </summary>
        public override void Exit()
        {
            lock (m_synchReinitiateInvalidConnections)
            {
                if (m_timerReinitiateInvalidConnections != null)
                {
                    m_timerReinitiateInvalidConnections.Dispose();
                    m_timerReinitiateInvalidConnections = null;
                }
            }
            lock (this)
            {
                MSMQConnectionMM.Exit();
                MSMQConnectionCFG.Exit();
                MSMQConnectionEvents.Exit();
            }
        }

        /// <summary>
        /// Setting Zero disposes the timer. Any other value reschedules the existing timer, or
        /// creates one if none exists, even before Init has run. For example, setting 10 seconds
        /// schedules the next pass 10000 ms from now.
        /// </summary>
        public TimeSpan InvalidConnectionReInitiationInterval
        {
            get
            {
                return m_tsInvalidConnectionReInitiationInterval;
            }
            set
            {
                m_tsInvalidConnectionReInitiationInterval = value;
                if (m_tsInvalidConnectionReInitiationInterval == TimeSpan.Zero)
                {
                    lock (m_synchReinitiateInvalidConnections)
                    {
                        if (m_timerReinitiateInvalidConnections != null)
                        {
                            m_timerReinitiateInvalidConnections.Dispose();
                            m_timerReinitiateInvalidConnections = null;
                        }
                    }
                }
                else
                {
                    lock (m_synchReinitiateInvalidConnections)
                    {
                        if (m_timerReinitiateInvalidConnections != null)
                        {
                            m_timerReinitiateInvalidConnections.Change(
                                (int)value.TotalMilliseconds,
                                Timeout.Infinite);
                        }
                        else
                        {
                            m_timerReinitiateInvalidConnections = new Timer(ReInitializeInvalidConnections, this, (int)value.TotalMilliseconds, Timeout.Infinite);
                        }                        
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for uninitialized settings or a missing local kernel instance, and true
        /// otherwise. Fewer than two instances leaves a single messaging connection, collapsing a
        /// multi connection if needed. Two or more wrap the single connection in a
        /// MultiMSMQConnection and sync its machine set with the list.
        /// </summary>
        internal override bool HandleModuleSettings(ModuleSettings moduleSettings)
        {
            if (!moduleSettings.Initialized)
                return false;
            lock (this)
            {
                if (MSMQConnectionMM != null)
                {
                    MSMQConnectionMM.Logger = MainModule.Logger;
                }
                string[] kernel_instances = moduleSettings.KernelInstances;
                // The empty-list check comes before the local-instance check, so an empty list
                // returns true even when no local instance is set.
                if (kernel_instances == null || kernel_instances.Length == 0)
                {
                    return true;
                }
                string kernel_instance_local = moduleSettings.KernelInstanceLocal;
                Evtaria.Xml.Commands.ModuleSettings.KernelOptions kernel_instance_options_local = moduleSettings.KernelInstanceOptionsLocal;
                if (kernel_instance_local == null)
                {
                    return false;
                }
                // In UnmanagedMode the list shrinks to the local instance alone, which then takes
                // the single-connection branch below.
                if ((kernel_instance_options_local & Evtaria.Xml.Commands.ModuleSettings.KernelOptions.UnmanagedMode) == Evtaria.Xml.Commands.ModuleSettings.KernelOptions.UnmanagedMode)
                {
                    kernel_instances = new string[1] { kernel_instance_local };
                }
                // For example, a list of one machine with a current multi connection removes every
                // extra connection and keeps the main one. The main connection then gets a
                // MessagingProcessor built from the old processor, and the old processor is
                // disposed if disposable. An existing single connection is returned unchanged.
                if (kernel_instances.Length < 2)
                {
                    if (MSMQConnectionMM is MultiMSMQConnection)
                    {
                        MultiMSMQConnection connMM = MSMQConnectionMM as MultiMSMQConnection;
                        connMM.Exit(false);
                        connMM.RemoveAllMSMQConnections();
                        Logger.LogInfo(this, "HandleModuleSettings", ToString(), "Only one machine ({0}) for messaging specified. Switch from multi connection to single connection.", connMM.MSMQConnectionMain.MessageQueueMachineName);
                        MSMQConnectionMM = connMM.MSMQConnectionMain;
                        IMessagingProcessor oldMessagingProcessor = MSMQConnectionMM.MessagingProcessor;
                        MSMQConnectionMM.MessagingProcessor = new MessagingProcessor(oldMessagingProcessor);
                        if (oldMessagingProcessor is IDisposable)
                        {
                            (oldMessagingProcessor as IDisposable).Dispose();
                        }
                    }
                    return true;
                }
                MultiMSMQConnection multiMSMQConnectionMM = MSMQConnectionMM as MultiMSMQConnection;
                // Only a plain MSMQConnection can be wrapped, so a stored-queue connection or any
                // other type throws ApplicationException. The wrapper gets a
                // ModuleMessagingProcessorMultiConnection built from the old processor, which is
                // then disposed if disposable.
                if (multiMSMQConnectionMM == null)
                {
                    Logger.LogDebug(this, "HandleModuleSettings", ToString(), "More than one machines for messaging specified. Switch from single connection to multi connection.");
                    if (!(MSMQConnectionMM is MSMQConnection))
                    {
                        throw new ApplicationException("Type of MSMQConnectionMM is not supported!");
                    }
                    multiMSMQConnectionMM = new MultiMSMQConnection(MSMQConnectionMM as MSMQConnection);
                    IMessagingProcessor oldMessagingProcessor = MSMQConnectionMM.MessagingProcessor;
                    multiMSMQConnectionMM.MessagingProcessor = new ModuleMessagingProcessorMultiConnection(oldMessagingProcessor);
                    if (oldMessagingProcessor is IDisposable)
                    {
                        (oldMessagingProcessor as IDisposable).Dispose();
                    }
                    MSMQConnectionMM = multiMSMQConnectionMM;
                }
                // The first result is added as new machine connections and the second is removed.
                // Both compare machine names ignoring case under the current culture, so "A" and
                // "a" count as the same machine.
                string[] strNewMsmqConnections = Evtaria.Common.Collections.CollectionHelper.Complement(kernel_instances, multiMSMQConnectionMM.GetAllMSMQConnectionMachineNames(),
                    delegate(string strItem1, string strItem2) { return strItem1.Equals(strItem2, StringComparison.CurrentCultureIgnoreCase); });
                string[] strOldMsmqConnections = Evtaria.Common.Collections.CollectionHelper.Complement(multiMSMQConnectionMM.GetAllMSMQConnectionMachineNames(), kernel_instances,
                    delegate(string strItem1, string strItem2) { return strItem1.Equals(strItem2, StringComparison.CurrentCultureIgnoreCase); });

                // Stale machines are removed before new ones are added.
                foreach (string strOldMsmqConnection in strOldMsmqConnections)
                {
                    multiMSMQConnectionMM.RemoveMSMQConnection(strOldMsmqConnection);
                }
                foreach (string strNewMsmqConnection in strNewMsmqConnections)
                {
                    multiMSMQConnectionMM.AddMSMQConnection(strNewMsmqConnection);
                }
                // Logs only when the machine set actually changed.
                if (strOldMsmqConnections.Length + strNewMsmqConnections.Length > 0)
                {
                    MainModule.Logger.LogInfo(this, "HandleModuleSettings", ToString(), "New instances information received and queue connections updated. New connected Queues: " + String.Join(", ", multiMSMQConnectionMM.GetAllMSMQConnectionMachineNames()));
                }
            }
            return true;
        }

        /// <summary>
        /// Routes "info" messages to the events connection when it is initialized. Otherwise, if
        /// config is initialized, a service_from host containing the config name goes to config and
        /// one containing the messaging name goes to messaging. Failing both, "config" messages go
        /// to config and the rest to messaging. Without config everything goes to messaging. For
        /// example, a "config" message whose host contains neither name goes to config.
        /// </summary>
        public override bool SendMessage(CXMLMessage xmlMessage)
        {
            try
            {
                IMSMQConnection msmqConnection = null;
                try
                {
                    string strMessageType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");
                    string strServiceFrom = xmlMessage.GetNodeValue("mm_message/mm_header/@service_from");
                    if (MSMQConnectionEvents.IsInitialized && strMessageType == "info")
                    {
                        msmqConnection = MSMQConnectionEvents;
                    }
                    else if (MSMQConnectionCFG.IsInitialized)
                    {
                        if (strServiceFrom != null)
                        {
                            // IndexOf is a case-sensitive substring test, and the config name is
                            // checked first, so a host containing both names goes to config.
                            string strServiceFromHost = xmlMessage.GetServiceHostName("mm_message/mm_header/@service_from");
                            if (!String.IsNullOrEmpty(MSMQConfigName) && strServiceFromHost.IndexOf(MSMQConfigName) >= 0)
                            {
                                msmqConnection = MSMQConnectionCFG;
                            }
                            else if (!String.IsNullOrEmpty(MSMQName) && strServiceFromHost.IndexOf(MSMQName) >= 0)
                            {
                                msmqConnection = MSMQConnectionMM;
                            }
                        }
                        if (msmqConnection == null)
                        {
                            if (strMessageType == "config")
                            {
                                //fallback to old messaging 
                                msmqConnection = MSMQConnectionCFG;
                            }
                            else
                            {
                                msmqConnection = MSMQConnectionMM;
                            }
                        }
                    }
                    else
                    {
                        msmqConnection = MSMQConnectionMM;
                    }
                    // With ThrowMSMQSendingExceptions false, an uninitialized target returns false
                    // without sending. Otherwise the send is attempted anyway, so whatever the
                    // connection raises reaches the handlers below.
                    if (msmqConnection == null || !msmqConnection.IsInitialized)
                    {
                        if (!MainModule.ThrowMSMQSendingExceptions)
                            return false;
                    }
                    return msmqConnection.SendMessage(xmlMessage);
                }
                catch (System.Messaging.MessageQueueException mqe)
                {
                    // Only InsufficientResources triggers the truncate-and-retry path; every other
                    // queue error is rethrown unchanged.
                    if (mqe.MessageQueueErrorCode == MessageQueueErrorCode.InsufficientResources)
                    {
                        Logger.LogWarn(this, "SendMessage", ToString(), "Error sending message to queue: " + Logger.FormatExceptionLogString(mqe));
                        // Character count of the XML; crossing MAX_MESSAGE_STRING_LENGTH only
                        // changes which warning is written.
                        int nMessageLength = xmlMessage.GetXml().Length;
                        if (nMessageLength > MAX_MESSAGE_STRING_LENGTH)
                        {
                            Logger.LogWarn(this, "SendMessage", ToString(), String.Format("Message with timestamp {0} has a size of {1} bytes and is possibly too big for MSMQ. Trying to truncate some XML node values...", xmlMessage.GetNodeValue("mm_message/mm_header/@timestamp"), nMessageLength * 2));
                        }
                        else
                        {
                            Logger.LogWarn(this, "SendMessage", ToString(), String.Format("Message with timestamp {0} has a size of {1} bytes and should normally not too big for MSMQ. Anywhere, trying to truncate some XML node values...", xmlMessage.GetNodeValue("mm_message/mm_header/@timestamp"), nMessageLength * 2));
                        }
                        // Truncation edits xmlMessage in place, so the caller's message keeps the
                        // shortened values. The retry goes once to the same connection, after an
                        // info message with code 2002 is sent through MainModule. If nothing was
                        // truncated, the original exception is rethrown.
                        if (TruncateMessage(xmlMessage))
                        {
                            string strMessage = String.Format("Message with timestamp {0} has been truncated.", xmlMessage.GetNodeValue("mm_message/mm_header/@timestamp"));
                            Logger.LogWarn(this, "SendMessage", ToString(), strMessage + " Trying sending message again...");
                            MainModule.SendInfoMessage("warning", strMessage, 2002);
                            if (msmqConnection.SendMessage(xmlMessage))
                            {
                                Logger.LogWarn(this, "SendMessage", ToString(), "Truncated message successfully sent to queue.");
                                return true;
                            }
                            else
                            {
                                Logger.LogError(this, "SendMessage", ToString(), "Error sending truncated message to queue.");
                                return false;
                            }
                        }
                        else
                        {
                            Logger.LogWarn(this, "SendMessage", ToString(), "Message is ok. No big XML node values found.");
                        }
                    }
                    // Rethrowing keeps the original stack. Since this is not a
                    // CommunicationException, the general handler below then wraps or logs it.
                    throw;
                }
            }
            catch (CommunicationException)
            {
                // Already the type callers expect, so it passes through without being wrapped a
                // second time.
                throw;
            }
            catch (Exception e)
            {
                // With ThrowMSMQSendingExceptions set, any other failure becomes a
                // CommunicationException with the original as inner exception; otherwise it is
                // logged and false is returned.
                if (MainModule.ThrowMSMQSendingExceptions)
                {
                    throw new CommunicationException(e.Message, e);
                }
                Logger.LogError(this, "SendMessage", ToString(), "Error sending message to queue: " + Logger.FormatExceptionLogString(e));
                return false;
            }
        }

        private bool TruncateMessage(CXMLMessage xmlMessage)
        {
            // Starts at the document root so every attribute and text value in the message is
            // checked.
            return TruncateNodeValuesRecursive(xmlMessage.XmlDocument, TRUNCATE_NODE_VALUES_TO_STRING_LENGTH);
        }

        /// <summary>
        /// Depth-first: checks the node's own Value, then its attributes, then its children, and
        /// returns true if any value anywhere was cut. Elements have a null Value in System.Xml, so
        /// only text, attribute and similar value-bearing nodes shrink. The non-short-circuit |=
        /// visits every node even after a change is found.
        /// </summary>
        private bool TruncateNodeValuesRecursive(XmlNode node, int nMaxLenghtNodeValue)
        {
            bool bHasChanged = false;
            if (node.Value != null && node.Value.Length > nMaxLenghtNodeValue)
            {
                node.Value = node.Value.Substring(0, nMaxLenghtNodeValue);
                string strNodeName = node.Name;
                // Picks a readable name for the log. A text node reports its parent element, and
                // text under a "value" element reports the grandparent's name attribute, or its
                // element name. For example, 2500 characters under <value> inside an element with
                // name="x" are logged as 'x'. CDATA sections are not XmlText, so they log their
                // own node name.
                if (node is XmlText && node.ParentNode != null)
                {
                    strNodeName = node.ParentNode.Name;
                    if (strNodeName == "value" && node.ParentNode.ParentNode != null)
                    {
                        strNodeName = node.ParentNode.ParentNode.Name;
                        XmlAttribute xmlNameAttribute = node.ParentNode.ParentNode.Attributes["name"];
                        if (xmlNameAttribute != null)
                        {
                            strNodeName = xmlNameAttribute.Value;
                        }
                    }
                }
                // Logs the whole truncated value, up to 1000 characters.
                MainModule.Logger.LogWarn(this, "TruncateMessage", ToString(), String.Format("Value of Xml Node '{0}' has been truncated to {1} characters. New value: {2}", strNodeName, nMaxLenghtNodeValue, node.Value));
                bHasChanged = true;
            }
            if (node.Attributes != null)
            {
                foreach (XmlNode attribute in node.Attributes)
                {
                    bHasChanged |= TruncateNodeValuesRecursive(attribute, nMaxLenghtNodeValue);
                }
            }
            if (node.ChildNodes != null)
            {
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    bHasChanged |= TruncateNodeValuesRecursive(childNode, nMaxLenghtNodeValue);
                }
            }
            return bHasChanged;
        }

        /// <summary>
        /// Config messages, and messages whose service_to contains the messaging name, prefer the
        /// config connection and fall back to messaging when config is not initialized. All others
        /// prefer messaging and fall back to config. The events connection is never used here.
        /// </summary>
        public override bool PutMessageBackToInQueue(CXMLMessage xmlMessage)
        {
            string strMessageType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");
            string strMessageToService = xmlMessage.GetNodeValue("mm_message/mm_header/@service_to");
            if ((strMessageType == "config") || (!String.IsNullOrEmpty(MSMQName) && strMessageToService.IndexOf(MSMQName) >= 0))
            {
                if (MSMQConnectionCFG.IsInitialized && MSMQConnectionCFG.IsInitialized)
                {
                    return MSMQConnectionCFG.PutMessageBackToInQueue(xmlMessage);
                }
                return MSMQConnectionMM.PutMessageBackToInQueue(xmlMessage);
            }
            else
            {
                if (MSMQConnectionMM.IsInitialized && MSMQConnectionMM.IsInitialized)
                {
                    return MSMQConnectionMM.PutMessageBackToInQueue(xmlMessage);
                }
                return MSMQConnectionCFG.PutMessageBackToInQueue(xmlMessage);
            }
        }

        private MessageHandlerCheckResults CheckXMLMessage(CXMLMessage xmlMessage)
        {
            // Both messaging processors use this checker, so every received message is screened by
            // MainModule.CheckReceivedMessage.
            return MainModule.CheckReceivedMessage(xmlMessage);
        }

        /// <summary>
        /// Exceptions from MainModule are reported through HandleException with an info message and
        /// the message is marked invalid, instead of propagating into the queue receiver.
        /// </summary>
        private MessageHandlerResults HandleXMLMessage(CXMLMessage message)
        {
            try
            {
                MainModule.HandleXMLMessage(message);
                return MessageHandlerResults.MessageHandled;
            }
            catch (Exception e)
            {
                MainModule.HandleException(e, ExceptionLevel.Error, ExceptionFlags.SendInfoMessage, null);
                return MessageHandlerResults.MessageInvalid;
            }
        }

        public override string ToString()
        {
            // Used as the context argument in this class's log calls, so log lines carry the
            // messaging queue name.
            return MSMQName;
        }
    }

}
