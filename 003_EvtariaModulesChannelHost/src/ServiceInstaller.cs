/*
 * Registers the channel host as an automatically started Windows service running as LocalSystem
 * and depending on MSMQ, with its name, display name and description taken from StringTable.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Evtaria.Modules.ChannelHost
{
    [RunInstaller(true)]
    public class ServiceInstaller : Installer
    {
        private ServiceProcessInstaller m_ServiceProcessInstaller;
        private System.ServiceProcess.ServiceInstaller m_ServiceInstaller;
        public ServiceInstaller()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            m_ServiceProcessInstaller = new ServiceProcessInstaller();
            m_ServiceInstaller = new System.ServiceProcess.ServiceInstaller();

            m_ServiceProcessInstaller.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            m_ServiceProcessInstaller.Password = null;
            m_ServiceProcessInstaller.Username = null;

            m_ServiceInstaller.Description = StringTable.SERVICE_DESCRIPTION;
            m_ServiceInstaller.DisplayName = StringTable.SERVICE_DISPLAY_NAME;
            m_ServiceInstaller.ServiceName = StringTable.SERVICE_NAME;
            m_ServiceInstaller.ServicesDependedOn = new string[] { "MSMQ" };
            m_ServiceInstaller.StartType = System.ServiceProcess.ServiceStartMode.Automatic;

            this.Installers.AddRange(new Installer[] { m_ServiceProcessInstaller, m_ServiceInstaller });
        }
    }
}
