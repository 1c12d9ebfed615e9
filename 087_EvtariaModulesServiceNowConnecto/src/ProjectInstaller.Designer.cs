namespace Evtaria.Modules.ServiceNowConnector
{
    partial class ProjectInstaller
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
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
            this.ServiceNowConnectorProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.ServiceNowConnectorInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // ServiceNowConnectorProcessInstaller
            // 
            this.ServiceNowConnectorProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.ServiceNowConnectorProcessInstaller.Password = null;
            this.ServiceNowConnectorProcessInstaller.Username = null;
            this.ServiceNowConnectorProcessInstaller.Committed += new System.Configuration.Install.InstallEventHandler(this.OnCommitted);
            this.ServiceNowConnectorProcessInstaller.BeforeInstall += new System.Configuration.Install.InstallEventHandler(this.OnBeforeInstall);
            // 
            // ServiceNowConnectorInstaller
            // 
            this.ServiceNowConnectorInstaller.Description = Evtaria.Modules.ServiceNowConnector.Resources.StringTable.SERVICE_DESCRIPTION;
            this.ServiceNowConnectorInstaller.DisplayName = Evtaria.Modules.ServiceNowConnector.Resources.StringTable.SERVICE_DISPLAY_NAME;
            this.ServiceNowConnectorInstaller.ServiceName = Evtaria.Modules.ServiceNowConnector.Resources.StringTable.SERVICE_NAME;
            this.ServiceNowConnectorInstaller.ServicesDependedOn = new string[] { "Message Queuing"};
            this.ServiceNowConnectorInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.ServiceNowConnectorProcessInstaller,
            this.ServiceNowConnectorInstaller});

        }

        #endregion

        private System.ServiceProcess.ServiceProcessInstaller ServiceNowConnectorProcessInstaller;
        private System.ServiceProcess.ServiceInstaller ServiceNowConnectorInstaller;
    }
}
