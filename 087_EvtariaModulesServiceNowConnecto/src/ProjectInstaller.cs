/*
 * Installer picked up by the installation tools for this assembly. It registers the service
 * through the designer-built installers, and after commit it runs a migration tool and starts the
 * service. Both helpers carry Conditional("RELEASE"), so builds without that symbol drop their
 * calls and the event handlers then do nothing.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.ServiceProcess;

namespace Evtaria.Modules.ServiceNowConnector
{
    [RunInstaller(true)]
    public partial class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tries to start the service before installation; failures are ignored so they cannot stop
        /// the install.
        /// </summary>
        private void OnBeforeInstall(object sender, InstallEventArgs e)
        {
            try
            {
                StartService();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// The migration is waited on, so the service starts only after it has finished.
        /// </summary>
        private  void OnCommitted(object sender, InstallEventArgs e)
        {
            //so we just call the msmq-migration
            RunMQMigrate();
            //and finally start the service
            StartService();
        }

        [Conditional("RELEASE")]
        private void StartService()
        {
            try
            {
                System.ServiceProcess.ServiceController serviceController;
                serviceController = new System.ServiceProcess.ServiceController(this.ServiceNowConnectorInstaller.ServiceName);
                serviceController.Start();
                serviceController.Close();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Also RELEASE-only; MQMigrate.exe is expected next to this assembly and is started
        /// and waited on until it finishes.
        /// </summary>
        [Conditional("RELEASE")]
        private void RunMQMigrate()
        {
            try
            {
                using (System.Diagnostics.Process process = new System.Diagnostics.Process())
                {
                    string strMQMigratefile = Assembly.GetExecutingAssembly().Location;
                    // Keeps the directory part with its trailing backslash, so "C:\App\x.exe"
                    // becomes "C:\App\". With no backslash, nPos is -1 and the prefix becomes
                    // empty, leaving the bare file name.
                    int nPos = strMQMigratefile.LastIndexOf("\\");
                    strMQMigratefile = strMQMigratefile.Substring(0, nPos + 1);
                    process.StartInfo.FileName = strMQMigratefile + "MQMigrate.exe";
                    // A Win32Exception from Start, such as for a missing file, is swallowed. Other
                    // exceptions propagate out of OnCommitted.
                    process.Start();
                    process.WaitForExit();
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }
    }
}
