namespace Evtaria.Modules.OperationsModule.Service
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Bug", "S3925: \"ISerializable\" should be implemented correctly", Justification = "Not used anymore, will not be modified")]
    public partial class ProjectInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ProjectInstaller()
        {
            InitializeComponent();
        }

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

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.WebConnectorProcessInstaller = new System.ServiceProcess.ServiceProcessInstaller();
            this.WebConnectorInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // WebConnectorProcessInstaller
            // 
            this.WebConnectorProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.WebConnectorProcessInstaller.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.WebConnectorInstaller});
            this.WebConnectorProcessInstaller.Password = null;
            this.WebConnectorProcessInstaller.Username = null;
            this.WebConnectorProcessInstaller.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.WebConnectorProcessInstaller_AfterInstall);
            // 
            // WebConnectorInstaller
            // 
            this.WebConnectorInstaller.Description = StringTable.SERVICE_DESCRIPTION;
            this.WebConnectorInstaller.DisplayName = StringTable.SERVICE_DISPLAY_NAME;
            this.WebConnectorInstaller.ServiceName = StringTable.SERVICE_NAME;
            this.WebConnectorInstaller.ServicesDependedOn = new string[] {
            "MSMQ"};
            this.WebConnectorInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            this.WebConnectorInstaller.Committed += new System.Configuration.Install.InstallEventHandler(this.WebConnectorInstaller_Committed);
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.WebConnectorProcessInstaller});
        }
    }
}
