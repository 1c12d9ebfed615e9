/*
 * Installer run at setup time that registers the connector as a Windows service under LocalSystem,
 * started automatically and depending on the MSMQ service, with names and description taken from
 * StringTable.
 */
using System;
using System.Configuration.Install;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;

namespace Evtaria.Modules.SCSMConnector
{
    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private IContainer components;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        private void serviceProcessInstaller1_Committed(object sender, InstallEventArgs e)
        {
        }

        /// <summary>
        /// Conditional("RELEASE") removes every call to this method from builds without the RELEASE
        /// symbol; an exception while starting is caught and discarded.
        /// </summary>
        [Conditional("RELEASE")]
        private void StartService()
        {
            try
            {
                ServiceController controller = new ServiceController(serviceInstaller1.ServiceName);
                controller.Start();
                controller.Close();
            }
            catch (Exception ex)
            {
            }
        }

        [Conditional("RELEASE")]
        private void RunMQMigrate()
        {
            try
            {
                Process migrateProcess = new Process();
                string strLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // Cutting after the last backslash keeps the separator, so "MQMigrate.exe" is
                // looked up in the assembly's own directory.
                int nLastIndexOf = strLocation.LastIndexOf("\\");
                strLocation = strLocation.Substring(0, nLastIndexOf + 1);
                migrateProcess.StartInfo.FileName = strLocation + "MQMigrate.exe";
                migrateProcess.Start();
            }
            catch (Win32Exception ex)
            {
            }
        }

        /// <summary>
        /// components is disposed only when non-null and only on the Dispose path, not from a
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            // serviceProcessInstaller1
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            this.serviceProcessInstaller1.Committed += new InstallEventHandler(serviceProcessInstaller1_Committed); 
            // serviceInstaller1
            this.serviceInstaller1.Description = StringTable.SERVICE_DESCRIPTION;
            this.serviceInstaller1.DisplayName = StringTable.SERVICE_DISPLAY_NAME;
            this.serviceInstaller1.ServiceName = StringTable.SERVICE_NAME;
            this.serviceInstaller1.ServicesDependedOn = new string[] { "MSMQ" };
            this.serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // ProjectInstaller
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller1,
            this.serviceInstaller1});
        }
    }
}
