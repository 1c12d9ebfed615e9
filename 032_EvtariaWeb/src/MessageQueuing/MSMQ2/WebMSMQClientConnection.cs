/*
 * Shares one MSMQ connection per queue name across many web clients, routes each outgoing message
 * to the queue with the sender's client ID stamped into its header, and hands each incoming reply
 * to the client whose ID it carries. A static registry keyed by queue name holds these connection
 * objects, plus one shared "mmevents" queue connection that takes messages whose header type is
 * "info". GetWebMSMQConnection creates or reuses an entry and calls Init, which builds either a
 * single connection or a multi-machine wrapper from the settings. GetNewWebClient hands out client
 * objects, and the CheckXMLMessage/HandleXMLMessage callbacks wired into the connection's
 * processor deliver replies to them. A one-shot timer re-armed after each run retries invalid
 * connections, and the connection is torn down by Exit once it is unregistered.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Messaging;
using System.Xml;

using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Xml;
using Evtaria.Common.Logging;
using Evtaria.Common.ModuleSettings;
using Evtaria.Common.Collections;

namespace Evtaria.Web.MessageQueuing.MSMQ2
{
	public class WebMSMQClientConnection
	{
		/// <summary>
		/// Compared with the XML string's character count, not bytes, and only picks which warning
		/// SendMessage logs; truncation is tried either way.
		/// </summary>
		public const int MAX_MESSAGE_STRING_LENGTH = 2097152; // = 2MB
        public const int TRUNCATE_NODE_VALUES_TO_STRING_LENGTH = 1000; // = 1000 characters (does not take long if saved in string object)

		/// <summary>
		/// Either a plain single-machine connection or a multi-machine wrapper, chosen in Init by
		/// the number of configured machines; null before Init and after Exit.
		/// </summary>
		public IMSMQConnection MSMQConnection { get; private set; }
		/// <summary>
		/// The shared "mmevents" connection from GetEventsConnection; null when that queue could
		/// not be made valid, in which case info messages go through MSMQConnection.
		/// </summary>
		private MSMQConnection MSMQConnectionEvents { get; set; }
        public TransactionIDHandling TransactionIDHandling { get; set; }
		public bool UnregFromAppIfNoClientRegistered { get; set; }
		public XmlMessageHandlerDelegate DefaultXmlMessageHandler { get; set; }
		public CTraceLogger Logger { get; set; }

		public WebMSMQConnectionSettings ConnectionSettings { get; private set; }

		/// <summary>
		/// Both properties read false while there is no connection, so Init uses them to decide
		/// whether a new connection must be built.
		/// </summary>
		public bool IsInitialized
		{ 
			get 
            { 
                return (MSMQConnection != null && MSMQConnection.IsInitialized); 
            }
		}
		public bool IsValid
		{ 
			get 
			{ 
				return (MSMQConnection != null && MSMQConnection.IsValid); 
			}
		}

		/// <summary>
		/// Guards m_dictQueueConnections, which is static and so shared by every instance in the
		/// process.
		/// </summary>
		private static object m_dictQueueConnectionsLock = new object();
		/// <summary>
		/// Values are object because the registry mixes WebMSMQClientConnection entries (keyed by
		/// queue name) with the raw MSMQConnection stored under "mmevents".
		/// </summary>
		private static Dictionary<string, object> m_dictQueueConnections = new Dictionary<string, object>();
		
		/// <summary>
		/// Registered web clients, keyed by each client's GetHashCode(); the same number is stamped
		/// into outgoing messages as transaction ID and is used to look clients up when replies
		/// arrive. The dictionary doubles as its own lock object.
		/// </summary>
		private Dictionary<int, WebMSMQClient> m_dictWebMSMQClients = new Dictionary<int, WebMSMQClient>();
		
		/// <summary>
		/// Lock for the reinitiation timer field, separate from lock(this) so the timer can be
		/// stopped without waiting on a running Init or callback.
		/// </summary>
		private object m_synchReinitiateInvalidConnections = new object();
		private Timer m_timerReinitiateInvalidConnections = null;
		/// <summary>
		/// Default 30 seconds; TimeSpan.Zero disables the reinitiation timer entirely.
		/// </summary>
		private TimeSpan m_tsInvalidConnectionReInitiationInterval = new TimeSpan(0, 0, 30);


		/// <summary>
		/// Protected so that outside code obtains instances only through GetWebMSMQConnection,
		/// which keeps one registered instance per queue name.
		/// </summary>
		protected WebMSMQClientConnection()
		{
			Logger = CTraceLogger.GetDefaultLogger();
            MSMQConnection = null;
            MSMQConnectionEvents = null;			
			TransactionIDHandling = TransactionIDHandling.OverrideSubService;
			UnregFromAppIfNoClientRegistered = false;
			DefaultXmlMessageHandler = null;
		}

		/// <summary>
		/// Holds the registry lock for the whole shutdown so no new connection can be registered
		/// while the old ones are being stopped.
		/// </summary>
		public static void StopAllMSMQConnections()
		{
			List<WebMSMQClientConnection> clientConnections = new List<WebMSMQClientConnection>();
			lock (m_dictQueueConnectionsLock)
			{
				foreach (string key in m_dictQueueConnections.Keys)
				{
					object connObj = m_dictQueueConnections[key];
					// The "mmevents" MSMQConnection fails this type test, so it is neither exited
					// nor removed here.
					if (connObj is WebMSMQClientConnection)
						clientConnections.Add(connObj as WebMSMQClientConnection);
				}
				
				List<Thread> exitThreads = new List<Thread>();

				foreach (WebMSMQClientConnection connection in clientConnections)
				{
					// Each Exit runs on its own thread so slow shutdowns overlap; the Join loop
					// below waits for every one before the entries are removed.
					Thread thr = new Thread(new ThreadStart(delegate() {connection.Exit();}));
					exitThreads.Add(thr);
					thr.Start();
				}
				foreach (Thread thr in exitThreads)
					thr.Join();

				foreach (WebMSMQClientConnection conn in clientConnections)
				{
					conn.Logger.LogDebug(conn, "UnregisterFromApplicationState", conn.ToString(), "called");
					m_dictQueueConnections.Remove(conn.ConnectionSettings.MessageQueueName);
				}
			}
		}

		/// <summary>
		/// Convenience overload: only the queue name and handler side are set, every other setting
		/// keeps the WebMSMQConnectionSettings defaults.
		/// </summary>
		public static IWebMSMQClient GetWebMSMQClient(string strMessageQueue, bool bServerSide)
		{
			return GetWebMSMQClient(new WebMSMQConnectionSettings(){
							MessageQueueName = strMessageQueue,
							HandlerLocation = bServerSide ? MessageQueueHandlerLocations.ServerSide : MessageQueueHandlerLocations.ClientSide});
		}

		/// <summary>
		/// Returns the registered connection for the queue name, creating it if missing, and throws
		/// ArgumentException for an empty name or rethrows if initialization fails.
		/// </summary>
		public static WebMSMQClientConnection GetWebMSMQConnection(WebMSMQConnectionSettings settings)
		{
			if (String.IsNullOrEmpty(settings.MessageQueueName))
			{
				throw new ArgumentException("Name of Message Queue must not be empty");
			}

			WebMSMQClientConnection connection = null;
						
			lock(m_dictQueueConnectionsLock)
			{
				object connObj = null;
				m_dictQueueConnections.TryGetValue(settings.MessageQueueName, out connObj);
				
				if (connObj != null)
				{
					connection = connObj as WebMSMQClientConnection;
				}
				if (connection == null)
				{
					connection = new WebMSMQClientConnection();
				}
				
				try 
				{
					// Also runs for an already-registered connection; Init returns at once when it
					// is valid and settings.SettingsChanged is false, otherwise it re-applies the
					// settings.
					connection.Init(settings);
					if (!connection.IsValid)
						throw new ApplicationException("Could not initialize connection");

					connection.MSMQConnectionEvents = WebMSMQClientConnection.GetEventsConnection();

					// set new connection only when all initialization stuff was done (so all members are set and ready to use)
					m_dictQueueConnections[settings.MessageQueueName] = connection;
				}
				catch
				{
					// On any failure the connection is stopped and the queue name removed from the
					// registry, so the next caller starts from a fresh attempt instead of reusing
					// a broken entry.
					connection.Exit();
					m_dictQueueConnections.Remove(settings.MessageQueueName);
					throw;
				}
			}

			return connection;
		}
		/// <summary>
		/// Every call registers a new web client with its own ID on the shared connection for the
		/// queue.
		/// </summary>
		public static IWebMSMQClient GetWebMSMQClient(WebMSMQConnectionSettings settings)
		{
			return GetWebMSMQConnection(settings).GetNewWebClient();
		}

		/// <summary>
		/// Lazily creates one process-wide outgoing connection to the local private queue
		/// "mmevents", creating the queue if needed, and returns it only while it reports valid,
		/// otherwise null.
		/// </summary>
		public static MSMQConnection GetEventsConnection()
		{
			object connObj = null;
			lock(m_dictQueueConnectionsLock)
			{
				m_dictQueueConnections.TryGetValue("mmevents", out connObj);
				MSMQConnection eventsConnection = null;
				if (connObj != null)
				{
					eventsConnection = connObj as MSMQConnection;
				}
				

				if (eventsConnection == null)
				{
					eventsConnection = new MSMQConnection() {
																MessageQueueMachineName = ".",
																HandlerLocation = MessageQueueHandlerLocations.ClientSide,
																MessageQueueScope = MessageQueueScopes.Private, 
																MessageQueueType = MessageQueueTypes.Out, 
																MessageQueueSuffixOut = "",
																MessageQueueName = "mmevents",
																CreateQueueIfNotExists = true
															};
					// An Init failure is swallowed and the object is still stored, so later calls
					// reuse it instead of building a new one; they get null until it becomes
					// valid.
					try
					{
						eventsConnection.Init();
					}
					catch {}
					m_dictQueueConnections["mmevents"] = eventsConnection;
				}
				
				if (eventsConnection.IsValid)
					return eventsConnection;
			}
			return null;
		}
		
		/// <summary>
		/// Applies settings under lock(this), rebuilding the connection when the queue identity
		/// changed, and returns whether the result is initialized and valid; exceptions are logged
		/// and turned into false.
		/// </summary>
		protected virtual bool Init(WebMSMQConnectionSettings settings)
		{
			lock(this)
			{
				// Logger redirection is applied even on the early-return path below, so a settings
				// object with DEBUG logging takes effect on an unchanged connection.
				if (this.MSMQConnection != null)
				{
					if (settings.Logger.LoggingLevel == CTraceLogger.ELoggingLevel.DEBUG)
						this.MSMQConnection.Logger = settings.Logger;
					else
						this.MSMQConnection.Logger = CTraceLogger.GetDefaultLogger();
				}

				if (IsInitialized && IsValid && !settings.SettingsChanged)
					return true;

				ConnectionSettings = settings;
			
				try
				{
					MSMQConnection msmqConnection = null;

					// For a multi-machine wrapper only its main connection is compared, since that
					// one carries the queue name, type and handler side.
					if (IsInitialized)
					{
						if (MSMQConnection is IMultiMSMQConnection)
							msmqConnection = (MSMQConnection as IMultiMSMQConnection).MSMQConnectionMain;
						else
							msmqConnection = MSMQConnection as MSMQConnection;
					
						if (msmqConnection == null)
						{
							Logger.LogWarn(this, "Init", settings.MessageQueueName, "Connection invalid. Try to reinitialize...");
							Exit();
						}
						else if (!IsValid ||
							settings.EnableStoredConnection != (msmqConnection is MSMQConnectionStored) ||
							settings.HandlerLocation != msmqConnection.HandlerLocation ||
							!settings.MessageQueueMachineEqualsTo(msmqConnection.MessageQueueMachineName) ||
							settings.MessageQueueName != msmqConnection.MessageQueueName ||
							settings.MessageQueueType != msmqConnection.MessageQueueType)
						{
							Logger.LogDebug(this, "Init", settings.MessageQueueName, "Connection invalid or settings changed. Reinitialize...");
							Exit();
						}
					}

					Logger = settings.Logger;
					this.TransactionIDHandling = settings.TransactionIDHandling;
					this.UnregFromAppIfNoClientRegistered = settings.UnregFromAppIfNoClientRegistered;
					
					// When nothing forced an Exit, msmqConnection still points to the existing
					// main connection, and the assignments from here on update it in place.
					if (!IsInitialized) 
					{
						if (settings.EnableStoredConnection)
							msmqConnection = new MSMQConnectionStored(){MessageQueueScope = MessageQueueScopes.Private, CreateQueueIfNotExists = true};
						else
							msmqConnection = new MSMQConnection(){MessageQueueScope = MessageQueueScopes.Private, CreateQueueIfNotExists = true};
						
						msmqConnection.HandlerLocation = settings.HandlerLocation;
						msmqConnection.MessageQueueType = settings.MessageQueueType;
						msmqConnection.MessageQueueName = settings.MessageQueueName;
						msmqConnection.MessageQueueMachineName = settings.MessageQueueMachineName;
						// Incoming messages are checked and handled by this instance's
						// CheckXMLMessage and HandleXMLMessage, which is how replies reach the web
						// clients.
						msmqConnection.MessagingProcessor = new MessagingProcessor() { XmlMessageChecker = new CanHandleXMLMessageDelegate(CheckXMLMessage), XmlMessageHandler = new HandleXMLMessageDelegate(HandleXMLMessage) };
					}
					
					msmqConnection.EnableMultiConnectionAtOneMachine = settings.EnableMultiConnectionAtOneMachine;
					
					if (settings.Logger.LoggingLevel == CTraceLogger.ELoggingLevel.DEBUG)
						msmqConnection.Logger = settings.Logger;
					else
						msmqConnection.Logger = CTraceLogger.CreateNewDefaultLogger();
					
					msmqConnection.ProcessingOptions = settings.ProcessingOptions;
					msmqConnection.ValidityTimeOfMessagesLeavedInQueue = settings.ValidityTimeOfMessagesLeavedInQueue;
					// Send errors are thrown rather than hidden so SendMessage can catch
					// MessageQueueException and retry after truncation.
					msmqConnection.ThrowSendingExceptions = true;
					
					// Zero or one configured machine selects a single connection; two or more
					// select the MultiMSMQConnection branch below.
					if (ConnectionSettings.MessageQueueMachines.Length < 2)
					{
						if (!IsInitialized)
						{
							this.Logger.LogDebug(this, "Init", ToString(), "Initializing...");
							this.MSMQConnection = msmqConnection;
							this.MSMQConnection.Init();
						}
						else if (this.MSMQConnection is IMultiMSMQConnection)
						{
							Logger.LogInfo(this, "Init", settings.MessageQueueName, "Only one machine ({0}) for messaging specified. Switch from multi connection to single connection.", msmqConnection.MessageQueueMachineName);
							
							IMultiMSMQConnection multiMSMQConnection = this.MSMQConnection as IMultiMSMQConnection;
							// Going from several machines back to one: the wrapper is stopped and
							// emptied, and its main connection becomes the single connection
							// again.
							multiMSMQConnection.Exit(false);
							multiMSMQConnection.RemoveAllMSMQConnections();
							
							this.MSMQConnection = msmqConnection;
						}
						
						ConnectionSettings.SettingsChanged = false;

						lock (m_synchReinitiateInvalidConnections)
						{
							if (m_timerReinitiateInvalidConnections == null && m_tsInvalidConnectionReInitiationInterval != TimeSpan.Zero)
							{
								// One-shot timer (period Infinite); ReInitializeInvalidConnections
								// re-arms it after each run, so runs never overlap.
								m_timerReinitiateInvalidConnections = new Timer(ReInitializeInvalidConnections, this, (int)m_tsInvalidConnectionReInitiationInterval.TotalMilliseconds, Timeout.Infinite);
							}
						}

						return this.IsInitialized && this.IsValid;
					}
					else
					{
						IMultiMSMQConnection multiMSMQConnection = this.MSMQConnection as IMultiMSMQConnection;
						
						// A wrapper is needed both for a fresh start and when a single connection
						// was running; the existing single connection becomes the wrapper's main
						// connection.
						if (!IsInitialized || multiMSMQConnection == null)
						{
							Logger.LogInfo(this, "Init", settings.MessageQueueName, "More than one machine for messaging specified. Switch from single connection to multi connection.");
							
							if (multiMSMQConnection != null)
							{
								multiMSMQConnection.Exit();
								multiMSMQConnection.RemoveAllMSMQConnections();
							}

							multiMSMQConnection = new MultiMSMQConnection(msmqConnection);
							// The wrapper's processor wraps the main connection's processor, so
							// its Check/Handle callbacks into this instance stay in use.
							multiMSMQConnection.MessagingProcessor = new MessagingProcessorMultiConnection(msmqConnection.MessagingProcessor);
							
							this.MSMQConnection = multiMSMQConnection;
						}
						
						if (!IsInitialized)
						{
							this.Logger.LogDebug(this, "Init", ToString(), "Initializing...");
							this.MSMQConnection.Init();
						}
						
						// Machine names are compared case-insensitively with the current culture.
						// For example, configured {A, B, C} against connected {a, B, D} gives C to
						// add and D to remove.
						string[] aMachinesToBeAdded = CollectionHelper.Complement<string>(ConnectionSettings.MessageQueueMachines, multiMSMQConnection.GetAllMSMQConnectionMachineNames(), 
							delegate(string strItem1, string strItem2){return strItem1.Equals(strItem2, StringComparison.CurrentCultureIgnoreCase);});
						
						string[] aMachinesToBeRemoved = CollectionHelper.Complement<string>(multiMSMQConnection.GetAllMSMQConnectionMachineNames(), ConnectionSettings.MessageQueueMachines,
							delegate(string strItem1, string strItem2){return strItem1.Equals(strItem2, StringComparison.CurrentCultureIgnoreCase);});

						foreach (string strMachineToBeRemoved in aMachinesToBeRemoved)
						{
							multiMSMQConnection.RemoveMSMQConnection(strMachineToBeRemoved);
						}
						
						foreach (string strMachineToBeAdded in aMachinesToBeAdded)
						{
							multiMSMQConnection.AddMSMQConnection(strMachineToBeAdded);
						}
						
						if (aMachinesToBeRemoved.Length + aMachinesToBeAdded.Length > 0)
							Logger.LogInfo(this, "Init", ToString(), "Machines of Queue connection updated. New connected Queues: " + String.Join(", ", multiMSMQConnection.GetAllMSMQConnectionMachineNames()));
					}
				
					ConnectionSettings.SettingsChanged = false;

					lock (m_synchReinitiateInvalidConnections)
					{
						if (m_timerReinitiateInvalidConnections == null && m_tsInvalidConnectionReInitiationInterval != TimeSpan.Zero)
						{
							m_timerReinitiateInvalidConnections = new Timer(ReInitializeInvalidConnections, this, (int)m_tsInvalidConnectionReInitiationInterval.TotalMilliseconds, Timeout.Infinite);
						}
					}

					return this.IsInitialized && this.IsValid;
				}
				catch (Exception ex)
				{
					Logger.LogError(this, "Init", settings.MessageQueueName, Logger.FormatExceptionLogString(ex));
					return false;
				}
			}
		}

		/// <summary>
		/// Timer callback: lets both connections retry their invalid parts, then re-arms the timer
		/// with the current interval. Taking lock(this) keeps it from running at the same time as
		/// Init or Exit.
		/// </summary>
		private void ReInitializeInvalidConnections(object target)
		{
			lock(this)
			{
				if (this.MSMQConnection != null)
				{
					this.MSMQConnection.ReInitializeInvalidConnections();
				}
				if (this.MSMQConnectionEvents != null)
				{
					this.MSMQConnectionEvents.ReInitializeInvalidConnections();
				}
			}

			lock(m_synchReinitiateInvalidConnections)
			{
				// A null timer here means Exit or a zero interval stopped it during this run, so
				// it is not re-armed.
				if (m_timerReinitiateInvalidConnections != null)
				{
					m_timerReinitiateInvalidConnections.Change((int)this.InvalidConnectionReInitiationInterval.TotalMilliseconds, Timeout.Infinite);
				}
			}
		}
		
		/// <summary>
		/// Stops the timer first and then, under lock(this), exits, disposes and drops the
		/// connection. It does nothing more when there is no connection, so it can be called
		/// repeatedly.
		/// </summary>
		protected void Exit()
		{
			lock (m_synchReinitiateInvalidConnections)
			{
				if (m_timerReinitiateInvalidConnections != null)
				{
					m_timerReinitiateInvalidConnections.Dispose();
					m_timerReinitiateInvalidConnections = null;
				}
			}

			lock(this)
			{
				if (this.MSMQConnection == null)
					return;

				this.Logger.LogDebug(this, "Exit", ToString(), "Stopping connection...");

				this.MSMQConnection.Exit();

				if (this.MSMQConnection is IDisposable)
					(this.MSMQConnection as IDisposable).Dispose();
				this.MSMQConnection = null;

				this.Logger.LogDebug(this, "Exit", ToString(), "Connection stopped.");
			}
		}

		/// <summary>
		/// Setting Zero disposes the timer; any other value reschedules it, or creates it if none
		/// exists, using the new interval as the delay before the next run.
		/// </summary>
		public TimeSpan InvalidConnectionReInitiationInterval
		{
			get { return m_tsInvalidConnectionReInitiationInterval; }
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
					lock(m_synchReinitiateInvalidConnections)
					{
						if (m_timerReinitiateInvalidConnections != null)
							m_timerReinitiateInvalidConnections.Change((int)value.TotalMilliseconds, Timeout.Infinite);
						else
							m_timerReinitiateInvalidConnections = new Timer(ReInitializeInvalidConnections, this, (int)value.TotalMilliseconds, Timeout.Infinite);
					}
				}
			}
		}


		/// <summary>
		/// Stops the connection and removes it from the static registry, so the next
		/// GetWebMSMQConnection for this queue builds a new instance.
		/// </summary>
		protected void Unregister()
		{
			this.Exit();
			
			Logger.LogDebug(this, "UnregisterFromApplicationState", ToString(), "called");
			
			lock(m_dictQueueConnectionsLock)
			{
				m_dictQueueConnections.Remove(ConnectionSettings.MessageQueueName);
			}

			
		}


		/// <summary>
		/// Requires a prior Init. Null or empty input collapses a multi-machine setup to
		/// MessageQueueMachineName and does nothing when only one machine is configured. A list
		/// equal to the current one is ignored; any other list is stored and applied by Init.
		/// </summary>
		public void UpdateConnectedMachines(string[] aMachines)
		{
			if (ConnectionSettings == null)
				throw new InvalidOperationException("Connection is not correct initialized.");

			if (aMachines == null || aMachines.Length == 0)
			{
				if (ConnectionSettings.MessageQueueMachines.Length <= 1)
					return;
				aMachines = new []{ConnectionSettings.MessageQueueMachineName};
			}
			else
			{
				if (ConnectionSettings.MessageQueueMachinesEqualTo(aMachines))
					return;
			}

			ConnectionSettings.MessageQueueMachines = aMachines;
			Init(ConnectionSettings);
		}

		/// <summary>
		/// Picks the lowest integer not yet used as a key (keys {1, 2, 4} give 3) and passes it to
		/// the new client. The entry is then stored under the client's GetHashCode(), which is the
		/// ID used in log lines, messages and lookups.
		/// </summary>
		protected IWebMSMQClient GetNewWebClient()
		{
			lock(m_dictWebMSMQClients)
			{
				int nClientID = 1;
				while (m_dictWebMSMQClients.ContainsKey(nClientID))
					nClientID += 1;

				WebMSMQClient	webMSMQClient = new WebMSMQClient(this, nClientID);
				m_dictWebMSMQClients.Add(webMSMQClient.GetHashCode(), webMSMQClient);

				Logger.LogDebug(this, "GetNewWebClient", ToString(), "Register webclient with id=" + webMSMQClient.GetHashCode().ToString());
				
				return webMSMQClient;
			}
		}
		
		/// <summary>
		/// After removing the client, the whole connection is unregistered when
		/// UnregFromAppIfNoClientRegistered is set, no default handler exists and no client is
		/// left.
		/// </summary>
		internal void UnregisterWebClient(WebMSMQClient webMSMQClient)
		{
			lock (m_dictWebMSMQClients)
			{
				m_dictWebMSMQClients.Remove(webMSMQClient.GetHashCode());
			}

			if (UnregFromAppIfNoClientRegistered)
			{
				if (DefaultXmlMessageHandler != null)
				{
					return;
				}

				// The count check and Unregister run under the client lock, so GetNewWebClient on
				// this instance cannot add a client in between.
				lock (m_dictWebMSMQClients)
				{
					if (m_dictWebMSMQClients.Count == 0)
					{
						this.Unregister();
					}
				}
			}
		}

		/// <summary>
		/// Messages of header type "info" skip the registration check and get no transaction ID;
		/// all others must come from a registered client and have its ID written into the header
		/// before sending.
		/// </summary>
		internal bool SendMessage(WebMSMQClient webMSMQClient, CXMLMessage xmlMessage)
		{
			if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "info") { return SendMessage(xmlMessage); }

			lock(m_dictWebMSMQClients)
			{
				if (!m_dictWebMSMQClients.ContainsKey(webMSMQClient.GetHashCode()))
					throw new InvalidOperationException(String.Format("No client with id={0} registered.", webMSMQClient.GetHashCode()));
			}

			AddTransactionID(xmlMessage, webMSMQClient.GetHashCode().ToString());
			return SendMessage(xmlMessage);
		}

		/// <summary>
		/// Info messages go to the "mmevents" connection when it is initialized; if that send
		/// returns false they fall through to the main connection. Returns false instead of
		/// throwing on any send error.
		/// </summary>
		public bool SendMessage(CXMLMessage xmlMessage)
		{
			// Records which connection was used last, so the truncation retry below resends
			// through the same one.
			IMSMQConnection currentConnection = this.MSMQConnection;
			try
			{
				if (xmlMessage.GetNodeValue("mm_message/mm_header/@type") == "info" && MSMQConnectionEvents != null && MSMQConnectionEvents.IsInitialized)
				{
					currentConnection = MSMQConnectionEvents;
					if (MSMQConnectionEvents.SendMessage(xmlMessage))
						return true;
				}

				currentConnection = this.MSMQConnection;
				return this.MSMQConnection.SendMessage(xmlMessage);
			}
			catch (MessageQueueException mqEx)
			{
				// Only an insufficient-resources error gets the truncate-and-retry handling; any
				// other queue error just returns false.
				if (mqEx.MessageQueueErrorCode == MessageQueueErrorCode.InsufficientResources)
				{
					Logger.LogWarn(this, "SendMessage", ToString(), "Error sending message to queue: " + Logger.FormatExceptionLogString(mqEx));

                    // http://msdn.microsoft.com/en-us/library/ms233619.aspx, ok: 2 bytes is one character in .NET strings

                    int nMessageLength = xmlMessage.GetXml().Length;
                    if (nMessageLength > MAX_MESSAGE_STRING_LENGTH)
                        Logger.LogWarn(this, "SendMessage", ToString(), String.Format("Message with timestamp {0} has a size of {1} bytes and is possibly too big for MSMQ. Trying to truncate some XML node values...", xmlMessage.GetNodeValue("mm_message/mm_header/@timestamp"), nMessageLength * 2));
                    else
                        Logger.LogWarn(this, "SendMessage", ToString(), String.Format("Message with timestamp {0} has a size of {1} bytes and should normally not too big for MSMQ. Anywhere, trying to truncate some XML node values...", xmlMessage.GetNodeValue("mm_message/mm_header/@timestamp"), nMessageLength * 2));

                    
					// Returns false when no node value exceeded the limit, in which case nothing
					// was changed and no retry is made.
					if (TruncateMessage(xmlMessage))
					{
						String strReportMessage = String.Format("Message with timestamp {0} has been truncated.", xmlMessage.GetNodeValue("mm_message/mm_header/@timestamp"));
						Logger.LogWarn(this, "SendMessage", ToString(), strReportMessage + " Trying sending message again...");

						// There is exactly one retry; if it throws again, the error is logged and
						// false is returned.
						try
						{
							if (currentConnection.SendMessage(xmlMessage))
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
						catch (Exception exRetry)
						{
							Logger.LogError(this, "SendMessage", ToString(), "Error sending message to queue: " + Logger.FormatExceptionLogString(exRetry));
							return false;
						}
					}
					else
						Logger.LogWarn(this, "SendMessage", ToString(), "Message is ok. No big XML node values found.");
				}

				return false;
			}
			catch (Exception ex)
			{
				Logger.LogError(this, "SendMessage", ToString(), "Error sending message to queue: " + Logger.FormatExceptionLogString(ex));
				return false;
			}
		}

		/// <summary>
		/// Writes the ID to where GetTransactionID reads it from a reply. With ID 3:
		/// OverrideSubService sets service_from to "/" + module name + "/3"; AppendToServiceAddress
		/// turns "/shop/cart" into "/shop/cart/3"; OverrideSessionID puts "3" into sessionid. Any
		/// other mode leaves the message as it is.
		/// </summary>
		private void AddTransactionID(CXMLMessage xmlMessage, string strTransactionID)
		{
			switch(this.TransactionIDHandling)
			{
				case Web.MessageQueuing.MSMQ2.TransactionIDHandling.OverrideSubService:
				{
					string strServiceName = xmlMessage.GetServiceModuleName("mm_message/mm_header/@service_from");
					String strFullServiceName = "/" + strServiceName + "/" + strTransactionID;
					xmlMessage.PutNode("mm_message/mm_header/@service_from", strFullServiceName);
					break;
				}
				case Web.MessageQueuing.MSMQ2.TransactionIDHandling.AppendToServiceAddress:
				{
					string strFullServiceName = xmlMessage.GetNodeValue("mm_message/mm_header/@service_from");
					if (!(strFullServiceName.EndsWith("/")))
						strFullServiceName = strFullServiceName + "/";

					strFullServiceName = strFullServiceName + strTransactionID;
					
					xmlMessage.PutNode("mm_message/mm_header/@service_from", strFullServiceName);
					break;
				}
				case Web.MessageQueuing.MSMQ2.TransactionIDHandling.OverrideSessionID:
				{
					string strServiceName = xmlMessage.GetServiceModuleName("mm_message/mm_header/@service_from");
					xmlMessage.PutNode("mm_message/mm_header/@sessionid", strTransactionID);
					break;
				}
			}
		}

		/// <summary>
		/// Reads from service_to, the reply's destination, matching what AddTransactionID put into
		/// service_from of the request. Returns "" for an unknown mode, which the handlers treat as
		/// a message for the default handler.
		/// </summary>
		protected string GetTransactionID(CXMLMessage xmlMessage)
		{
			switch(this.TransactionIDHandling)
			{
				case Web.MessageQueuing.MSMQ2.TransactionIDHandling.OverrideSubService:
				{
					return xmlMessage.GetServiceServiceName("mm_message/mm_header/@service_to");
				}
				case Web.MessageQueuing.MSMQ2.TransactionIDHandling.AppendToServiceAddress:
				{
					string strFullServiceName = xmlMessage.GetNodeValue("mm_message/mm_header/@service_to");
					// "/shop/cart/3" gives "3". A slash only at index 0 ("/3") or no slash gives
					// "", so a bare ID without a path is not recognised.
					int nIndex = strFullServiceName.LastIndexOf('/');
					if (nIndex > 0)
						return strFullServiceName.Substring(nIndex + 1);

					return "";
				}
				case Web.MessageQueuing.MSMQ2.TransactionIDHandling.OverrideSessionID:
				{
					return xmlMessage.GetNodeValue("mm_message/mm_header/@sessionid");
				}
			}

			return "";
		}

		/// <summary>
		/// Cuts every attribute and text value in the whole document to
		/// TRUNCATE_NODE_VALUES_TO_STRING_LENGTH characters and returns whether anything changed.
		/// </summary>
		private bool TruncateMessage(CXMLMessage xmlMessage)
		{
			return TruncateNodeValuesRecursive(xmlMessage.XmlDocument, WebMSMQClientConnection.TRUNCATE_NODE_VALUES_TO_STRING_LENGTH);
		}

		/// <summary>
		/// Depth-first walk over the node, its attributes and its children. Any value longer than
		/// the limit keeps only its first nMaxLenghtNodeValue characters, and the result ORs
		/// together whether any node in the subtree was cut.
		/// </summary>
		private bool TruncateNodeValuesRecursive(XmlNode node, int nMaxLenghtNodeValue)
		{
			bool bModify = false;
			if (node.Value != null)
			{
				if (node.Value.Length > nMaxLenghtNodeValue)
				{
					node.Value = node.Value.Substring(0, nMaxLenghtNodeValue);
					
					string strNodeName = node.Name;
					// For the log, a text node is named after its parent element. When that parent
					// is a "value" element, the grandparent's "name" attribute is used if present,
					// otherwise the grandparent's element name.
					if (node is XmlText)
					{
						if (node.ParentNode != null)
						{
							strNodeName = node.ParentNode.Name;
							if (strNodeName == "value" && node.ParentNode.ParentNode != null)
							{
								strNodeName = node.ParentNode.ParentNode.Name;
								XmlAttribute attrItemName = node.ParentNode.ParentNode.Attributes["name"];
								if (attrItemName != null)
									strNodeName = attrItemName.Value;
							}
						}
					}

					Logger.LogWarn(this, "TruncateMessage", ToString(), String.Format("Value of Xml Node '{0}' has been truncated to {1} characters. New value: {2}", strNodeName, nMaxLenghtNodeValue, node.Value));
					bModify = true;
				}
			}

			if (node.Attributes != null)
			{
				foreach (XmlNode attr in node.Attributes)
				{
					bModify |= TruncateNodeValuesRecursive(attr, nMaxLenghtNodeValue);
				}
			}

			if (node.ChildNodes != null)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					bModify |= TruncateNodeValuesRecursive(child, nMaxLenghtNodeValue);
				}
			}

			return bModify;
		}

		/// <summary>
		/// Answers the connection's question whether this instance can take a message, without
		/// consuming it. CannotHandleMessageNow is returned only when
		/// EnableMultiConnectionAtOneMachine is set; without it unmatched messages are discarded.
		/// </summary>
		private MessageHandlerCheckResults CheckXMLMessage(CXMLMessage xmlMessage)
		{
			try
			{
				string strClientID = GetTransactionID(xmlMessage);
				if (String.IsNullOrEmpty(strClientID) || strClientID.Trim() == String.Empty)
				{
					if (DefaultXmlMessageHandler != null)
					{
						Logger.LogDebug(this, "CheckXMLMessage", ToString(), "Receive message with empty web client ID! Default message handler will handle the message.");
						return MessageHandlerCheckResults.CanHandleMessage;
					}
					else
					{
						if (this.MSMQConnection.EnableMultiConnectionAtOneMachine)
						{
							Logger.LogDebug(this, "CheckXMLMessage", ToString(), "Receive message for default xml message handler but no handler is registered on this connection!");
							return MessageHandlerCheckResults.CannotHandleMessageNow;
						}
						
						Logger.LogWarn(this, "CheckXMLMessage", ToString(), "Receive message for default xml message handler but no handler is registered!");
						
						if (Logger.IsDebugLogging)
							Logger.LogDebugFormat("Discarding message, because the message has no handler: {0}", xmlMessage == null ? "" : xmlMessage.ToString());

						return MessageHandlerCheckResults.DiscardMessage;
					}
				}
				
				int nClientID = -1;
				// A non-integer ID cannot match any client key and is reported as an invalid
				// message instead of being discarded.
				if (!int.TryParse(strClientID, out nClientID))
				{
					Logger.LogError(this, "CheckXMLMessage", ToString(), "Receive message for web client " + strClientID + ". Could not convert to int!");
					return MessageHandlerCheckResults.MessageInvalid;
				}

				lock(m_dictWebMSMQClients)
				{
					if (!m_dictWebMSMQClients.ContainsKey(nClientID))
					{
						if (this.MSMQConnection.EnableMultiConnectionAtOneMachine)
						{
							Logger.LogDebug(this, "CheckXMLMessage", ToString(), "Receive message for web client " + strClientID + " but client not registered!");
							return MessageHandlerCheckResults.CannotHandleMessageNow;
						}
						else
						{
							// Module settings messages for a client not yet registered are kept
							// for 30 seconds to be put back on the queue on exit, instead of being
							// lost.
							if (ModuleSettings.IsModuleSettingsMessage(xmlMessage))
							{
								Logger.LogDebug(this, "CheckXMLMessage", ToString(), "Receive module settings message for web client " + strClientID + " but client not registered! Buffering message for 30 seconds to put back to queue on exit.");
								
								this.MSMQConnection.BufferMessageToPutBackToQueueOnExit(xmlMessage, TimeSpan.FromSeconds(30));
								return MessageHandlerCheckResults.DiscardMessage;
							}
							else
							{
								Logger.LogWarn(this, "CheckXMLMessage", ToString(), "Receive message for web client " + strClientID + " but client not registered!");
								return MessageHandlerCheckResults.DiscardMessage;
							}
						}
					}
					else
					{
						Logger.LogDebug(this, "CheckXMLMessage", ToString(), "Receive message for web client " + strClientID);
						return MessageHandlerCheckResults.CanHandleMessage;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.LogError(this, "CheckXMLMessage", ToString(), Logger.FormatExceptionLogString(ex));
				return MessageHandlerCheckResults.MessageInvalid;
			}
		}
		
		/// <summary>
		/// Delivers a message that passed CheckXMLMessage. Missing handlers or clients still yield
		/// MessageHandled, so such messages are consumed rather than retried; only parse failures,
		/// a client reporting failure, or exceptions give MessageInvalid.
		/// </summary>
		private MessageHandlerResults HandleXMLMessage(CXMLMessage xmlMessage)
		{
			try
			{
				string strClientID = GetTransactionID(xmlMessage);
				if (strClientID == null || strClientID.Trim() == String.Empty)
				{
					if (DefaultXmlMessageHandler != null)
					{
						Logger.LogDebug(this, "HandleXMLMessage", ToString(), "Receive message with empty web client ID! Default message handler will handle the message.");
						DefaultXmlMessageHandler(xmlMessage);
						return MessageHandlerResults.MessageHandled;
					}
					else
					{
						Logger.LogWarn(this, "HandleXMLMessage", ToString(), "Receive message for default xml message handler but no handler is registered!");
						return MessageHandlerResults.MessageHandled;
					}
				}
				
				int nClientID = -1;
				if (!int.TryParse(strClientID, out nClientID))
				{
					Logger.LogError(this, "HandleXMLMessage", ToString(), "Receive message for web client " + strClientID + ". Could not convert to int!");
					return MessageHandlerResults.MessageInvalid;
				}

				lock(m_dictWebMSMQClients)
				{
					if (!m_dictWebMSMQClients.ContainsKey(nClientID))
					{
						Logger.LogDebug(this, "HandleXMLMessage", ToString(), "Receive message for web client " + strClientID + " but client not registered!");
						return MessageHandlerResults.MessageHandled;
					}
					
					// The client is called while m_dictWebMSMQClients is locked, so it cannot be
					// unregistered during handling, but registration and other deliveries on this
					// instance wait until it returns.
					WebMSMQClient webMSMQClient = m_dictWebMSMQClients[nClientID];

					Logger.LogDebug(this, "HandleXMLMessage", ToString(), "Forward message to web client " + strClientID + ".");
					if (webMSMQClient.HandleReceivedMessage(xmlMessage))
					{
						Logger.LogDebug(this, "HandleXMLMessage", ToString(), "Message handled by web client " + strClientID + ".");
						return MessageHandlerResults.MessageHandled;
					}
					else
					{
						Logger.LogError(this, "HandleXMLMessage", ToString(), "Message forwarded to web client " + strClientID + " but handling of message failed.");
						return MessageHandlerResults.MessageInvalid;
					}
				}
			}
			catch (Exception ex)
			{
				Logger.LogError(this, "HandleXMLMessage", ToString(), Logger.FormatExceptionLogString(ex));
				return MessageHandlerResults.MessageInvalid;
			}
		}
		
		/// <summary>
		/// The hash code is appended so log lines from different instances with the same settings
		/// can be told apart. This reads ConnectionSettings, which Init sets.
		/// </summary>
		public override string ToString()
		{
			return ConnectionSettings.ToString() + ", " + GetHashCode().ToString();
		}
	}
}
