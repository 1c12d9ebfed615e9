/*
 * Keeps one process-wide snapshot of the module's settings, license data, component list and media
 * types, loaded from the ComponentManager on a background thread and read by the web UI through
 * locked getters. The constructor starts a loop that loads the data in two stages and then waits
 * up to 90 seconds, or until woken, before checking again. Server-pushed setting changes and
 * explicit Reinitialize calls set a shared flag and an event that make the loop start over. The
 * state enum and the shared Settings object are what readers and the loader use to coordinate,
 * while Dispose stops the loop and releases the ComponentManager.
 */
using Evtaria.Common;
using Evtaria.Common.Definitions;
using Evtaria.Common.ExceptionHandling;
using Evtaria.Common.Licensing;
using Evtaria.Common.Logging;
using Evtaria.Common.ModuleSettings;
using Evtaria.Configuration;
using Evtaria.Configuration.Components;
using Evtaria.Tenants;
using Evtaria.Web;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Dashboard;
using Evtaria.Web.UI.License;
using Evtaria.Web.UI.Policies;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;

namespace Evtaria.Web.UI.Modules
{
    /// <summary>
    /// Lazily created singleton; every caller gets the same instance until Dispose clears it, after
    /// which the next Instance access builds a new one and starts a new loader thread.
    /// </summary>
    public class ComponentManagerProxy : IDisposable
    {
        #region Member definitions

        /// <summary>
        /// Set once by Dispose; the loader loop sees it as index 1 of its WaitAny and exits.
        /// </summary>
        private ManualResetEvent m_eventStop = new ManualResetEvent(false);
        /// <summary>
        /// Wakes the loader loop early; it is reset at the start of each pass, so only signals
        /// raised during or after that pass cause another immediate pass.
        /// </summary>
        private ManualResetEvent m_eventRetryInitialize = new ManualResetEvent(false);
        /// <summary>
        /// Timeout passed to most ComponentManager calls during the basic load.
        /// </summary>
        private TimeSpan m_tsInitialization = new TimeSpan(0, 0, 60);
        /// <summary>
        /// Many components can only get this information if they are running and remoted. So we need more time here.
        /// </summary>
        private TimeSpan m_tsInitializationLong = new TimeSpan(0, 0, 90);
        /// <summary>
        /// Serves two purposes in milliseconds: the idle wait between loader passes, and the window
        /// after StartTime during which IsStartingUp can report true.
        /// </summary>
        private int m_nInitializationSleepInterval = 90000;

        /// <summary>
        /// Held while the basic settings are fetched and the Initializing state is set.
        /// </summary>
        private object m_objLockInitialization = new object();
        /// <summary>
        /// Guards the Settings reference and the data it holds; every public getter takes it, so
        /// readers never see Settings replaced halfway through a check.
        /// </summary>
        private object m_objLockSettings = new object();
        /// <summary>
        /// Set by Reinitialize or a server push; the loader checks it between remote calls and, at
        /// the start of the next pass, resets State to Uninitialized and clears it.
        /// </summary>
        private bool m_bReinitialize = false;

        private ComponentManager.ModuleSettingsUpdatedDelegate m_moduleSettingsUpdatedHandler = null;

        private Thread m_threadInitialize = null;

        private bool m_bDebuggingEnabled = false;

        #endregion

        #region Public properties

        /// <summary>
        /// Progresses None, Uninitialized, Initializing, then BasicSettingsInitialized and
        /// AdditionalSettingsInitialized; Initialize relies on this order by comparing with "&lt;".
        /// </summary>
        private ProxyStates State { get; set; }

        private DateTime? m_datLastUpdate = null;
        /// <summary>
        /// UTC time when Settings was last replaced or its extended values were filled in; null
        /// until the first load attempt completes.
        /// </summary>
        public DateTime? LastUpdate
        {
            get { return m_datLastUpdate; }
            private set { m_datLastUpdate = value; }
        }


        /// <summary>
        /// True only while both hold: less than 90000 ms have passed since StartTime and the
        /// extended settings are not yet loaded. For example, 30 s after start in
        /// BasicSettingsInitialized gives true; 95 s after start gives false whatever the state.
        /// </summary>
        public bool IsStartingUp
        {
            get
            {
                TimeSpan tsDifference = DateTime.UtcNow.Subtract(StartTime);
                return (tsDifference.TotalMilliseconds <= m_nInitializationSleepInterval && State != ProxyStates.AdditionalSettingsInitialized);
            }
        }

        /// <summary>
        /// Captured once when the type is initialized, so a new instance after Dispose still
        /// measures from the first start.
        /// </summary>
        public static DateTime StartTime { get; } = DateTime.UtcNow;

        private CTraceLogger Logger => WebDiagnostics.Current.Logger;
        private ProxySettings Settings { get; set; } = null;
        #endregion

        #region Singleton pattern members

        /// <summary>
        /// Internal object synchronization (in multithreaded environments)
        /// </summary>
        private static object m_objLockInstance = new object();

        private static ComponentManagerProxy m_instance = null;
        /// <summary>
        /// The lock makes creation happen once even when several requests arrive together.
        /// </summary>
        public static ComponentManagerProxy Instance
        {
            get
            {
                lock (m_objLockInstance)
                    if (m_instance == null)
                        m_instance = new ComponentManagerProxy();
                return m_instance;
            }
        }

        #endregion

        /// <summary>
        /// Everything the loader fetches in one pass; a new object is built on each basic load and
        /// swapped in whole.
        /// </summary>
        class ProxySettings
        {
            public ProxySettings()
            {
                // -1 marks the value as not yet retrieved; GetLicensedCALs returns the same value
                // when nothing is loaded.
                LicensedCALs = -1;
            }

            public long LicensedCALs { get; set; }

            public ComponentManager CompMan { get; set; }

            public ModuleSettings ModuleSettings { get; set; }

            public ModuleLicense License { get; set; }

            public Dictionary<string, ComponentInformation> Components { get; set; }

            public Dictionary<string, ComponentInformation> LicensedComponents { get; set; }

            public Dictionary<string, ComponentInformation> LicensedAndLoadedComponents { get; set; }

            public List<MediaType> MediaTypes { get; set; }

            public List<MediaType> MediaTypesLicensedAndLoaded { get; set; }

            public ModuleLicense OMSLicenseInfo { get; set; }

            public LicenseInfo LicenseInfo { get; set; }
        }

        /// <summary>
        /// Numeric order matters: Initialize treats any value below BasicSettingsInitialized as
        /// needing a full load.
        /// </summary>
        enum ProxyStates
        {
            None = 0,
            Uninitialized,
            InitializationFailed,
            Initializing,
            BasicSettingsInitialized,
            AdditionalSettingsInitialized
        }

        /// <summary>
        /// Private so creation goes only through Instance; it wires up static ComponentManager
        /// settings and the push handler before starting the loader thread, so the first pass
        /// already runs with them in place.
        /// </summary>
        private ComponentManagerProxy()
        {
            if (State != ProxyStates.None)
                // Proxy has already been initialized
                return;

            State = ProxyStates.Uninitialized;

            // Uses the context of whichever request first touched Instance; it is null if the
            // first access happens outside a request.
            ComponentManager.CurrentHttpContext = HttpContext.Current;
            ComponentManager.SetModuleInformation(typeof(BasePage));

            ConfigManager.DumpComponentMessages = ApplicationSettings.ConfigManagerDumpComponentMessages;
            ConfigManager.DumpComponentMessagesDirectory = ApplicationSettings.ConfigManagerDumpComponentMessagesDir;

            m_moduleSettingsUpdatedHandler = new ComponentManager.ModuleSettingsUpdatedDelegate(ComponentManager_ModuleSettingsUpdated);
            ComponentManager.ModuleSettingsUpdated += m_moduleSettingsUpdatedHandler;

            // Exact, case-sensitive match on "true"; any other value leaves file debugging off.
            m_bDebuggingEnabled = ConfigurationManager.AppSettings["ConfigurationManagerProxy"] == "true";

            // The loader runs on its own thread so the first request does not block on the remote
            // calls, which can take minutes when retries happen.
            m_threadInitialize = new Thread(new ThreadStart(RunInitialization));
            m_threadInitialize.Start();
        }

        ~ComponentManagerProxy()
        {
            Dispose();
        }

        #region Public methods

        /// <summary>
        /// Also run from the finalizer; each step checks its field first, so a second call skips
        /// work already done.
        /// </summary>
        public void Dispose()
        {
            if (m_threadInitialize != null)
            {
                try
                {
                    m_eventStop.Set();
					Debug("Disposing...");
                    // The ComponentManager is only disposed when the loader thread finished within
                    // 1 s, so it is not torn down while a pass may still be using it.
                    if (m_threadInitialize.Join(1000))
                    {
                        lock (m_objLockSettings)
                        {
                            if (Settings != null)
                            {
                                // the component manager might still access the database sometimes
                                // and disposing it means to shut down the database manager
                                // which in turn might kill a databse process, that might collide with the attempt to
                                // shut down the componentmanager.
                                if (Settings.CompMan != null)
                                    Settings.CompMan.Dispose();
                                Settings.CompMan = null;
                            }
                        }
                        Debug("Thread disposed.");
                    }
                    else
                        Debug("Thread was not completed cleanly.");
                }
                catch (Exception) { }
                // Cleared even if the join timed out, so a repeat Dispose does not wait again.
                m_threadInitialize = null;
            }

            if (m_moduleSettingsUpdatedHandler != null)
            {
                ComponentManager.ModuleSettingsUpdated -= m_moduleSettingsUpdatedHandler;
                m_moduleSettingsUpdatedHandler = null;
            }

            // Only clears the singleton if it still points to this object, so disposing an old
            // instance does not drop a newer one.
            lock (m_objLockInstance)
                if (m_instance == this)
                    m_instance = null;
            Debug("Dispose complete.");
        }

        /// <summary>
        /// After this, the getters return null, false or -1 until the loader stores a new Settings
        /// object.
        /// </summary>
        public void ClearSettings()
        {
            lock (m_objLockSettings)
            {
                Settings = null;
            }
        }

        /// <summary>
        /// Clears the cached data, asks the loader to start over, and optionally blocks until data
        /// is back. If nWaitInterval is 3000, it checks IsServerAvailable about every 500 ms and
        /// gives up after roughly 3 s; a null interval returns at once.
        /// </summary>
        public void Reinitialize(int? nWaitInterval)
        {
            // Cleared first so requests stop seeing the old data while the reload is pending.
            ClearSettings();

            m_bReinitialize = true;
            m_eventRetryInitialize.Set();

            if (nWaitInterval != null)
            {
                // Wait at most the given interval for the server to be reinitialized
                DateTime datStart = DateTime.Now;
                // Uses local time only to measure elapsed time; the loop ends as soon as module
                // settings are stored again.
                while (!IsServerAvailable() && DateTime.Now.Subtract(datStart).TotalMilliseconds < (int)nWaitInterval)
                    Thread.Sleep(500);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Runs until the stop event is set. After each pass it waits up to 90 s; a retry signal or
        /// a timeout leads to another pass. An exception is logged and skips that wait, so the next
        /// pass begins right away.
        /// </summary>
        private void RunInitialization()
        {
            while (true)
            {
                try
                {
                    Debug("Initializing components...");
                    // Reset before the pass, so a signal raised during the pass (see
                    // CheckIfShouldReinitialize) survives and makes the wait below return
                    // immediately.
                    m_eventRetryInitialize.Reset();

                    // Going back to Uninitialized makes Initialize do a full load again, even if
                    // the previous load had completed.
                    if (m_bReinitialize)
                    {
                        lock (m_objLockSettings)
                        {
                            State = ProxyStates.Uninitialized;
                        }
                        m_bReinitialize = false;
                    }

                    Initialize();

                    // Index 0 (retry) and a timeout both fall through to another pass; only index
                    // 1, the stop event, ends the thread.
                    if (WaitHandle.WaitAny(new WaitHandle[] { m_eventRetryInitialize, m_eventStop }, m_nInitializationSleepInterval) == 1)
                    {
                        Debug("Shutting down component manager proxy initialization.");
                        break;
                    }
                }
                catch (Exception e)
                {
                    Debug(string.Format("Error running initialization: {0}", ExceptionHelper.GetExceptionAsText(e)));
                }
            }
        }

        /// <summary>
        /// Runs in stages depending on State. Below BasicSettingsInitialized it fetches the basic
        /// data into a fresh object and publishes it. Once basic data is in place, it fetches the
        /// extended values. When everything is loaded, later passes only log until a
        /// reinitialization resets the state.
        /// </summary>
        private void Initialize()
        {
            Debug("Initializing...");
            // Guards against a second overlapping pass; normally only the loader thread calls
            // this.
            if (State == ProxyStates.Initializing)
            {
                Debug("Already initializing.");
                return;
            }

            // Covers None, Uninitialized and InitializationFailed, so a failed load is retried in
            // full on the next pass.
            if (State < ProxyStates.BasicSettingsInitialized)
            {
                try
                {
                    ComponentManager compMan = ComponentManager.GetInstance();
                    if (compMan == null)
                    {
                        LogError("ComponentManagerProxy.Initialize", "ComponentManager is null");
                        return;
                    }

                    ProxySettings tempSettings = new ProxySettings();

                    // State becomes Initializing here so the push handler only sets the flag and
                    // the running fetch notices it.
                    lock (m_objLockInitialization)
                    {
                        State = ProxyStates.Initializing;

                        tempSettings.CompMan = compMan;
                        // InitializeSettings may already have set InitializationFailed or
                        // BasicSettingsInitialized itself; the check keeps those values and only
                        // replaces a leftover Initializing.
                        if (!InitializeSettings(compMan, tempSettings, "Initialize()") && State == ProxyStates.Initializing)
                            State = ProxyStates.InitializationFailed;
                    }

                    // The fetched object is published even after a failed load, so data that did
                    // arrive (for example module settings) is visible to the getters.
                    lock (m_objLockSettings)
                    {
                        Settings = tempSettings;
                        LastUpdate = DateTime.UtcNow;
                    }
                }
                catch (Exception ex)
                {
                    LogError("ComponentManagerProxy.Initialize()", string.Format("Error getting settings: {0}", Logger.FormatExceptionLogString(ex)));
                    State = ProxyStates.InitializationFailed;
                }
                finally
                {
                    //Refresh ApplicationsSettings LoggingDir empty or not, so we can log to the project directory
                    ApplicationSettings.LoggingDir = Logger.LoggingDir;
                }
            }

            // Also reached on later passes if an earlier extended fetch failed, so only the
            // extended part is retried.
            if (State == ProxyStates.BasicSettingsInitialized)
            {
                try
                {
                    ComponentManager compMan = ComponentManager.GetInstance();
                    if (compMan == null)
                    {
                        LogError("ComponentManagerProxy.Initialize", "ComponentManager is null");
                        return;
                    }
                    InitializeExtendedSettings(compMan, "Initialize()");
                }
                catch (Exception ex)
                {
                    LogError("ComponentManagerProxy.Initialize()", string.Format("Error getting extended settings: {0}", Logger.FormatExceptionLogString(ex)));
                }
            }

            // Once in this state, passes every 90 s do nothing more until a reinitialization
            // resets State.
            if (State == ProxyStates.AdditionalSettingsInitialized)
            {
                Debug("Initialized.");
            }
        }

        private void Debug(string strMessage)
        {
            Logger.LogDebug("ComponentManagerProxy", strMessage);
        }

        /// <summary>
        /// Writes a timestamped line to a fixed log file, and only when the appSetting enabled
        /// debugging; any write error is ignored.
        /// </summary>
        private void Debug(string strMessage, bool bLogToDebugWindow)
        {
            if (!m_bDebuggingEnabled)
                return;

            try
            {
                using (StreamWriter sw = new StreamWriter(@"C:\Program Files (x86)\Enterprise Alert\Logs\Webportal\ComponentManagerProxy.log", true, Encoding.UTF8))
                {
                    strMessage = string.Format("{0}: {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), strMessage);
                    sw.WriteLine(strMessage);
                }
            }
            catch { }
        }

        private void LogError(string strMessage)
        {
            Logger.LogError(strMessage);
        }

        private void LogError(string strSource, string strMessage)
        {
            Logger.LogError(strSource, strMessage);
        }

        /// <summary>
        /// Reacts only to settings pushed from the server. If a load is running it just sets the
        /// flag, and the running load picks it up at its next check; otherwise it also wakes the
        /// loader so it starts a full reload.
        /// </summary>
        private void ComponentManager_ModuleSettingsUpdated(ComponentManager compMan, EventArgs e)
        {
            var args = e as ComponentManager.ModuleSettingsUpdatedEventArgs;
            if (!args.IsPushedFromServer)
                return;

            Debug("Module settings have been pushed from the server.");
            // Setting the event here would be lost when the next pass resets it; the running load
            // re-signals through CheckIfShouldReinitialize instead.
            if (State == ProxyStates.Initializing)
            {
                m_bReinitialize = true;
                Debug("Initialization is already in process. Server push settings will be reprocessed on the next round.");
                return;
            }
            Debug("Triggering a reinitialization");
            m_bReinitialize = true;
            m_eventRetryInitialize.Set();
        }

        /// <summary>
        /// Fills tempSettings step by step, in order: module settings, license, license info,
        /// components, then media types. After each remote call it checks for a pending
        /// reinitialization and stops early. It returns true and sets BasicSettingsInitialized only
        /// when every step succeeded.
        /// </summary>
        private bool InitializeSettings(ComponentManager compMan, ProxySettings tempSettings, string strFunction)
        {
            Debug("Retrieving module settings.");

            // A missing result is reported through compMan.LastError, which the error logs below
            // include.
            tempSettings.ModuleSettings = compMan.GetModuleSettings(false, m_tsInitialization);
            if (CheckIfShouldReinitialize())
                return false;
            if (tempSettings.ModuleSettings == null)
            {
                LogError(string.Format("ComponentManagerProxy.InitializeSettings ({0})", strFunction), string.Format("Error retrieving module information (null): {0}.", compMan.LastError));
                // Later failures just return false; Initialize then marks the load as failed.
                State = ProxyStates.InitializationFailed;
                return false;
            }

            Debug("Handling retrieved module settings.");
            // Applied at once, before the remaining steps, so logging and application settings
            // follow the new module settings even if a later step fails.
            HandleNewModuleSettings(compMan, tempSettings.ModuleSettings);

            Debug("Retrieving module license.");
            tempSettings.License = compMan.GetModuleLicense(false, m_tsInitialization);
            if (CheckIfShouldReinitialize())
                return false;
            if (tempSettings.License == null)
            {
                LogError(string.Format("ComponentManagerProxy.InitializeSettings ({0})", strFunction), string.Format("Error retrieving license information (null): {0}.", compMan.LastError));
                return false;
            }

            Debug("Retrieving license info.");
            tempSettings.LicenseInfo = compMan.GetLicenseInfo(false, m_tsInitialization);
            if (CheckIfShouldReinitialize())
                return false;
            if (tempSettings.LicenseInfo == null)
            {
                LogError(string.Format("ComponentManagerProxy.InitializeSettings ({0})", strFunction), string.Format("Error retrieving license info (null): {0}.", compMan.LastError));
                return false;
            }

            bool bSuccess = false;

            // Up to three attempts with a 90 s timeout each and a 5 s pause after every failure,
            // including the last; a complete failure can take about 3 × 95 = 285 s. An empty
            // dictionary counts as a failure.
            for (int nRepeatAttempt = 0; nRepeatAttempt < 3; nRepeatAttempt++)
            {
                if (CheckIfShouldReinitialize())
                    return false;

                System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
                stopwatch.Start();
                Debug("Getting all components. Attempt: " + (nRepeatAttempt + 1));
                tempSettings.Components = compMan.GetAllComponents(false, m_tsInitializationLong);
                stopwatch.Stop();

                if (tempSettings.Components == null || tempSettings.Components.Count == 0)
                {
                    bSuccess = false;
                    LogError(string.Format("ComponentManagerProxy.InitializeSettings ({0})", strFunction), string.Format("Error retrieving component information (null): {0}. Time to failure: {1}", compMan.LastError, stopwatch.Elapsed.TotalSeconds.ToString()));
                    // The pause does not check the reinitialization flag; that check happens at
                    // the start of the next attempt.
                    System.Threading.Thread.Sleep(5000);
                    continue;
                }
                else
                {
                    bSuccess = true;
                    break;
                }
            }

            if (!bSuccess)
                return false;

            // Both derived sets are built from the full component list fetched just above.
            tempSettings.LicensedComponents = compMan.GetLicensedComponents(tempSettings.Components);
            tempSettings.LicensedAndLoadedComponents = compMan.GetLicensedAndLoadedComponents(tempSettings.Components);

            Debug("Getting all media types.");

            bSuccess = false;
            for (int nRepeatAttempt = 0; nRepeatAttempt < 3; nRepeatAttempt++)
            {
                if (CheckIfShouldReinitialize())
                    return false;

                System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
                stopwatch.Start();
                Debug("Getting all media types. Attempt: " + (nRepeatAttempt + 1));
                tempSettings.MediaTypes = compMan.GetMediaTypes(false, false, m_tsInitialization);
                stopwatch.Stop();

                if (tempSettings.MediaTypes == null || tempSettings.MediaTypes.Count == 0)
                {
                    bSuccess = false;
                    LogError(string.Format("ComponentManagerProxy.InitializeSettings ({0})", strFunction), string.Format("Error retrieving media type information (null): {0}. Time to failure: {1}", compMan.LastError, stopwatch.Elapsed.TotalSeconds.ToString()));
                    System.Threading.Thread.Sleep(5000);
                    continue;
                }
                else
                {
                    bSuccess = true;
                    break;
                }
            }

            if (!bSuccess)
                return false;

            // Media types are narrowed to those used by components that are licensed and loaded,
            // so it relies on the set built just before.
            tempSettings.MediaTypesLicensedAndLoaded = compMan.GetMediaTypesOnlyForComponents(tempSettings.MediaTypes, tempSettings.LicensedAndLoadedComponents);

            Debug("Clearing caches.");
            // Caches that depend on components and media types are refreshed only after the new
            // data has been fetched.
            EventProviderManager.RefreshEventProviders(true);
            DashboardManager.ClearCache();

            State = ProxyStates.BasicSettingsInitialized;

            Debug("Basic settings retrieved successfully.");
            return true;
        }

        /// <summary>
        /// Returns true when a reinitialization is pending, so the caller abandons the current
        /// load.
        /// </summary>
        private bool CheckIfShouldReinitialize()
        {
            if (m_bReinitialize)
            {
                Debug("Reinitialization signalled. Skipping current initialization.");
                // Re-signals because RunInitialization reset the event at the start of this pass
                // and the push handler did not set it while loading; this makes the loop's wait
                // return at once.
                m_eventRetryInitialize.Set();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fetches the values that need running, remoted components (hence the longer timeout). It
        /// writes them into the already published Settings and moves State to
        /// AdditionalSettingsInitialized.
        /// </summary>
        private bool InitializeExtendedSettings(ComponentManager compMan, string strFunction)
        {
            Debug("Retrieving extended settings.");

            long nLicensedCALs = compMan.GetLicensedCALs(false, m_tsInitializationLong);
            if (CheckIfShouldReinitialize())
                return false;
            // -1 is the failure value; State stays at BasicSettingsInitialized, so the next pass
            // tries again.
            if (nLicensedCALs == -1)
            {
                Debug("Error: licensed CALs could not be retrieved.");
                return false;
            }

            ModuleLicense moduleLicense = compMan.GetSubModuleLicense("mmhttpsvr", "OutlookMobileService", false, m_tsInitializationLong);

            // Updates the shared object in place rather than swapping it, so readers see either
            // the old or the new value under the lock.
            lock (m_objLockSettings)
            {
                Settings.LicensedCALs = nLicensedCALs;
                Settings.OMSLicenseInfo = moduleLicense;
            }

            // Ends IsStartingUp early, before the 90 s window runs out.
            State = ProxyStates.AdditionalSettingsInitialized;
            LastUpdate = DateTime.UtcNow;

            Debug("Retrieving extended settings complete.");
            return true;
        }


        /// <summary>
        /// Pushes new module settings to logging and to ApplicationSettings, then picks the
        /// directory for component message dumps. The dump directory is the configured one if set,
        /// otherwise "Messages" appended to the logging directory. If creating it fails, dumps go
        /// to the logging directory.
        /// </summary>
        private void HandleNewModuleSettings(ComponentManager compMan, ModuleSettings moduleSettings)
        {
            // Setup verbosity for logging
            if (!WebDiagnostics.Current.UpdateLogFormatAndLogDirectory(moduleSettings))
                LogError("ComponentManagerProxy.HandleNewModuleSettings", "Could not set logging directory to " + moduleSettings.LoggingDirectory);

            ApplicationSettings.ModuleSettings = moduleSettings;

            // setting dump directory and name
            if (ApplicationSettings.ConfigManagerDumpComponentMessages)
            {
                ConfigManager.DumpComponentMessages = true;

                // Plain string concatenation, not Path.Combine.
                string strLogDir = Logger.LoggingDir + "Messages";
                if (!string.IsNullOrEmpty(ApplicationSettings.ConfigManagerDumpComponentMessagesDir))
                    strLogDir = ApplicationSettings.ConfigManagerDumpComponentMessagesDir;

                // The directory is only assigned after it has been created or found to exist.
                if (!Directory.Exists(strLogDir))
                    try
                    {
                        Directory.CreateDirectory(strLogDir);
                        ConfigManager.DumpComponentMessagesDirectory = strLogDir;
                    }
                    catch
                    {
                        ConfigManager.DumpComponentMessagesDirectory = Logger.LoggingDir;
                    }
                else
                    ConfigManager.DumpComponentMessagesDirectory = strLogDir;
            }
        }

        #endregion

        #region public getter methods

        /// <summary>
        /// Returns null until a load has stored Settings.
        /// </summary>
        public ModuleLicense GetLicense()
        {
            lock (m_objLockSettings)
            {
                if (Settings == null)
                    return null;
                return Settings.License;
            }
        }

        /// <summary>
        /// True once module settings have been stored, even if later steps of that load failed;
        /// Reinitialize polls this.
        /// </summary>
        public bool IsServerAvailable()
        {
            lock (m_objLockSettings)
            {
                return (Settings != null && Settings.CompMan != null && Settings.ModuleSettings != null);
            }
        }

        /// <summary>
        /// Gets the culture of the module and uses it for this thread
        /// </summary>
        public CultureInfo GetModuleCulture()
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.CompMan == null || Settings.ModuleSettings == null)
                    // Module settings have been reloaded
                    return Thread.CurrentThread.CurrentCulture;

                // Builds a culture from the language name in the module settings; the fallback
                // above returns the caller's current culture when nothing is loaded.
                return new CultureInfo(Settings.ModuleSettings.Language);
            }
        }

        public string GetModuleAddress(string strComponent)
        {
            lock (m_objLockSettings)
            {
                // Returns null both when data is not loaded and when the name is unknown.
                if (Settings == null || Settings.CompMan == null || Settings.Components == null || (!Settings.Components.ContainsKey(strComponent)))
                    return null;
                return Settings.Components[strComponent].ModuleAddress;
            }
        }

        public ComponentInformation GetComponentInformation(string strComponent)
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.CompMan == null || Settings.Components == null || (!Settings.Components.ContainsKey(strComponent)))
                    return null;
                return Settings.Components[strComponent];
            }
        }

        /// <summary>
        /// Returns the list held in Settings itself; a reload swaps in a new Settings object, so a
        /// list returned earlier stays the old one.
        /// </summary>
        public List<MediaType> GetMediaTypes()
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.MediaTypes == null)
                    return null;
                return Settings.MediaTypes;
            }
        }

        public List<MediaType> GetLicensedAndLoadedMediaTypes()
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.MediaTypesLicensedAndLoaded == null)
                    return null;
                return Settings.MediaTypesLicensedAndLoaded;
            }
        }

        public Dictionary<string, ComponentInformation> GetAllComponents()
        {
            lock (m_objLockSettings)
            {
                // An empty dictionary is reported as null, the same as not loaded.
                if (Settings == null || Settings.Components == null || Settings.Components.Count == 0)
                    return null;
                return Settings.Components;
            }
        }

        public Dictionary<string, ComponentInformation> GetLicensedComponents()
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.LicensedComponents == null || Settings.LicensedComponents.Count == 0)
                    return null;
                return Settings.LicensedComponents;
            }
        }

        /// <summary>
        /// Calls GetComponentInformation while holding the same lock; Monitor locks are re-entrant
        /// on one thread, so this does not block.
        /// </summary>
        public string GetConfigMessageQueue(string strComponentName)
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.CompMan == null)
                    return null;
                ComponentInformation compInformation = GetComponentInformation(strComponentName);
                if (compInformation == null)
                    return null;
                return Settings.CompMan.GetConfigMessageQueue(strComponentName, compInformation);
            }
        }

        public string GetMessageQueue(string strComponentName)
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.CompMan == null)
                    return null;
                ComponentInformation compInformation = GetComponentInformation(strComponentName);
                if (compInformation == null)
                    return null;
                return Settings.CompMan.GetMessageQueue(strComponentName, compInformation);
            }
        }

        /// <summary>
        /// -1 means either not loaded yet or the extended values were not fetched.
        /// </summary>
        public long GetLicensedCALs()
        {
            lock (m_objLockSettings)
            {
                if (Settings == null)
                    return -1;
                return Settings.LicensedCALs;
            }
        }

        public LicenseInfo GetLicenseInfo()
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.CompMan == null)
                    return null;
                return Settings.LicenseInfo;
            }
        }

        public ModuleSettings GetModuleSettings()
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.CompMan == null)
                    return null;
                return Settings.ModuleSettings;
            }
        }

        /// <summary>
        /// Falls back to None when module settings are not loaded.
        /// </summary>
        public TenantEntityTypes GetAllowedTenantlessEntityTypes()
        {
            var moduleSettings = GetModuleSettings();
            return moduleSettings?.AllowedTenantlessEntityTypes ?? TenantEntityTypes.None;
        }


        public bool IsMultiTenancyEnabled()
        {
            var moduleSettings = GetModuleSettings();
            return moduleSettings?.MultiTenancyEnabled ?? false;
        }


        public bool IsOMSLicensed()
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.CompMan == null || Settings.OMSLicenseInfo == null)
                    return false;
                return Settings.OMSLicenseInfo.Licensed;
            }
        }

        public bool IsComponentLicensed(string strComponentName)
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.CompMan == null || Settings.LicensedComponents == null || (Settings.LicensedComponents.Count == 0))
                    return false;
                return Settings.CompMan.IsComponentLicensed(strComponentName, Settings.LicensedComponents);
            }
        }

        /// <summary>
        /// With bWaitForStartup, polls every 100 ms while IsStartingUp holds, so it waits at most
        /// until 90 s after StartTime or until the extended settings are loaded, then checks one
        /// last time.
        /// </summary>
        public bool IsComponentLicensedAndLoaded(string strComponentName, bool bWaitForStartup)
        {
            if (!bWaitForStartup)
                return IsComponentLicensedAndLoaded(strComponentName);

            // Returns early as soon as the component shows up, without waiting for startup to end.
            while (IsStartingUp)
            {
                if (IsComponentLicensedAndLoaded(strComponentName))
                    return true;

                // Sleep for 100ms and then try again
                Thread.Sleep(100);
            }
            return IsComponentLicensedAndLoaded(strComponentName);
        }

        public bool IsComponentLicensedAndLoaded(string strComponentName)
        {
            lock (m_objLockSettings)
            {
                // Requires both the full and the licensed component sets to be present and
                // non-empty before looking anything up.
                if (Settings == null || Settings.CompMan == null || Settings.Components == null || (Settings.Components.Count == 0) ||
                    Settings.LicensedComponents == null || (Settings.LicensedComponents.Count == 0))
                    return false;

                ComponentInformation compInfo = Settings.CompMan.GetComponentInformation(strComponentName, Settings.Components);
                if (compInfo == null)
                    return false;

                return (compInfo.LoadComponent && Settings.CompMan.IsComponentLicensed(strComponentName, Settings.LicensedComponents));
            }
        }

        /// <summary>
        /// Flag test: true if some licensed component's MediaType contains every bit of mediaType.
        /// For example, a component with A|B matches a request for A, because (A|B) &amp; A equals
        /// A; a request for A|C does not match it.
        /// </summary>
        public bool LicensedComponentUseMediaType(MediaType.MediaTypes mediaType)
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.CompMan == null || Settings.Components == null || (Settings.Components.Count == 0) ||
                    Settings.LicensedComponents == null || (Settings.LicensedComponents.Count == 0))
                    return false;

                foreach (string strComponentName in Settings.LicensedComponents.Keys)
                {
                    // A mediaType of zero matches any licensed component, since x & 0 equals 0.
                    if ((Settings.LicensedComponents[strComponentName].MediaType & mediaType) == mediaType)
                        return true;
                }
            }

            return false;
        }

        public bool IsServerSuspended()
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.CompMan == null || Settings.ModuleSettings == null)
                    return false;
                return Settings.ModuleSettings.Suspended;
            }
        }

        /// <summary>
        /// True only when the server is suspended and its suspend mode is StopCommunication.
        /// </summary>
        public bool IsServerSuspendedWithDroppedCommLinks()
        {
            lock (m_objLockSettings)
            {
                if (Settings == null || Settings.CompMan == null || Settings.ModuleSettings == null)
                    return false;

                ModuleSettings settings = Settings.ModuleSettings;
                return settings.Suspended && settings.SuspendMode == Xml.Commands.ModuleSettings.SuspendMode.StopCommunication;
            }
        }

        /// <summary>
        /// Checks the license restrictions first; subscription users count as licensed only when
        /// subscriptions are not disabled and license info reports at least one.
        /// </summary>
        public bool AreSubscriptionUsersLicensed()
        {
            LicenseRestrictions restrictions = LicenseRestrictions.GetLicenseRestrictions();
            if (restrictions == null)
                return false;

            if (restrictions.IsSubscriptionDisabled)
                return false;

            LicenseInfo licenseInfo = GetLicenseInfo();
            if (licenseInfo == null)
                return false;

            return licenseInfo.SubscriptionUsers > 0;
        }

        #endregion
    }
}
