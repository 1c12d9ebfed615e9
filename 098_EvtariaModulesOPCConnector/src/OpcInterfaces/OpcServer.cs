#region Using Statements

using System;
using System.Globalization;
using System.Text;
using System.Net;
using System.Threading;

using Opc;
using Evtaria.Common.Logging;

using Evtaria.Modules.OPCConnector;

#endregion

namespace Evtaria.Modules.OPCConnector.OpcInterfaces
{
    /// <summary>
    /// Abstract base class for OPC server wrappers. Handles connecting, disconnecting,
    /// status polling and the server related events.
    /// </summary>
    public abstract class OpcServer : IDisposable
    {
        #region Events

        /// <summary>
        /// Delegate for handling ServerConnected event.
        /// </summary>
        public delegate void ServerConnected_EventHandler(Server server);

        /// <summary>
        /// Delegate for handling ServerDisconnected event.
        /// </summary>
        public delegate void ServerDisconnected_EventHandler(Server server);

        /// <summary>
        /// Delegate for handling ServerNotAvailable event.
        /// </summary>
        public delegate void ServerNotAvailableEventHandler(Server server);

        /// <summary>
        /// Delegate for handling ServerShutdown event.
        /// </summary>
        public delegate void ServerShutdown_EventHandler(string reason, string name);

        /// <summary>
        /// Occurs when a server successfully connects.
        /// </summary>
        public event ServerConnected_EventHandler ServerConnected;

        /// <summary>
        /// Occurs when a server successfully disconnects.
        /// </summary>
        public event ServerDisconnected_EventHandler ServerDisconnected;

        /// <summary>
        /// Occurs when a server shutdown occurs.
        /// </summary>
        public event ServerShutdown_EventHandler ServerShutdown;

        /// <summary>
        /// Occurs when the server is no longer available.
        /// </summary>
        public event ServerNotAvailableEventHandler ServerNotAvailable;

        #endregion

        #region Members

        /// <summary>
        /// Kept so Dispose can detach the exact delegate instance that Connect attached to the
        /// server's ServerShutdown event.
        /// </summary>
        private Opc.ServerShutdownEventHandler m_shutDownHandler = null;

        private Opc.Server m_server = null;

        /// <summary>
        /// Null while status polling is stopped; StopCheckStatus disposes and clears it, and
        /// StartCheckStatus replaces it.
        /// </summary>
        private ThreadProcessor m_threadStatusCheckProcessor = null;

        private string m_strSource = null;

        private WebProxy m_proxy = null;

        private string[] m_supportedLocales = new string[0];

        private int m_iKeepAliveInterval = 0;

        /// <summary>
        /// The number of failed status queries tolerated before the server is disconnected. The
        /// default of 0 means the first failure already exceeds it.
        /// </summary>
        private int m_iQueryIteractionsBeforeDisconnection = 0;

        /// <summary>
        /// Counts consecutive failed status queries. It is reset to 0 each time the polling thread
        /// starts.
        /// </summary>
        private int m_iQueryInteractions = 0;

        private NetworkCredential m_credentials = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs an OpcServer object
        /// </summary>
        /// <param name="credentials">Network credentials</param>
        /// <param name="logger">Logger</param>
        public OpcServer(NetworkCredential credentials, CTraceLogger logger)
        {
            this.m_credentials = credentials;
            this.LogServerInfoOnConnect = Config.LogServerInfoOnConnect;
            this.Logger = logger;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets the Server object.
        /// </summary>
        public Opc.Server Server
        {
            get { return this.m_server; }
            protected set { this.m_server = value; }
        }

        /// <summary>
        /// Gets the source string for logging.
        /// </summary>
        public string Source
        {
            get
            {
                if (this.m_strSource == null)
                {
                    // Built once and cached. The hash code keeps log lines from separate instances
                    // of the same subclass apart, for example "DaServer.12345: ".
                    this.m_strSource = this.GetType().Name + "." + GetHashCode().ToString() + ": ";
                }

                return this.m_strSource;
            }
        }

        /// <summary>
        /// Gets and sets the object's invalid status.
        /// </summary>
        public bool IsInvalid { get; set; }

        /// <summary>
        /// Gets and sets the log level switch.
        /// </summary>
        public bool LogServerInfoOnConnect { get; set; }

        /// <summary>
        /// Gets and sets the log server proxy.
        /// </summary>
        public WebProxy Proxy
        {
            get { return this.m_proxy; }
            set { this.m_proxy = value; }
        }

        /// <summary>
        /// Used to determine the connection state of the server.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                if (this.m_server != null && this.m_server.IsConnected)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Gets and sets the SupportedLocales.
        /// </summary>
        public string[] SupportedLocales
        {
            get { return this.m_supportedLocales; }
            set { this.m_supportedLocales = value; }
        }

        /// <summary>
        /// Gets and sets the KeepAliveInterval.
        /// </summary>
        public int KeepAliveInterval
        {
            get { return this.m_iKeepAliveInterval; }
            // Any positive value restarts the polling thread so the new interval takes effect.
            // Zero or a negative value stops polling altogether.
            set
            {
                this.m_iKeepAliveInterval = value;

                if (value > 0)
                {
                    // Stop first so the old thread is disposed before StartCheckStatus overwrites
                    // the field with a new one.
                    StopCheckStatus();
                    StartCheckStatus();
                }
                else
                {
                    StopCheckStatus();
                }

                // Logger is assigned in the constructor, so this setter must not be called before
                // construction finishes.
                this.Logger.LogDebugFormat("KeepAliveInterval being set: {0}.", this.m_iKeepAliveInterval);
            }
        }

        /// <summary>
        /// Gets and sets the QueryIteractionsBeforeDisconnection.
        /// </summary>
        public int QueryIteractionsBeforeDisconnection
        {
            get { return this.m_iQueryIteractionsBeforeDisconnection; }
            set { this.m_iQueryIteractionsBeforeDisconnection = value; }
        }

        /// <summary>
        /// Gets the logger object
        /// </summary>
        protected CTraceLogger Logger { get; private set; }

        /// <summary>
        /// Gets and sets the network credentials
        /// </summary>
        public NetworkCredential Credentials
        {
            get { return this.m_credentials; }
            set { this.m_credentials = value; }
        }

        /// <summary>
        /// Gets and sets the NetworkErrorDetected
        /// </summary>
        public bool NetworkErrorDetected { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Query status method. Do not implement here. Let subclasses 
        /// decide on what queries to perform.
        /// </summary>
        /// <returns></returns>
        public abstract bool QueryStatus();

        /// <summary>
        /// Connects this instance with the server.
        /// </summary>
        public virtual bool Connect()
        {
            this.Logger.LogDebug(this.Source + "Connect called.");
            // Cleared on every attempt so that a network error from an earlier session does not
            // stop Disconnect and Dispose from detaching the handler and disconnecting.
            this.NetworkErrorDetected = false;
            if (this.m_server != null)
            {
                try
                {
                    var credentials = this.Credentials;

                    this.Logger.LogDebugFormat(this.Source + "Connecting. {0}.", this.m_server.IsConnected.ToString());

                    // An already connected server is left as it is and still counts as success, so
                    // ServerConnected fires only on a real transition.
                    if (!this.m_server.IsConnected)
                    {
                        this.m_server.Connect(new Opc.ConnectData(credentials, this.Proxy));

                        // The handler is stored in a field before being attached so Dispose can
                        // remove the same instance later.
                        this.m_shutDownHandler = new Opc.ServerShutdownEventHandler(m_server_ServerShutdown);

                        this.m_server.ServerShutdown += this.m_shutDownHandler;

                        OnServerConnected(this.m_server);

                        this.Logger.LogDebug(this.Source + "Server {0} Connected.", this.m_server.Name);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    // Connection failures are reported through the helper rather than thrown; the
                    // caller only sees false.
                    OpcExceptionHelper.HandleOpcException(this.Source ?? "", e);
                    return false;
                }
            }

            // Returns false without logging when no server object was created, for example when
            // the URL produced no server.
            return false;
        }

        /// <summary>
        /// Disconnects this instance from the server.
        /// </summary>
        public virtual void Disconnect()
        {
            try
            {
                if (this.m_server != null)
                {
                    if (this.m_server.IsConnected)
                    {
                        //if not network problem.
                        if (!this.NetworkErrorDetected)
                        {
                            // A fresh delegate for the same method is equivalent to the attached
                            // one, so this removal still detaches it. It is skipped after a
                            // network error.
                            this.m_server.ServerShutdown -= new Opc.ServerShutdownEventHandler(this.m_server_ServerShutdown);
                        }

                        this.m_server.Disconnect();
                        // Raised only when the server was connected, so calling Disconnect twice
                        // raises the event once.
                        OnServerDisconnected(this.m_server);

                        this.Logger.LogDebugFormat("Server {0} disconnected.", this.m_server.Name);
                    }
                }
            }
            catch (Exception e)
            {
                OpcExceptionHelper.HandleOpcException(String.Empty, e);
            }
        }

        #region Server Status Methods    

        /// <summary>
        /// Starts a polling thread to start pooling for the server's status.
        /// 
        /// Also see StopCheckStatus
        /// </summary>
        protected void StartCheckStatus()
        {
            this.m_threadStatusCheckProcessor = new ThreadProcessor(this.CallbackStatusCheck, "Thread: Check Server Connection", this.Logger);

            // The wait is the keep-alive interval plus 1000; for example, an interval of 5000
            // gives a wait of 6000 per cycle.
            this.m_threadStatusCheckProcessor.ProcessWaitInterval = this.m_iKeepAliveInterval + 1000;

            this.m_threadStatusCheckProcessor.StartThread();

        }

        /// <summary>
        /// Stops polling for the server's status
        /// </summary>
        protected void StopCheckStatus()
        {
            if (this.m_threadStatusCheckProcessor != null)
            {
                this.m_threadStatusCheckProcessor.Dispose();
                this.m_threadStatusCheckProcessor = null;
            }
        }

        public void ResetCheckStatus()
        {
            if (this.m_threadStatusCheckProcessor != null)
            {
                // Restarts the polling thread's wait. DaServer calls this after every successful
                // status query.
                this.m_threadStatusCheckProcessor.ResetProcessingThread();
            }
        }

        /// <summary>
        /// Callback for polling thread
        /// </summary>
        /// <param name="args">Arguments</param>
        private void CallbackStatusCheck(ThreadProcessor.BaseProcessEventArgs args)
        {
            if (args is ThreadProcessor.ProcessStartEventArgs)
            {
                // A non-positive interval cancels polling at start, so a thread started before the
                // interval was set does nothing.
                if (!(this.m_iKeepAliveInterval > 0))
                {
                    (args as ThreadProcessor.ProcessStartEventArgs).Cancel = true;
                }

                this.Logger.LogDebug("Starting server status checking."); 
                this.m_iQueryInteractions = 0;
            }
            else if (args is ThreadProcessor.ProcessEventArgs)
            {
                var castArgs = args as ThreadProcessor.ProcessEventArgs;

                if (castArgs.Timeout)
                {
                    // An instance marked invalid stops its own polling at the next timeout without
                    // querying the server.
                    if (this.IsInvalid)
                    {
                        castArgs.Cancel = true;
                    }
                    else if (!this.QueryStatus())
                    {
                        this.m_iQueryInteractions++;
                        Logger.LogError("Error querying server iteration: " + this.m_iQueryInteractions);

                        // A strict comparison means the failure that makes the count exceed the
                        // limit triggers the disconnect. With a limit of 2, the third failure
                        // disconnects.
                        if (this.m_iQueryInteractions > this.m_iQueryIteractionsBeforeDisconnection)
                        {
                            this.Logger.LogError("Number of iterations exceeded. Disconnecting server. ");
                            // Disconnect runs here on the polling thread. ServerNotAvailable is
                            // raised afterwards through the cancellation callback rather than
                            // directly.
                            this.Disconnect();

                            this.Logger.LogDebug("Firing ServerNotAvailable. ");
                            castArgs.Cancel = true;
                            // The notification is handed to the thread processor, which runs it as
                            // the thread is cancelled.
                            castArgs.ExecuteOnCancellation = this.OnServerNotAvailable;
                        }
                    }
                    else
                    {
                        this.Logger.LogDebug("Server status checked successfully.");
                    }
                }
            }
            else if (args is ThreadProcessor.ProcessTerminateEventArgs)
            {
                this.Logger.LogDebug("Status check exit.");
            }
        }

        /// <summary>
        /// Raises the ServerNotAvailable event.
        /// </summary>
        protected virtual void OnServerNotAvailable()
        {
            // Short pause before notifying subscribers, who run on the polling thread's
            // cancellation path.
            Thread.Sleep(10);

            if (this.ServerNotAvailable != null)
            {
                this.ServerNotAvailable(this.Server);
            }
        }

        #endregion

        /// <summary>
        /// Raises the ServerConnected event.
        /// </summary>
        /// <param name="server"></param>
        protected void OnServerConnected(Server server)
        {
            if (this.ServerConnected != null)
            {
                this.ServerConnected(server);
            }
        }

        /// <summary>
        /// Raises the ServerDisconnected object.
        /// </summary>
        /// <param name="server"></param>
        protected void OnServerDisconnected(Server server)
        {
            if (this.ServerDisconnected != null)
            {
                this.ServerDisconnected(server);
            }
        }

        /// <summary>
        /// Raises the ServerShutdown event.
        /// </summary>
        /// <param name="reason">Shutdown reason</param>
        /// <param name="name">Server name</param>
        protected void OnServerShutdown(string reason, string name)
        {
            if (this.ServerShutdown != null)
            {
                this.ServerShutdown(reason, name);
            }
        }

        private void m_server_ServerShutdown(string reason)
        {
            // Adds the server name, which the OPC shutdown callback does not pass, before raising
            // this class's own event.
            this.OnServerShutdown(reason, this.m_server.Name);
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes of the Server object.
        /// </summary>
        public void Dispose()
        {
            if (this.m_server != null)
            {
                //if not network problem.
                try
                {
                    // After a network error the handler is left attached and the disconnect is
                    // skipped. The server is still disposed further down.
                    if (!this.NetworkErrorDetected)
                    {
                        //double check that the event gets removed
                        try
                        {
                            if (this.m_shutDownHandler != null)
                                this.m_server.ServerShutdown -= this.m_shutDownHandler;
                        }
                        catch
                        {
                        }
                    }

                    // Polling is stopped before Disconnect and Dispose so the callback cannot
                    // query a server that is being torn down.
                    this.StopCheckStatus();
                    this.Logger.LogDebug(this.Source + "Server status checking stopped.");

                    if (!this.NetworkErrorDetected)
                    {
                        if (this.m_server.IsConnected)
                        {
                            this.m_server.Disconnect();
                        }
                    }

                    this.m_server.Dispose();
                }
                catch (Exception e)
                {
                    OpcExceptionHelper.HandleOpcException(String.Empty, e);
                }

                // Logged even when teardown threw, because the exception is handled above.
                this.Logger.LogDebug(this.Source + "Server instance disposed.");
            }
            else
            {
                this.Logger.LogDebug(this.Source + "No server instance to dispose.");
            }
        }

        #endregion

        /// <summary>
        /// Gets server properties
        /// </summary>
        /// <param name="sb">String builder to append the properties to</param>
        public virtual void GetServerProperties(StringBuilder sb)
        {
            // The server must be set before calling this method.
            sb.AppendFormat(CultureInfo.CurrentCulture, "IsConnected: {0}", this.m_server.IsConnected); sb.AppendLine();
            sb.AppendFormat(CultureInfo.CurrentCulture, "Locale: {0}", this.m_server.Locale); sb.AppendLine();
            sb.AppendFormat(CultureInfo.CurrentCulture, "Name: {0}", this.m_server.Name); sb.AppendLine();

            string supportedLocales = "";
            if (this.m_server.SupportedLocales != null)
            {
                // Locales are separated by semicolons, for example "en-US;de-DE". A null list is
                // written as empty.
                supportedLocales = String.Join(";", this.m_server.SupportedLocales);
            }

            sb.AppendFormat(CultureInfo.CurrentCulture, "SupportedLocales: {0}", supportedLocales); sb.AppendLine();
            sb.AppendFormat(CultureInfo.CurrentCulture, "Url: {0}", this.m_server.Url.ToString()); sb.AppendLine();
        }

        #endregion
    }
}
