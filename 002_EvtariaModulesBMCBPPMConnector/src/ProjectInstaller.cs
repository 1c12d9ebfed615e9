/*
 * Installer that registers the connector as an automatically started Windows service under the
 * LocalSystem account, with a dependency on the "Message Queuing" service. The name, display name
 * and description come from StringTable.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;
using Evtaria.Modules.BMCBPPMConnector.Resources;

namespace Evtaria.Modules.BMCBPPMConnector
{
    /// <summary>
    /// RunInstaller(true) lets installer tools find and run this class.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        // Required designer variable.
        private IContainer components = null;
        private System.ServiceProcess.ServiceProcessInstaller HPOOConnectorProcessInstaller;
        private System.ServiceProcess.ServiceInstaller HPOOConnectorInstaller;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        private void OnBeforeInstall(object sender, InstallEventArgs e)
        {}

        private void OnCommitted(object sender, InstallEventArgs e)
        {}

        /// <summary>
        /// Calls to this method are compiled only when the RELEASE symbol is defined. Any failure
        /// to start the service is swallowed.
        /// </summary>
        [Conditional("RELEASE")]
        private void StartService()
        {
            try
            {
                ServiceController controller = new ServiceController(this.HPOOConnectorInstaller.ServiceName);
                controller.Start();
                controller.Close();
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// Also compiled in only under RELEASE. It starts MQMigrate.exe from the directory of the
        /// executing assembly.
        /// </summary>
        [Conditional("RELEASE")]
        private void RunMQMigrate()
        {
            try
            {
                Process p = new Process();
                string strEXE = Assembly.GetExecutingAssembly().Location;
                // Keeps the path up to and including the last backslash, so "dir\svc.exe" becomes
                // "dir\". With no backslash, LastIndexOf gives -1, Substring(0, 0) is empty, and
                // the name is resolved relative to the working directory.
                int nPos = strEXE.LastIndexOf("\\");
                strEXE = strEXE.Substring(0, nPos+1);

                p.StartInfo.FileName = strEXE + "MQMigrate.exe";
                p.Start();
            }
            catch (Win32Exception)
            {
            }
        }

        /// <summary>
        /// Bereinigen der verwendeten Ressourcen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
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
            this.HPOOConnectorProcessInstaller.Committed += new InstallEventHandler(this.OnCommitted);
            this.HPOOConnectorProcessInstaller.BeforeInstall += new InstallEventHandler(this.OnBeforeInstall);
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
