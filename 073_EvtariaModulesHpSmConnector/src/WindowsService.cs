using System;
using System.ServiceProcess;
using System.Reflection;
using System.Configuration.Install;
using System.Diagnostics;
using Evtaria.Models;
using Evtaria.Common;

namespace Evtaria.Modules.HpSmConnector
{
    /// <summary>
    /// A subclass of System.ServiceProcess.ServiceBase to be used as a windows service.
    /// Includes functionality to install or uninstall the service instance.
    /// </summary>
    public partial class WindowsService : System.ServiceProcess.ServiceBase
    {
        #region Member Variables

        /// <summary>
        /// Lazily created singleton. Program.Main and ServiceBase.Run both get the same object from
        /// GetInstance.
        /// </summary>
        private static WindowsService instance;
        private ServiceStartType startType;
        private MainModule mainModule;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the singleton instance of a windows service. If nothing exists yet, a new instance
        /// will be created that must be initialized later.
        /// </summary>
        /// <returns>a singleton windows service object</returns>
        public static WindowsService GetInstance()
        {
            if (instance == null)
                instance = new WindowsService();

            return instance;
        }

        /// <summary>
        /// To be called for installing or un-installing the service. The 
        /// methods will evaluate the command line parameters and initiate
        /// the requested action if /install or /uninstall is given.
        /// </summary>
        /// <param name="strArgs">
        /// Main application parameters given to application entry function.
        /// </param>
        /// <returns>
        ///   <b>True</b> if the application should terminate.
        /// </returns>
        [STAThread]
        public static bool ServiceInstallActionByParams(string[] strArgs)
        {
            // Counts the recognised switches. When both are given, the last one wins. Null entries
            // are skipped, but a null array throws, and Program.Main reports that and returns -1.
            int nArgs = 0;
            string strTarget = null;

            //Parse out the target commands
            for (int i = 0; i < strArgs.Length; i++)
            {
                if (strArgs[i] != null)
                {
                    // StartsWith also accepts longer words, so "/installnow" counts as "/install".
                    if (strArgs[i].StartsWith("/install"))
                    {
                        strTarget = "install";
                        nArgs++;
                    } else
                    if (strArgs[i].StartsWith("/uninstall"))
                    {
                        strTarget = "uninstall";
                        nArgs++;
                    }
                }

            }
            if (nArgs > 0)
            {
                switch (strTarget)
                {
                    case "install":
                        WindowsService.InstallAssemblyService();
                        break;

                    case "uninstall":
                        WindowsService.UninstallAssemblyService();
                        break;
                }

                // True whenever a switch was found, even if the install or uninstall failed, so
                // the process ends instead of running as a service.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Assembly helper. Installs the windows service part of the assembly.
        /// </summary>
        /// <returns><b>True</b> if the service was installed.</returns>
        /// <remarks>
        /// the assembly must contain a subclass of installation containing the
        /// properly configured serviceInstaller and serviceProcess installer
        /// </remarks>
        static public bool InstallAssemblyService()
        {
            // The TransactedInstaller rolls back installers that already ran when one of them
            // fails.
            TransactedInstaller ti;
            ti = new TransactedInstaller();
            try
            {
                AssemblyInstaller ai = new AssemblyInstaller(Assembly.GetExecutingAssembly(), null);
                ti.Installers.Add(ai);
                // Only InstallException is caught below. Any other exception reaches Program.Main,
                // which prints it and returns -1.
                ti.Install(new System.Collections.Hashtable());

                Console.WriteLine("The service was installed.");
            }
            catch (InstallException eException)
            {
                // The inner message is appended because it usually holds the actual reason for the
                // failure.
                string strMessage = eException.Message;
                if (eException.InnerException != null)
                    strMessage += " (" + eException.InnerException.Message + ")";

                Console.WriteLine(strMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method uninstalls the windows service. Alternatively this can be done using
        /// installutil srvcMonitor.exe /u or sc delete srvcMonitor
        /// </summary>
        public static bool UninstallAssemblyService()
        {
            Console.WriteLine("Uninstalling service...");

            try
            {
                TransactedInstaller ti;
                ti = new TransactedInstaller();
                AssemblyInstaller ai = new AssemblyInstaller(Assembly.GetExecutingAssembly(), null);
                ti.Installers.Add(ai);
                // Unlike install, uninstall is given no saved state.
                ti.Uninstall(null);
            }
            catch (InstallException eEx)
            {
                string strMessage = eEx.Message;
                if (eEx.InnerException != null)
                    strMessage += " (" + eEx.InnerException.Message + ")";

                Console.WriteLine(strMessage);
                return false;
            }

            Console.WriteLine("The service was uninstalled.");
            return true;
        }

        /// <summary>
        /// Indicates whether this service runs as a background process or in front of the user.
        /// </summary>
        public ServiceStartType StartType
        {
            get { return startType; }
            set { startType = value; }
        }

        /// <summary>
        /// Gets or sets the main module instance that'll be used as service main function.
        /// </summary>
        public MainModule MainModule
        {
            get { return mainModule; }
            set { mainModule = value; }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public WindowsService() : base()
        {
            InitializeComponent();
            // mainModule stays null unless CanHandlePowerEvent is set after InitializeComponent.
            // Program.Main assigns MainModule explicitly before the service runs.
            if (this.CanHandlePowerEvent == true)
            {
                mainModule = HpConnectorMainModule.Instance;
            }
        }

        #endregion

        #region Service controller functions

        /// <summary>
        /// This subroutine is the service function. It is called by the service manager in a first step
        /// then internally.
        /// </summary>
        /// <param name="strArgs">command line parameters</param>
        protected override void OnStart(string[] strArgs)
        {
            // Passing "debug" as the first start parameter breaks into a debugger when none is
            // attached yet.
            if (strArgs.Length > 0)
            {
                if (strArgs[0] == "debug")
                {
                    if (Debugger.IsAttached == false)
                        Debugger.Break();
                }
            }

            try
            {
                // The service stops itself when the main module cannot be opened or throws. The
                // reason is written to the event log first.
                if (mainModule.Open() == false)
                {
                    CMessage.LogMessage(EventLogEntryType.Warning, MessageCode.ERR_UNABLE_TO_ACCESS_MAIN_MODULE);
                    Stop();
                }
            }
            catch (Exception eException)
            {
                CMessage.LogMessage(EventLogEntryType.Error, MessageCode.ERR_UNEXPECTED_EXCEPTION, eException);
                Stop();
            }
        }

        /// <summary>
        /// This method is called when the service gets a request to stop.
        /// </summary>
        protected override void OnStop()
        {
            // Not guarded: an exception from Close goes back to the service control manager.
            mainModule.Close();
        }

        /// <summary>
        /// This method is called when the service is paused.
        /// </summary>
        protected override void OnPause()
        {
            try
            {
                // Pausing closes the main module completely, and continuing reopens it. Close must
                // come before base.OnPause.
                mainModule.Close();
                base.OnPause();
            }
            catch (Exception e)
            {
                CMessage.LogMessage(EventLogEntryType.Error, MessageCode.ERR_UNEXPECTED_EXCEPTION, e);
                Stop();
            }
        }

        /// <summary>
        /// This method is called when the service gets a request to continue.
        /// </summary>
        protected override void OnContinue()
        {
            try
            {
                // Any exception from reopening stops the service instead of leaving it half
                // running.
                mainModule.Open();
                base.OnContinue();
            }
            catch (Exception eException)
            {
                CMessage.LogMessage(EventLogEntryType.Error, MessageCode.ERR_UNEXPECTED_EXCEPTION, eException);
                Stop();
            }
        }

        #endregion
    }
}
