using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;

namespace Evtaria.Modules.OcsModule
{
    /// <summary>
    /// Assembly Installer for the Windows Service
    /// </summary>
    [RunInstaller(true)]
    public class ServiceInstaller : System.Configuration.Install.Installer
    {
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstallerOCS;
        private System.ServiceProcess.ServiceInstaller serviceInstallerOCS;

        /// <summary>
        /// Initializes a new instance of the ServiceInstaller class
        /// </summary>
        public ServiceInstaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This method will not be executed on DEBUG builds. It helps and trys to execute
        /// MQMigrate.exe on RELEASE builds for step migration
        /// </summary>
        [Conditional("RELEASE")]
        private static void RunMQMigrate()
        {
            try
            {
                Process oStartMQMigrate;
                String sTargetDir;
                int iLastSepPos;

                oStartMQMigrate = new Process();
                sTargetDir = System.Reflection.Assembly.GetExecutingAssembly().Location;

                // get only the module path without assembly name
                iLastSepPos = sTargetDir.LastIndexOf("\\", StringComparison.OrdinalIgnoreCase);
                // Keeps the trailing backslash so the executable name can be appended directly;
                // with no backslash the index is -1 and the path becomes empty.
                sTargetDir = sTargetDir.Substring(0, iLastSepPos + 1);

                oStartMQMigrate.StartInfo.FileName = sTargetDir + "MQMigrate.exe";
                // Started without waiting, so installation goes on while MQMigrate runs; only
                // Win32Exception, as from a missing file, is swallowed.
                oStartMQMigrate.Start();
            }
            catch (Win32Exception)
            {
                // ignore error
            }
        }

        #region Windows Visual Source Created Code

        /// <summary>
        /// serviceProcessInstaller_Committed
        /// </summary>
        /// <param name="sender">
        /// A <see cref="System.Object"/>
        /// </param>
        /// <param name="e">
        /// A <see cref="InstallEventArgs"/>
        /// </param>
        private void serviceProcessInstaller_Committed(object sender, InstallEventArgs e)
        {
        }

        /// <summary>
        /// Trys to start the installed service on RELEASE builds. Errors are ignored.
        /// </summary>
        [Conditional("RELEASE")]
        private void StartService()
        {
            try
            {
                ServiceController oService;

                // Uses the installer's own service name so the started service always matches the
                // one registered.
                oService = new ServiceController(this.serviceInstallerOCS.ServiceName);
                oService.Start();
                // Close runs only when Start succeeds; if Start throws, the controller is left
                // open.
                oService.Close(); // must be disposed explicit because of MSMQ dependency. referenced objects will generate windows service error!
            }
            catch (Exception)
            {
                // ignore error and do nothing
            }
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            serviceProcessInstallerOCS = new ServiceProcessInstaller();
            serviceInstallerOCS = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstallerOCS
            // 
            serviceProcessInstallerOCS.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            serviceProcessInstallerOCS.Password = null;
            serviceProcessInstallerOCS.Username = null;
            serviceProcessInstallerOCS.Committed += new System.Configuration.Install.InstallEventHandler(this.serviceProcessInstaller_Committed);
            // 
            // serviceInstallerOCS
            // 
            serviceInstallerOCS.Description = StringTable.SERVICE_DESCRIPTION;
            serviceInstallerOCS.DisplayName = StringTable.SERVICE_DISPLAY_NAME;
            serviceInstallerOCS.ServiceName = StringTable.SERVICE_NAME;
            serviceInstallerOCS.ServicesDependedOn = new string[] { "MSMQ" };
            serviceInstallerOCS.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ServiceInstaller
            // 
            Installers.AddRange(new System.Configuration.Install.Installer[] { serviceProcessInstallerOCS, serviceInstallerOCS });

        }

        #endregion
    }
}
