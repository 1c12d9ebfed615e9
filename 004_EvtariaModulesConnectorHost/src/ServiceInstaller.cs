/*
 * Registers the connector host with Windows at install time. The process runs as LocalSystem,
 * starts automatically and depends on the MSMQ service, with its names and description taken from
 * the string table.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

using ProcessInstaller = System.ServiceProcess.ServiceProcessInstaller;
using WinService       = System.ServiceProcess.ServiceInstaller;

namespace Evtaria.Modules.ConnectorHost
{
    [RunInstaller(true)]
    public class ServiceInstaller : Installer
    {
        private ProcessInstaller m_ServiceProcessInstaller;
        private WinService       m_ServiceInstaller;

        public ServiceInstaller()
             : base()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.m_ServiceProcessInstaller = new ProcessInstaller();
            this.m_ServiceInstaller        = new WinService();

            // 
            // serviceProcessInstaller1
            // 
            this.m_ServiceProcessInstaller.Account  = ServiceAccount.LocalSystem;
            this.m_ServiceProcessInstaller.Password = null;
            this.m_ServiceProcessInstaller.Username = null;

            // 
            // serviceInstaller1
            // 
            this.m_ServiceInstaller.Description        = StringTable.SERVICE_DESCRIPTION;
            this.m_ServiceInstaller.DisplayName        = StringTable.SERVICE_DISPLAY_NAME;
            this.m_ServiceInstaller.ServiceName        = StringTable.SERVICE_NAME;
            this.m_ServiceInstaller.ServicesDependedOn = new string[] { "MSMQ" };
            this.m_ServiceInstaller.StartType          = ServiceStartMode.Automatic;
            //
            // ProjectInstaller
            //
            this.Installers.AddRange(new Installer[] { this.m_ServiceProcessInstaller, this.m_ServiceInstaller });            
        }
    }
}
