namespace Evtaria.Modules.OPCConnector
{
    partial class ProjectInstaller
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller ();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller ();
            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            this.serviceProcessInstaller1.Committed += new System.Configuration.Install.InstallEventHandler ( this.serviceProcessInstaller1_Committed );
            // 
            // serviceInstaller1
            // 
            this.serviceInstaller1.Description = StringTable.SERVICE_DESCRIPTION;
            this.serviceInstaller1.DisplayName = StringTable.SERVICE_DISPLAY_NAME;
            this.serviceInstaller1.ServiceName = StringTable.SERVICE_NAME;
            this.serviceInstaller1.ServicesDependedOn = new string [] { "MSMQ" };
            this.serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange ( new System.Configuration.Install.Installer [] {
            this.serviceProcessInstaller1,
            this.serviceInstaller1} );

        }

        #endregion

        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;
        public System.ServiceProcess.ServiceInstaller serviceInstaller1;
    }
}
