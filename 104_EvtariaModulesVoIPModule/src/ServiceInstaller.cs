/*
 * Registers the VoIP executable as a Windows service: the constructor adds a LocalSystem process
 * installer and an automatic-start service installer that depends on MSMQ. Two RELEASE-only
 * helpers start the installed service or launch MQMigrate.exe beside the assembly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.ServiceProcess;

namespace Evtaria.Modules.VoIPModule
{
    /// <summary>
    /// RunInstaller(true) lets installation tools such as InstallUtil discover this class.
    /// </summary>
    [RunInstaller(true)]
    public class ServiceInstaller : System.Configuration.Install.Installer
    {
        System.ServiceProcess.ServiceProcessInstaller serviceProcessInstallerVoIP;
        System.ServiceProcess.ServiceInstaller serviceInstallerVoIP;

        public ServiceInstaller()
        {
            InitializeComponent();
        }

        private void serviceProcessInstaller_Committed(object sender, InstallEventArgs e)
        {
        }

        /// <summary>
        /// Calls to this method compile only when RELEASE is defined, and any start failure is
        /// ignored.
        /// </summary>
        [Conditional("RELEASE")]
        private void StartService()
        {
            try
            {
                ServiceController controller = new ServiceController(this.serviceInstallerVoIP.ServiceName);
                controller.Start();
                controller.Close();
            }
            catch (Exception)
            {
            }
        }

        [Conditional("RELEASE")]
        private static void RunMQMigrate()
        {
            try
            {
                Process process = new Process();
                string file = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // Example: C:\Svc\VoIP.exe has its last backslash at 6, so Substring(0, 7) keeps
                // C:\Svc\, while no backslash leaves an empty prefix.
                int lastFolderPos = file.LastIndexOf("\\");
                file = file.Substring(0, lastFolderPos + 1);
                process.StartInfo.FileName = file + "MQMigrate.exe";
                process.Start();
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstallerVoIP = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstallerVoIP = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstallerVoIP
            // 
            this.serviceProcessInstallerVoIP.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstallerVoIP.Password = null;
            this.serviceProcessInstallerVoIP.Username = null;
            this.serviceProcessInstallerVoIP.Committed += new System.Configuration.Install.InstallEventHandler(this.serviceProcessInstaller_Committed);
            //
            //serviceInstallerVoIP
            //
            this.serviceInstallerVoIP.Description = Evtaria.Modules.VoIPModule.StringTable.SERVICE_DESCRIPTION;
            this.serviceInstallerVoIP.DisplayName = Evtaria.Modules.VoIPModule.StringTable.SERVICE_DISPLAY_NAME;
            this.serviceInstallerVoIP.ServiceName = Evtaria.Modules.VoIPModule.StringTable.SERVICE_NAME;
            this.serviceInstallerVoIP.ServicesDependedOn = new string[] { "MSMQ" };
            this.serviceInstallerVoIP.StartType = ServiceStartMode.Automatic;
            // 
            // ServiceInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
                this.serviceProcessInstallerVoIP,
                this.serviceInstallerVoIP});
        }
        #endregion
    }
}
