/*
 * Connects a module to three MSMQ connections: a main in/out queue, a config in/out queue, and an
 * outgoing-only events queue named "mmevents". The constructor chooses a plain or store-backed
 * main connection and routes incoming XML messages to the main module. Init must run before
 * sending: it reconnects any connection whose host or queue name has changed. SendMessage picks a
 * queue from the header's type and service_from attributes, PutMessageBackToInQueue returns a
 * message to one of the in-queues, and Exit closes all three. With a store queue,
 * CheckAndHandleXmlMessage asks the main module, message by message, whether it can handle each
 * stored message now.
 */
using System;
using System.Diagnostics;
using System.Messaging;

using Evtaria.Common.Conversion;
using Evtaria.MessageQueuing.MSMQ;
using Evtaria.Xml;

namespace Evtaria.Modules.Communication
{
	/// <summary>
	/// Each queue connection is held in a private property and configured once in the constructor.
	/// Init later supplies hosts and queue names from the base-class settings.
	/// </summary>
	[Obsolete("This class is obsolete, please use ModuleCommunicator2")]
	public class ModuleCommunicator : ModuleCommunicatorBase
	{

		private int m_nIndexFirstMsgPutBackIntoInQueue = 0;

		#region Properties

		/// <summary>
		/// Typed as the base connection class because it holds either a CMSMQConnection or a
		/// CStoreMSMQConnection, depending on the constructor flag.
		/// </summary>
		private CBaseMSMQConnection MSMQConnectionMM
		{
			get;
			set;
		}

		private CMSMQConnection MSMQConnectionCFG
		{
			get;
			set;
		}

		private CMSMQConnection MSMQConnectionEvents
		{
			get;
			set;
		}

		#endregion


		#region constructors

        /// <summary>
        /// Defaults to the plain, non-store main connection.
        /// </summary>
        internal ModuleCommunicator(MainModule mainModule)
            : this(mainModule, false)
        { }


		/// <summary>
		/// With bStoreQueue true, the main connection gets CheckAndHandleXmlMessage as its
		/// per-message callback. Both branches still set XmlMessageHandler below.
		/// </summary>
		internal ModuleCommunicator(MainModule mainModule, bool bStoreQueue)
			: base(mainModule)
		{
			if (bStoreQueue == false)
				this.MSMQConnectionMM = new CMSMQConnection();

			else
				this.MSMQConnectionMM = new CStoreMSMQConnection(CheckAndHandleXmlMessage);

			this.MSMQConnectionMM.MessageQueueHandlerLocation = CBaseMSMQConnection.EMessageQueueHandlerLocation.ServerSide;
			this.MSMQConnectionMM.MessageQueueScope = CBaseMSMQConnection.EMessageQueueScope.Private;
			this.MSMQConnectionMM.MessageQueueType = CBaseMSMQConnection.EMessageQueueType.InOut;
			this.MSMQConnectionMM.XmlMessageHandler = this.MainModule.HandleXMLMessage;

			this.MSMQConnectionCFG = new CMSMQConnection();
			this.MSMQConnectionCFG.MessageQueueHandlerLocation = CBaseMSMQConnection.EMessageQueueHandlerLocation.ServerSide;
			this.MSMQConnectionCFG.MessageQueueScope = CBaseMSMQConnection.EMessageQueueScope.Private;
			this.MSMQConnectionCFG.MessageQueueType = CBaseMSMQConnection.EMessageQueueType.InOut;
			this.MSMQConnectionCFG.XmlMessageHandler = this.MainModule.HandleXMLMessage;

			// The events queue is outgoing only and has a fixed name and empty out-suffix, so Init
			// only has to supply its machine.
			this.MSMQConnectionEvents = new CMSMQConnection();
			this.MSMQConnectionEvents.MessageQueueHandlerLocation = CBaseMSMQConnection.EMessageQueueHandlerLocation.ServerSide;
			this.MSMQConnectionEvents.MessageQueueScope = CBaseMSMQConnection.EMessageQueueScope.Private;
			this.MSMQConnectionEvents.MessageQueueType = CBaseMSMQConnection.EMessageQueueType.Out;
			this.MSMQConnectionEvents.MessageQueueSuffixOut = "";
			this.MSMQConnectionEvents.MessageQueueName = "mmevents";
		}
		#endregion


		#region Public Methods

		/// <summary>
		/// Init first retargets stale connections, then connects the config, main and events queues
		/// in that order. It returns false on the first config or main failure, leaving the later
		/// queues unconnected.
		/// </summary>
		public override bool Init()
		{
			// A connection is closed before its host or name is changed, so an open connection is
			// not left on the old queue. An uninitialized connection is also reset here.
			if (this.MSMQConnectionMM.MachineName != this.MSMQHost ||
				this.MSMQConnectionMM.MessageQueueName != this.MSMQName || !this.MSMQConnectionMM.IsInitialized)
			{
				this.MSMQConnectionMM.Exit();
				this.MSMQConnectionMM.MessageQueueName = this.MSMQName;
				this.MSMQConnectionMM.MachineName = this.MSMQHost;
			}
			if (this.MSMQConnectionCFG.MachineName != this.MSMQConfigHost ||
				this.MSMQConnectionCFG.MessageQueueName != this.MSMQConfigName || !this.MSMQConnectionCFG.IsInitialized)
			{
				this.MSMQConnectionCFG.Exit();
				this.MSMQConnectionCFG.MachineName = this.MSMQConfigHost;
				this.MSMQConnectionCFG.MessageQueueName = this.MSMQConfigName;
			}
			// Only the host is compared, because the events queue name never changes after
			// construction.
			if (this.MSMQConnectionEvents.MachineName != this.MSMQHost || !this.MSMQConnectionEvents.IsInitialized)
			{
				this.MSMQConnectionEvents.Exit();
				this.MSMQConnectionEvents.MachineName = this.MSMQHost;
			}

			try
			{
				//////////////////////////////////////////////////////////////////////////////////////////////////
				// Config-Queue Verbindung herstellen
				if (!string.IsNullOrEmpty(this.MSMQConfigName) && !this.MSMQConnectionCFG.IsInitialized)
				{
					// A config failure is written to the event log and the logger as an error.
					// Init stops before the main and events queues are attempted.
					if (this.MSMQConnectionCFG.Init() == false)
					{
						this.MainModule.WriteEventLogEntry(string.Format(StringTable.ERROR_MSMQ_INIT, this.MSMQConnectionCFG.MessageQueueName), EventLogEntryType.Error);
						this.MainModule.Logger.LogError(this, "Init", "", string.Format(StringTable.ERROR_MSMQ_INIT, this.MSMQConnectionCFG.MessageQueueName));
						return false;
					}
					else
					{
						this.MainModule.Logger.LogDebug(this, "Init", "", "Connect to config queue: " + this.MSMQConnectionCFG.MessageQueueName);
					}
				}
			}
			catch (Exception ex)
			{
				this.MainModule.WriteEventLogEntry(string.Format(StringTable.ERROR_MSMQ_INIT, ex.Message), EventLogEntryType.Error);
				this.MainModule.Logger.LogError(this, "Init", "", string.Format(StringTable.ERROR_MSMQ_INIT, ex.Message));
				return false;
			}

			//////////////////////////////////////////////////////////////////////////////////////////////////
			// Message-Queue Verbindung herstellen
			try 
			{
				// Mirrors the config step, but the logger records the failure as a warning rather
				// than an error.
				if (!string.IsNullOrEmpty(this.MSMQName) && !this.MSMQConnectionMM.IsInitialized)
				{
					if (this.MSMQConnectionMM.Init() == false)
					{
						this.MainModule.WriteEventLogEntry(string.Format(StringTable.ERROR_MSMQ_INIT, this.MSMQConnectionMM.MessageQueueName), EventLogEntryType.Error);
						this.MainModule.Logger.LogWarn(this, "Init", "", string.Format(StringTable.ERROR_MSMQ_INIT, this.MSMQConnectionMM.MessageQueueName));
						return false;
					}
					else
					{
						this.MainModule.Logger.LogDebug(this, "Init", "", "Connect to queue: " + this.MSMQConnectionMM.MessageQueueName);
					}
				}
			}
			catch (Exception ex)
			{
				this.MainModule.WriteEventLogEntry(string.Format(StringTable.ERROR_MSMQ_INIT, ex.Message), EventLogEntryType.Error);
				this.MainModule.Logger.LogWarn(this, "Init", "", string.Format(StringTable.ERROR_MSMQ_INIT, ex.Message));

				return false;
			}

			//////////////////////////////////////////////////////////////////////////////////////////////////
			// Events-Queue Verbindung herstellen
			try 
			{
				// Events queue failures, including exceptions, are ignored and Init still returns
				// true. SendMessage then skips the events branch, because IsInitialized stays
				// false.
				if (!this.MSMQConnectionEvents.IsInitialized && this.MSMQConnectionEvents.Init())
				{
					this.MainModule.Logger.LogDebug(this, "Init", "", "Connect to queue: " + this.MSMQConnectionEvents.MessageQueueName);
				}
			}
			catch (Exception)
			{ }

			return true;
		}

		public override void Exit()
		{
			this.MSMQConnectionMM.Exit();
			this.MSMQConnectionCFG.Exit();
			this.MSMQConnectionEvents.Exit();
		}

		public override bool SendMessage(CXMLMessage xmlMessage)
		{
			try
			{
				//////////////////////////////////////////////////////////////////////////////////////////////////
				// Die queue, in die die Nachricht gespeichert wird, hängt von der Art der Nachricht ab.

				// priority
				var enumPriority = MessagePriority.Normal;
				// Only Low and High change the MSMQ priority, to Lowest and Highest. A missing
				// attribute or any other parsed value sends at Normal.
				var strPriority = xmlMessage.GetNodeValue("mm_message/mm_header/@priority");
				if (!string.IsNullOrEmpty(strPriority))
				{
					switch (EnumHelper.ParseToEnum(strPriority, Xml.XMLMessagePriorities.MessagePriority.Normal))
					{
						case Xml.XMLMessagePriorities.MessagePriority.Low:
							enumPriority = MessagePriority.Lowest;
							break;
						case Xml.XMLMessagePriorities.MessagePriority.High:
							enumPriority = MessagePriority.Highest;
							break;
						default:
							enumPriority = MessagePriority.Normal;
							break;
					}
				}

				CBaseMSMQConnection mq = null;
				var strMessageType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");
				var strServiceFrom = xmlMessage.GetNodeValue("mm_message/mm_header/@service_from");

				//////////////////////////////////////////////////////////////////////////////////////
				// if message is an event we are going to send it to the events queue
				if (this.MSMQConnectionEvents.IsInitialized && strMessageType == "info")
				{
					// "info" messages go to the events queue only when it is connected. Otherwise
					// they fall through to the config/main routing below.
					mq = MSMQConnectionEvents;

				}
				//////////////////////////////////////////////////////////////////////////////////////
				// check if config queue is initialized
				else if (this.MSMQConnectionCFG.IsInitialized)
				{
					// look for queue we received the job from
					if (strServiceFrom != null)
					{
						// Replies go back to the queue the job came from. The config queue name is
						// checked first, so it wins when both names occur in the host name. The
						// Length guard matters because IndexOf of an empty string returns 0 for
						// any host name.
						var strServiceFromHostName = xmlMessage.GetServiceHostName("mm_message/mm_header/@service_from");
						if (strServiceFromHostName.IndexOf(this.MSMQConnectionCFG.MessageQueueName) >= 0)
							mq = this.MSMQConnectionCFG;
						else if (strServiceFromHostName.IndexOf(this.MSMQConnectionMM.MessageQueueName) >= 0 && this.MSMQConnectionMM.MessageQueueName.Length > 0)
							mq = this.MSMQConnectionMM;
					}
					// With no service_from match, "config" messages go to the config queue and
					// every other type goes to the main queue.
					if (mq == null)
					{
                        if (strMessageType == "config")
						{
							mq = this.MSMQConnectionCFG;
						}
						else
						{
							mq = this.MSMQConnectionMM;
						}
					}
				}
				//////////////////////////////////////////////////////////////////////////////////////
				// if no config queue is initialized we are going to send all to the mm queue
				else
				{
					mq = this.MSMQConnectionMM;
				}

				// Returns false below when the chosen queue is not connected, e.g. the main queue
				// after Init skipped an empty MSMQName.
				if (mq != null && mq.IsInitialized)
				{
					return mq.SendXmlMessage(xmlMessage, enumPriority);
				}
			}
			catch (CommunicationException) // already a communication exception - simply throw it
			{
				// Rethrowing unchanged keeps an existing CommunicationException from being wrapped
				// a second time. Any other exception is wrapped with its message and inner
				// exception.
				throw;
			}
			catch (Exception ex)
			{
				throw new CommunicationException(ex.Message, ex);
			}

			return false;
		}


		/// <summary>
		/// A "config" message, or one whose service_to contains the config queue name at an index
		/// above zero, prefers the config queue. Every other message prefers the main queue. Either
		/// way, the other queue is used when the preferred one is not both initialized and valid.
		/// </summary>
		public override bool PutMessageBackToInQueue(CXMLMessage xmlMessage)
		{
			var strMessageType = xmlMessage.GetNodeValue("mm_message/mm_header/@type");
			var strServiceTo = xmlMessage.GetNodeValue("mm_message/mm_header/@service_to");
			//////////////////////////////////////////////////////////////////////////////////////////////////
			// if message is a 'config'-message put config-queue into config mode
			if (strMessageType == "config" || strServiceTo.IndexOf(this.MSMQConnectionCFG.MessageQueueName) > 0)
			{
				if (this.MSMQConnectionCFG.IsInitialized && this.MSMQConnectionCFG.IsValid)
					return this.MSMQConnectionCFG.PutXmlMessageBackToInQueue(xmlMessage);

				return this.MSMQConnectionMM.PutXmlMessageBackToInQueue(xmlMessage);
			}
			else
			{
				if (this.MSMQConnectionMM.IsInitialized && this.MSMQConnectionMM.IsValid)
					return this.MSMQConnectionMM.PutXmlMessageBackToInQueue(xmlMessage);

				return this.MSMQConnectionCFG.PutXmlMessageBackToInQueue(xmlMessage);
			}
		}

		#endregion

		/// <summary>
		/// Called by the store connection for each stored message with its position. Position 0
		/// marks the start of a pass, so the main module is told about the new iteration before the
		/// first check.
		/// </summary>
		private CStoreMSMQConnection.MessageHandlerResult CheckAndHandleXmlMessage(CXMLMessage message, int nPositionOfMessageInQueue)
		{
			if (nPositionOfMessageInQueue == 0)
			{ //this block is called when processing of messages started

                MainModule.OnMessageReceiverNewIteration();
			}

			// CanHandleMessage handles the message immediately and reports MessageHandled. The two
			// "cannot handle now" results map to NoMatch for this message and NoMatchForAll for
			// the whole pass.
			switch (MainModule.CheckReceivedMessage(message))
			{
				case MessageQueuing.MSMQ2.MessageHandlerCheckResults.CanHandleMessage:
					MainModule.HandleXMLMessage(message);
					return CStoreMSMQConnection.MessageHandlerResult.MessageHandled;

                case MessageQueuing.MSMQ2.MessageHandlerCheckResults.CannotHandleMessageNow:
					return CStoreMSMQConnection.MessageHandlerResult.NoMatch;

				case MessageQueuing.MSMQ2.MessageHandlerCheckResults.CannotHandleAnyMessageNow:
					return CStoreMSMQConnection.MessageHandlerResult.NoMatchForAll;
			}

			// Any other check result rejects the message.
			return CStoreMSMQConnection.MessageHandlerResult.MessageRejected;
		}
	}
}
