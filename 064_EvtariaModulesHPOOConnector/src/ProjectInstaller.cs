/*
 * Registers the connector as an automatically starting Windows service under LocalSystem. Its
 * name, display name and description come from StringTable, and it depends on the Message Queuing
 * service. In RELEASE builds it tries to start the service once the install is committed.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using Evtaria.Modules.HPOOConnector.Resources;

namespace Evtaria.Modules.HPOOConnector
{
    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private System.ServiceProcess.ServiceProcessInstaller HPOOConnectorProcessInstaller;
        private System.ServiceProcess.ServiceInstaller HPOOConnectorInstaller;
        private System.ComponentModel.IContainer components;

        public ProjectInstaller()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }

        //Install/Rollback/Commit
        private void OnBeforeInstall(object sender, InstallEventArgs e)
        {
        }
        /// <summary>
        /// Attached to the process installer's Committed event in InitializeComponent, so the start
        /// attempt comes only after the install has been committed.
        /// </summary>
        private void OnCommitted(object sender, InstallEventArgs e)
        {
            StartService();
        }


        #region Legacy Install and Update
        /// <summary>
        /// Conditional("RELEASE") removes calls to this method unless RELEASE is defined, so other
        /// builds leave the service stopped. Start failures are swallowed and never fail the
        /// installation.
        /// </summary>
        [Conditional("RELEASE")]
        private void StartService()
        {
            try
            {
                var sCtrMM = new ServiceController(this.HPOOConnectorInstaller.ServiceName);

                sCtrMM.Start();

                sCtrMM.Close();
            }
            catch { }
        }

        [Conditional("RELEASE")]
        private void RunMQMigrate()
        {
            try
            {						
                Process processMMMQMigrate = new Process();
                string strProcPath = Assembly.GetExecutingAssembly().Location;

                int idx = strProcPath.LastIndexOf("\\");
                strProcPath = strProcPath.Substring(0, idx + 1);

                processMMMQMigrate.StartInfo.FileName = strProcPath + "MQMigrate.exe";
                processMMMQMigrate.Start();

            }
            catch (System.ComponentModel.Win32Exception)
            {
            }			
        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.HPOOConnectorProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.HPOOConnectorInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // HPOOConnectorProcessInstaller
            // 
            this.HPOOConnectorProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.HPOOConnectorProcessInstaller.Password = null;
            this.HPOOConnectorProcessInstaller.Username = null;
            this.HPOOConnectorProcessInstaller.Committed += new System.Configuration.Install.InstallEventHandler(this.OnCommitted);
            this.HPOOConnectorProcessInstaller.BeforeInstall += new System.Configuration.Install.InstallEventHandler(this.OnBeforeInstall);
            // 
            // HPOOConnectorInstaller
            // 
            this.HPOOConnectorInstaller.Description = StringTable.SERVICE_DESCRIPTION;
            this.HPOOConnectorInstaller.DisplayName = StringTable.SERVICE_DISPLAY_NAME;
            this.HPOOConnectorInstaller.ServiceName = StringTable.SERVICE_NAME;
            this.HPOOConnectorInstaller.ServicesDependedOn = new string[] {
        "Message Queuing"};
            this.HPOOConnectorInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.HPOOConnectorProcessInstaller,
            this.HPOOConnectorInstaller});
        }
        #endregion
    }
}
