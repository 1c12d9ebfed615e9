using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using Evtaria.Modules.SCOConnector.StringTables;

namespace Evtaria.Modules.SCOConnector
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : System.Configuration.Install.Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        void OnBeforeInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            // this is automatically called before the installer is run. 
            // can you useful if you need to do additional steps before the 
            // installer is run.
        }

        /// <summary>
        /// Runs from the Committed event of the process installer, so the service start is
        /// attempted only after every installer in the collection has succeeded.
        /// </summary>
        void OnCommitted(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            // Starts the SCO Connector Service after the installation is completed.
            StartService();
        }
        
        /// <summary>
        /// Calls to this method are removed unless the RELEASE symbol is defined at the call site,
        /// so builds without it install the service but leave it stopped.
        /// </summary>
        [Conditional("RELEASE")]
        private void StartService()
        {
            // Any failure to start, such as a missing dependency, is swallowed so that it cannot
            // turn a committed install into a failed one.
            try
            {
                //Start the service
                System.ServiceProcess.ServiceController serviceController = new System.ServiceProcess.ServiceController(SCOConnectorInstaller.ServiceName);
                serviceController.Start();
                serviceController.Close();
            }
            catch (Exception)
            {
                //In this context no useful logging may be done. The error can be ignored.
            }
        }

        /// <summary>
        /// Like StartService, calls vanish unless RELEASE is defined; the shown code never calls
        /// it.
        /// </summary>
        [Conditional("RELEASE")]
        private void RunMQMigrate()
        {
            try
            {
                Process mqMigrateProcess = new Process();
                //Create the path of MQMigrate.exe based on the Executing Assembly Path
                var assemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // Cuts the assembly location back to its folder, keeping the trailing backslash,
                // so the tool is looked up beside the installed assembly.
                int lastindex = assemblyPath.LastIndexOf("\\");
                assemblyPath = assemblyPath.Substring(0, lastindex + 1);
                mqMigrateProcess.StartInfo.FileName = assemblyPath + "MQMigrate.exe";
                mqMigrateProcess.Start();
            }
            catch (Win32Exception)
            {
                //In this context no useful logging may be done. The error can be ignored.
            }
        }

        private void SCOConnectorProcessInstaller_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
        }

    }
}
