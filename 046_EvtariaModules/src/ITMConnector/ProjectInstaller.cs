/*
 * Installer class that the .NET installer tooling finds through RunInstaller(true). It registers
 * the connector as an automatically started Windows service under LocalSystem that depends on
 * MSMQ, and takes its name, display name and description from StringTable. InitializeComponent
 * builds the process and service installers and adds both to Installers. Two helpers, for starting
 * the service and for running MQMigrate.exe, are marked Conditional("RELEASE").
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;

namespace Evtaria.Modules.ITMConnector
{
    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        #region Variables

        private System.ComponentModel.IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;
        #endregion


        /// <summary>
        /// Create a new instance of the custom setup project class.
        /// </summary>
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        #region Event Handlers

        private void serviceProcessInstaller1_Committed(object sender, InstallEventArgs e)
        {
        }

        #endregion

        #region Custom Methods

        /// <summary>
        /// Calls to this method are compiled only when RELEASE is defined. Every exception from
        /// starting the service is swallowed.
        /// </summary>
        [Conditional("RELEASE")]
        private void StartService()
        {
            try
            {
                ServiceController controller = new ServiceController(serviceInstaller1.ServiceName);
                controller.Start();
                controller.Close();
            }
            catch (Exception) { }
        }

        [Conditional("RELEASE")]
        private void RunMQMigrate()
        {
            try
            {
                Process process = new Process();

                string strPath = Assembly.GetExecutingAssembly().Location;
                // Cuts the assembly path after its last backslash to get its directory, so
                // MQMigrate.exe is expected next to the assembly. Only a Win32Exception is caught
                // here.
                int nPos = strPath.LastIndexOf("\\");
                strPath = strPath.Substring(0, nPos + 1);
                process.StartInfo.FileName = strPath + "MQMigrate.exe";

                process.Start();
            }
            catch (Win32Exception) { }
        }

        #endregion

        #region Overrides

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region ProjectInstaller Designer Code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            this.serviceProcessInstaller1.Committed += new System.Configuration.Install.InstallEventHandler(this.serviceProcessInstaller1_Committed);
            // 
            // serviceInstaller1
            // 
            this.serviceInstaller1.Description = StringTable.SERVICE_DESCRIPTION;
            this.serviceInstaller1.DisplayName = StringTable.SERVICE_DISPLAY_NAME;
            this.serviceInstaller1.ServiceName = StringTable.SERVICE_NAME;
            this.serviceInstaller1.ServicesDependedOn = new string[] { "MSMQ" };
            this.serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller1,
            this.serviceInstaller1});
        }

        #endregion
    }
}
