/*
 * Installs the module as a Windows service: RunInstaller(true) lets the installer tools find this
 * class, and the designer part registers it under the LocalSystem account with automatic start, a
 * dependency on the MSMQ service, and names and description taken from StringTable.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Evtaria.Modules.OperationsModule.Service
{
    /// <summary>
    /// Project installer.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Bug", "S3925: \"ISerializable\" should be implemented correctly", Justification = "Not used anymore, will not be modified")]
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        /// <summary>
        /// Web connector process installer instance.
        /// </summary>
        private ServiceProcessInstaller WebConnectorProcessInstaller;
        /// <summary>
        /// Web connector installer instance.
        /// </summary>
        private ServiceInstaller WebConnectorInstaller;

        private void WebConnectorInstaller_Committed(object sender, InstallEventArgs e)
        {
        }

        private void WebConnectorProcessInstaller_AfterInstall(object sender, InstallEventArgs e)
        {
        }
    }
}
