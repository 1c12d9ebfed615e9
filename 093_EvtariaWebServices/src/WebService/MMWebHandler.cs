/*
 * Wraps one configurable HTTP request handler service. It records settings passed in as name/value
 * properties, loads either an XSL-based handler or an assembly-based handler through the owning
 * main module, and forwards HTTP requests to that handler. Init and Exit drive the lifecycle and
 * set a status, which ServiceHealth and the localized status strings report. When loading fails
 * for a reason other than licensing, Init restores the handler files from the database and retries
 * once. Each service has its own trace logger, whose format follows the main module and whose
 * files sit in a subdirectory named after the service. Handler metadata can be read even while the
 * service is inactive, by loading the handler temporarily.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Web;

// Xml
using Evtaria.Xml;

// common
using Evtaria.Common.Exceptions;
using Evtaria.Common.Collections;
using Evtaria.Common.Logging;
using Evtaria.Common.Conversion;
using Evtaria.Common.CommLinks;


using Evtaria.Configuration;

using Evtaria.MessageQueuing.MSMQ;

// Messaging
using Evtaria.Modules;


using Evtaria.Web.WebRequestHandler;
using Evtaria.DataAccess.EA;
using Evtaria.Web.WebRequestHandler.EnterpriseAlert;



namespace Evtaria.Web.Services.WebService
{
    public class MMWebHandler : ICommLinkMetaProvider
    {        
		public enum ServiceStatus
		{
			OK,
			Inactive,
			InvalidWebHandler,	
			NotLicensed

        };

        #region Attributes

        /// <summary>
        /// Current lifecycle state, written only through SetServiceStatus so that StatusDescription
        /// changes with it; starts as Inactive.
        /// </summary>
        protected MMWebHandler.ServiceStatus m_Status2 = ServiceStatus.Inactive;

        private Evtaria.Common.Logging.CTraceLogger m_Logger = new Evtaria.Common.Logging.CTraceLogger();

        /// <summary>
        /// Set from outside through IsActive. Init, UpdateLogFormatAndLogDirectory and
        /// GetCommLinkMetaData read it to decide whether to load the handler and touch log files.
        /// </summary>
        private bool m_bActive = false;

        /// <summary>
        /// Handler definition from the HttpRequestHandler property. A name ending in .xsl selects
        /// the XSL handler; anything else is resolved to an assembly by the main module.
        /// </summary>
        private string m_strGenericWebHandlerDefinition = "";

        private string m_strGenericWebHandlerFileName = "";

        /// <summary>
        /// Directory of the loaded handler, taken from Path.GetDirectoryName, so it has no trailing
        /// separator until GenericWebHandlerDir adds one.
        /// </summary>
        private string m_strGenericWebHandlerDir = "";

        private string m_strGenericWebHandlerExecutionDir = "";

        private string m_strLicenseName = "";

        private string m_strName = "";


        private int m_nID = 0;

        /// <summary>
        /// Each instance gets a fresh GUID unless ServiceID is set.
        /// </summary>
        private Guid m_guidServiceID = Guid.NewGuid();

		/// <summary>
		/// Owning module that locates, loads, unloads, license-checks and restores handler files;
		/// every loading path goes through it.
		/// </summary>
		private MainModuleTemplateSupport m_MainModule;

        private Evtaria.Web.WebRequestHandler.IWebRequestHandlerBase m_GenericWebHandlerInstance = null;

        #endregion

        #region Properties

        public bool IsActive
        {
            set
            {
                this.m_bActive = value;
            }
            get
            {
                return this.m_bActive;
            }
        }

        public string Name
        {
            set
            {
                this.m_strName = value;
            }
            get
            {
                return this.m_strName;
            }
        }


        public int ID
        {
            set { m_nID = value; }
            get { return m_nID; }
        }

        public Guid ServiceID
        {
            set
            {
                this.m_guidServiceID = value;
            }
            get
            {
                return this.m_guidServiceID;
            }
        }


        public MMWebHandler.ServiceStatus Status
        {
            get
            {
                return m_Status2;
            }
        }
        private void SetServiceStatus(MMWebHandler.ServiceStatus status)
        {
            SetServiceStatus(status, "");
        }

        /// <summary>
        /// A null exception gives an empty description; otherwise the logger's formatted exception
        /// text is stored.
        /// </summary>
        private void SetServiceStatus(MMWebHandler.ServiceStatus status, Exception ex)
        {
            string strExMsg = ex == null ? "" : m_Logger.FormatExceptionLogString(ex);
            SetServiceStatus(status, strExMsg);
        }

        private void SetServiceStatus(MMWebHandler.ServiceStatus status, string strDescription)
        {
            StatusDescription = strDescription;
            m_Status2 = status;
        }



        public string StatusDescription { get; private set; }

        /// <summary>
        /// Collapses the four states into health values, with both InvalidWebHandler and
        /// NotLicensed counting as Error.
        /// </summary>
        public ServiceHealths ServiceHealth
        {
            get
            {
                switch (Status)
                {
                    case ServiceStatus.OK:                  return ServiceHealths.OK;
                    case ServiceStatus.Inactive:            return ServiceHealths.Inactive;
                    case ServiceStatus.InvalidWebHandler:   return ServiceHealths.Error;
                    case ServiceStatus.NotLicensed:         return ServiceHealths.Error;
                    default:                                return ServiceHealths.Unknown;
                }
            }
        }

        public String StatusAsString
        {
            get
            {
                return GetStatusAsString(Status);
            }
        }
        public String GetStatusAsString(MMWebHandler.ServiceStatus status)
        {
            return GetStatusAsString(status, StringTable.Culture);
        }

        public String GetStatusAsString(CultureInfo culture)
        {
            return GetStatusAsString(Status, culture);
        }

        /// <summary>
        /// Looks up the localized text for each state from the resource table in the given culture.
        /// </summary>
        public String GetStatusAsString(MMWebHandler.ServiceStatus status, CultureInfo culture)
        {
            switch (status)
            {
                case MMWebHandler.ServiceStatus.OK: return StringTable.ResourceManager.GetString("HTTPSERVER_SERVICE_STATUS_OK", culture);
                case MMWebHandler.ServiceStatus.Inactive: return StringTable.ResourceManager.GetString("HTTPSERVER_SERVICE_STATUS_INACTIVE", culture);
                case MMWebHandler.ServiceStatus.InvalidWebHandler: return StringTable.ResourceManager.GetString("HTTPSERVER_SERVICE_STATUS_INVALID_WEB_REQUEST_HANDLER", culture);
                case MMWebHandler.ServiceStatus.NotLicensed: return StringTable.ResourceManager.GetString("HTTPSERVER_SERVICE_STATUS_WEB_REQUEST_HANDLER_NOT_LICENSED", culture);
                default: return Status.ToString();
            }
        }        


        public CTraceLogger Logger
        {
            get
            {
                return m_Logger;
            }            
        }

        /// <summary>
        /// Message master proxy
        /// </summary>
        public MessageMasterProxy MessageMasterProxy
        {
            get
            {
                // Reads through the main module passed to the constructor, so this throws if that
                // module was null.
                return m_MainModule.MessageMasterProxy;
            }
        }		

        public Evtaria.Web.WebRequestHandler.IWebRequestHandlerBase GenericWebHandlerInstance
        {
            get
            {
                return m_GenericWebHandlerInstance;
            }
            internal set
            {
                m_GenericWebHandlerInstance = value;
            }
        }

        public string GenericWebHandlerDefinition
        {
            get
            {
                return m_strGenericWebHandlerDefinition;
            }
            set
            {
                m_strGenericWebHandlerDefinition = value;
            }
        }
        
        public string GenericWebHandlerFileName
        {
            get
            {
                return m_strGenericWebHandlerFileName;
            }
        }

        /// <summary>
        /// Appends a directory separator once and stores it back into the field, so callers can
        /// concatenate a file name directly. For example, a handler at C:\h\x.dll gives the field
        /// C:\h, which is returned as C:\h\. An empty value stays empty.
        /// </summary>
        public string GenericWebHandlerDir
        {
            get
            {
                if (!string.IsNullOrEmpty(m_strGenericWebHandlerDir))
                {                    
                    if (!m_strGenericWebHandlerDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        m_strGenericWebHandlerDir += Path.DirectorySeparatorChar.ToString();
                }
                return m_strGenericWebHandlerDir;
            }
        }

        public string GenericWebHandlerExecutionDir
        {
            get
            {
                if (!string.IsNullOrEmpty(m_strGenericWebHandlerExecutionDir))
                {                    
                    if (!m_strGenericWebHandlerExecutionDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        m_strGenericWebHandlerExecutionDir += Path.DirectorySeparatorChar.ToString();
                }
                return m_strGenericWebHandlerExecutionDir;
            }
            internal set
            {
                m_strGenericWebHandlerExecutionDir = value;
            }

        }

        public string LicenseName
        {
            get
            {
                // Returns null when no handler is loaded. A handler implementing ILicensed is
                // checked before the XSL handler type, and other handlers have no license name.
                if (m_GenericWebHandlerInstance == null)
                    return null;
                if (m_GenericWebHandlerInstance is ILicensed)
                    return (m_GenericWebHandlerInstance as ILicensed).LicenseName;
                else if (m_GenericWebHandlerInstance is WebRequestHandlerXSL)
                    return (m_GenericWebHandlerInstance as WebRequestHandlerXSL).LicenseName;
                else
                    return null;
            }
        }

        #endregion


        #region Constructor, Destructor

		/// <param name="webInterfaceManager"></param>
        public MMWebHandler(MainModuleTemplateSupport webInterfaceManager)
        {            
            m_MainModule = webInterfaceManager;
        }

        #endregion



        #region IConfigurable Members

        /// <summary>
        /// Status is always left empty here; the current status text comes from
        /// GetDynamicProperties.
        /// </summary>
        public NameValueCollection GetProperties()
        {
            NameValueCollection colProperties = new NameValueCollection() 
                                                        {
                                                            { "HttpRequestHandler", m_strGenericWebHandlerDefinition },                                                            
                                                            { "Status", ""},
                                                            { "LoggingLevel", ((int)Logger.LoggingLevel).ToString() },
                                                            { "HttpRequestHandlerDirectory", GenericWebHandlerDir },
                                                         };
            return colProperties;
        }

        /// <param name="colProperties"></param>
        public bool SetProperties(NameValueCollection colProperties)
        {                        
            // If LoggingLevel is missing or not an integer, TryParse sets the level to 0, which
            // turns logging and trace off. A level of 1 enables trace as well as logging.
            int nLoggingLevel = (int)m_MainModule.Logger.LoggingLevel;

            string strLoggingLevel = colProperties["LoggingLevel"];
            int.TryParse(strLoggingLevel, out nLoggingLevel);                                            

            m_Logger.EnableLogging = nLoggingLevel > 0;
            m_Logger.EnableTrace = (nLoggingLevel == 1);

            // Levels above 0 are mapped onto ELoggingLevel, with DEBUG passed as the default
            // value.
            if (nLoggingLevel > 0)
                m_Logger.LoggingLevel = (CTraceLogger.ELoggingLevel)Evtaria.Common.Conversion.EnumHelper.ParseToEnum(typeof(CTraceLogger.ELoggingLevel), nLoggingLevel.ToString(), CTraceLogger.ELoggingLevel.DEBUG);

            // Only the handler definition is taken; HttpRequestHandlerDirectory is not read back,
            // because the directory is worked out when the handler loads.
            m_strGenericWebHandlerDefinition = colProperties["HttpRequestHandler"];

            return true;
        }

        #endregion


        #region Service relevant methods

        /// <param name="bThrow"></param>
		public bool Init(bool bThrow)
		{
			// An inactive service loads nothing and reports success with status Inactive.
			if (!this.IsActive)
			{
				SetServiceStatus(ServiceStatus.Inactive);
				return true;
			}

			// Logger paths are set before loading, so load errors go to the service's own log.
			UpdateLogFormatAndLogDirectory();

			try
			{
                LoadGenericWebHandler();

				SetServiceStatus(ServiceStatus.OK);
			}
			catch (Exception exp)
			{
				// License failures are final: no restore from the database is tried.
				if (exp is LicenseRestrictionException)
				{	
					Logger.LogError(this, "LoadGenericWebHandler", Name, Logger.FormatExceptionLogString(exp));	
					SetServiceStatus(ServiceStatus.NotLicensed, exp);
				}
				else
				{
					Logger.LogError(this, "LoadGenericWebHandler", Name, "Error loading web handler. Trying to restore from database...");
					try 
					{
                        // Other failures get one retry after the main module restores the handler
                        // files from the database. If the retry also fails, the status records the
                        // first exception, not the retry's.
                        m_MainModule.RestoreWebHandlerFilesFromDatabase(this);
                        LoadGenericWebHandler();
						SetServiceStatus(ServiceStatus.OK);
					}
					catch (Exception)
					{
						Logger.LogError(this, "LoadGenericWebHandler", Name, Logger.FormatExceptionLogString(exp));	
                        SetServiceStatus(ServiceStatus.InvalidWebHandler, exp);

                        if (bThrow)
                        {                            
                            throw exp;
                        }
                    }
				}

                // With bThrow, the original exception is rethrown whenever the status is not OK
                // after handling, which covers the license case. Without bThrow, the failure shows
                // only in Status and the log, and Init still returns true.
                if (bThrow && Status != ServiceStatus.OK)
                {                        
                    throw exp;
                }
			}

            return true;
		}
		

        /// <param name="bThrow"></param>
		public bool Exit(bool bThrow)
		{
			try
			{				
				UnloadGenericWebHandler();

				SetServiceStatus(ServiceStatus.Inactive);
			}
			catch (Exception exp)
			{
                // With bThrow false, the error is logged and the status becomes InvalidWebHandler
                // instead of Inactive.
                if (bThrow)
                {
                    throw exp;
                }

				Logger.LogError(this, "UnloadGenericWebHandler", Name, Logger.FormatExceptionLogString(exp));
				SetServiceStatus(ServiceStatus.InvalidWebHandler, exp);
			}

			return true;
        }

        #endregion


		public NameValueCollection GetDynamicProperties()
        {
            NameValueCollection colProperties = new NameValueCollection() 
                                                        {
                                                            { "Status", StatusAsString }, 
                                                            { "HttpRequestHandlerDirectory", GenericWebHandlerDir }, 
                                                        };
            return colProperties;
        }

		/// <summary>
		/// Moves this service's log into a subdirectory of the main module's log directory named
		/// after the service, and copies the main module's log format. For example, LoggingDir
		/// C:\logs\ and Name Web1 give C:\logs\Web1\Web1_srv.log. Logging is switched off during
		/// the change and restored to its earlier on/off state on every return path.
		/// </summary>
		public bool UpdateLogFormatAndLogDirectory()
		{
			// Inactive services keep their logger unchanged and report success.
			if (!m_bActive)
				return true;


			bool bOldEnableLogging = Logger.EnableLogging;
			string strOldLogFile = Logger.LoggingDir;
            Logger.EnableLogging = false;
                

            // format:
            Logger.LogFormat = m_MainModule.Logger.LogFormat;


            // location:
            string strLogDir = m_MainModule.Logger.LoggingDir + Name;            
            // Directory creation errors are ignored; a directory that cannot be used shows up as
            // SetLogFilePath failing below.
            try
            {
                if (!Directory.Exists(strLogDir))
                    Directory.CreateDirectory(strLogDir);
            }
            catch { }
            strLogDir += Path.DirectorySeparatorChar;

            string strLogFilePaths = strLogDir + Name + "_srv.log";
            // If the new path cannot be set, the old logging directory plus Name.log is tried when
            // one was set, nothing is moved, and false is returned.
            if (!Logger.SetLogFilePath(strLogFilePaths, true))
            {   // fallback solution
                if(!string.IsNullOrEmpty(strOldLogFile))
                {
                    strLogFilePaths = strOldLogFile + Name + ".log";
                    Logger.SetLogFilePath(strLogFilePaths, true);
                }
                Logger.EnableLogging = bOldEnableLogging;
                return false;
            }
             
            // move old .log files to the new destination:            
            CTraceLogger.MoveLogFiles(strOldLogFile, strLogDir);
            
            Logger.EnableLogging = bOldEnableLogging;

			return true;
		}

        #region Web Request Handler

        /// <summary>
        /// Resolves the handler definition to a file and creates the handler instance. It then
        /// names the instance after the service, gives it this service's logger, and has the main
        /// module verify its license. Finally, it applies the handler's configuration file if the
        /// handler is IConfigurable.
        /// </summary>
        public void LoadGenericWebHandler()
        {
            string strAssemblyPath = "";

            // A null definition cannot be loaded; an empty one falls through to the assembly
            // lookup below.
            if (m_strGenericWebHandlerDefinition == null)
                throw new ApplicationException(StringTable.ERROR_NO_WEBHANDLER_FILE);


            // The .xsl test ignores case and surrounding spaces, so Report.XSL also selects the
            // XSL handler; its path is the main module's handler directory plus the definition
            // text.
            if (m_strGenericWebHandlerDefinition.Trim().ToLower().EndsWith(".xsl"))
            {   // load xsl webhandler.......
                strAssemblyPath = m_MainModule.GenericWebHandlerDir + m_strGenericWebHandlerDefinition;
                m_strGenericWebHandlerDir = Path.GetDirectoryName(strAssemblyPath);
                m_strGenericWebHandlerFileName = Path.GetFileName(strAssemblyPath);
                LoadGenericWebHandlerXSL();
            }
            else
            {
                // A null path from the main module means the definition does not name a known
                // handler assembly.
                strAssemblyPath = m_MainModule.FindAssemblyPathOfGenericHandler(this);
                if (strAssemblyPath == null)
                    throw new ApplicationException(String.Format(StringTable.ERROR_WEBHANDLER_INVALID, m_strGenericWebHandlerDefinition));

                m_strGenericWebHandlerDir = Path.GetDirectoryName(strAssemblyPath);
                m_strGenericWebHandlerFileName = Path.GetFileName(strAssemblyPath);

                LoadGenericWebHandlerFromAssembly();
            }

            // Both load paths must leave GenericWebHandlerInstance set, since these lines
            // dereference it.
            m_GenericWebHandlerInstance.Name = Name;
            m_GenericWebHandlerInstance.Logger = Logger;
            

            // load license information
            m_MainModule.VerifyLicenseOfWebHandler(this);
            
           
            // Load configuration from config file
            if (m_GenericWebHandlerInstance is IConfigurable)
            {   
				Logger.LogDebug(this, "LoadGenericWebHandler", m_GenericWebHandlerInstance.Name, "Configure generic web handler");

                // Configuration errors do not fail the load. They are reported as a warning info
                // message through the message master proxy, and the handler stays loaded without
                // configuration.
                try
                {
                    // GenericWebHandlerDir supplies the trailing separator, so the config file
                    // name is joined directly.
                    string strConfigFile = GenericWebHandlerDir;
                    strConfigFile += ((m_GenericWebHandlerInstance as IConfigurable).ConfigFileName);

                    CXMLMessage xmlMessage = new CXMLMessage();

                    if (!xmlMessage.LoadFromFile(strConfigFile))
                        throw new ApplicationException(String.Format(StringTable.ERROR_WEBHANDLER_CONFIGFILE, strConfigFile));


                    NameValueCollection colProperties = new NameValueCollection();
                    // Selects every param element under the mm_config elements whose group
                    // attribute equals the handler's ConfigGroup, beneath the mm_message root.
                    XmlNodeList listConfigNodes = xmlMessage.GetXmlDocument().SelectNodes("mm_message/mm_config[@group=\"" + (m_GenericWebHandlerInstance as IConfigurable).ConfigGroup + "\"]/param");
                   
                    // Go through properties
                    foreach (XmlNode configNode in listConfigNodes)
                    {
                        // Params without a name attribute, or with an empty name, are skipped. A
                        // missing value element gives an empty string, and a repeated name is
                        // added again, which NameValueCollection keeps under one key.
                        XmlAttribute xmlName = configNode.Attributes["name"];                        
                        string strKey = "";
                        if (xmlName != null && xmlName.Value != null)
                            strKey = xmlName.Value;

                        if (strKey.Length != 0)
                        {                            
                            XmlNode xmlValue = configNode.SelectSingleNode("value");
                            string strValue = "";

                            if (xmlValue != null)
                                strValue = xmlValue.InnerText;

                            colProperties.Add(strKey, strValue);
                        }
                    }


                    (m_GenericWebHandlerInstance as IConfigurable).SetProperties(colProperties);
                }
                catch (Exception exp)
                {
                    m_MainModule.MessageMasterProxy.SendInfoMessage(m_GenericWebHandlerInstance, null, "warning", String.Format(StringTable.ERROR_WEBHANDLER_CONFIGURE, m_GenericWebHandlerInstance.Name, exp.Message), Evtaria.Xml.InfoMessages.ErrorCodes.Modules.ConfigError);
                }                                
            }
        }

        public void LoadGenericWebHandlerXSL()
        {
            WebRequestHandlerXSL gwh = new WebRequestHandlerXSL();
            // GenericWebHandlerDir and GenericWebHandlerFileName are set by LoadGenericWebHandler
            // just before this call, so it must run after them.
            gwh.LoadXSL(GenericWebHandlerDir + GenericWebHandlerFileName);
            GenericWebHandlerInstance = gwh;
        }

        public void LoadGenericWebHandlerFromAssembly()
        {
            m_MainModule.LoadGenericWebHandlerFromAssembly(this);
        }

        /// <summary>
        /// Nothing happens without a loaded instance or a definition. An XSL handler is simply
        /// dropped, while an assembly handler is first unloaded through the main module.
        /// </summary>
        public void UnloadGenericWebHandler()
        {            
            if (GenericWebHandlerInstance == null)
                return;


            if (m_strGenericWebHandlerDefinition == null)
                return;


            if (m_strGenericWebHandlerDefinition.Trim().ToLower().EndsWith(".xsl"))
            {
                GenericWebHandlerInstance = null;
                return;
            }

            m_MainModule.UnloadGenericWebHandlerAssembly(this);
            GenericWebHandlerInstance = null;
            
        }

        /// <param name="httpContext"></param>
        public void ProcessRequest(HttpContext httpContext)
        {
			// Handlers implementing IWebRequestHandler get the plain proxy. An IEAEventProvider is
			// used only when the proxy also supports IMessageMasterProxyEA. Any other case,
			// including no loaded handler, throws.
			if (GenericWebHandlerInstance != null)
			{
				if (GenericWebHandlerInstance is IWebRequestHandler)
				{
					(GenericWebHandlerInstance as IWebRequestHandler).ProcessRequest((IMessageMasterProxy)this.MessageMasterProxy, httpContext);
					return;
				}
				else if (GenericWebHandlerInstance is IEAEventProvider &&
						 this.MessageMasterProxy is IMessageMasterProxyEA)
				{
					(GenericWebHandlerInstance as IEAEventProvider).ProcessRequest((IMessageMasterProxyEA)this.MessageMasterProxy, httpContext);
					return;
				}
			}			
			throw new ApplicationException(StringTable.HTTPSERVER_SERVICE_STATUS_INVALID_WEB_REQUEST_HANDLER);
        }

		#endregion


		#region ICommLinkMetaProvider Members

		/// <summary>
		/// returns comm link meta information.
		/// Information about 
		///		- properties (key, values, tooltips, readonly etc.)
		///		- the displayed properties (names, order etc.)
		///		- creation and editing dialogs
		/// </summary>
		/// <returns></returns>
		public CommLinkMetaData GetCommLinkMetaData()
		{
			// An inactive service loads the handler just for this call, ignoring load errors, and
			// unloads it afterwards, so the handler's metadata is available without activating the
			// service.
			CommLinkMetaData oCommLinkMetaData = null;

			//
			// load server, if not yet loaded
			//
			if (!m_bActive)
			{
				try 
				{
                    LoadGenericWebHandler();
				}				
				catch{}
			}

			// Null when loading failed or nothing is loaded; handlers that are not
			// ICommLinkMetaProvider also give null.
			if (m_GenericWebHandlerInstance == null)
				return null;

            if (m_GenericWebHandlerInstance is ICommLinkMetaProvider)
                oCommLinkMetaData = (m_GenericWebHandlerInstance as ICommLinkMetaProvider).GetCommLinkMetaData();

			//
			// unload again, if not explicity activated
			//
			if (!m_bActive)
			{
                UnloadGenericWebHandler();
			}

			return oCommLinkMetaData;
		}

		public string Description
		{
			get
			{
				// Reading Description on an inactive service therefore loads and unloads the
				// handler each time.
				CommLinkMetaData oCommLinkMetaData = GetCommLinkMetaData();
				if (oCommLinkMetaData != null)
					return oCommLinkMetaData.Description;
				else
					return "";
			}
		}
       

		#endregion        
        #region Query methods

        /// <param name="httpContext"></param>
        public bool CanHandleRequest(HttpContext httpContext)
        {
            // Requests are claimed only by a loaded handler that implements IHttpRequestMatcher;
            // all others answer false.
            if (m_GenericWebHandlerInstance == null)
                return false;

            if (m_GenericWebHandlerInstance is IHttpRequestMatcher)
                return (m_GenericWebHandlerInstance as IHttpRequestMatcher).CanHandleRequest(httpContext);
			
			return false;
        }

        #endregion        
    }
}
