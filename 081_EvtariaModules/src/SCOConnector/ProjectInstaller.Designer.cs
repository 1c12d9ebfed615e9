namespace Evtaria.Modules.SCOConnector
{
    partial class ProjectInstaller
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.SCOConnectorProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.SCOConnectorInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // SCOConnectorProcessInstaller
            // 
            this.SCOConnectorProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.SCOConnectorProcessInstaller.Password = null;
            this.SCOConnectorProcessInstaller.Username = null;
            this.SCOConnectorProcessInstaller.Committed += new System.Configuration.Install.InstallEventHandler(this.OnCommitted);
            this.SCOConnectorProcessInstaller.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.SCOConnectorProcessInstaller_AfterInstall);
            this.SCOConnectorProcessInstaller.BeforeInstall += new System.Configuration.Install.InstallEventHandler(this.OnBeforeInstall);
            // 
            // SCOConnectorInstaller
            // 
            this.SCOConnectorInstaller.Description = global::Evtaria.Modules.SCOConnector.StringTables.StringTable.SERVICE_DESCRIPTION;
            this.SCOConnectorInstaller.DisplayName = global::Evtaria.Modules.SCOConnector.StringTables.StringTable.SERVICE_DISPLAY_NAME;
            this.SCOConnectorInstaller.ServiceName = global::Evtaria.Modules.SCOConnector.StringTables.StringTable.IDS_SERVICE_NAME;
            this.SCOConnectorInstaller.ServicesDependedOn = new string[] {
        "Message Queuing"};
            this.SCOConnectorInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.SCOConnectorProcessInstaller,
            this.SCOConnectorInstaller});

        }

        #endregion

        private System.ServiceProcess.ServiceProcessInstaller SCOConnectorProcessInstaller;
        private System.ServiceProcess.ServiceInstaller SCOConnectorInstaller;
    }
}
