/*
 * Registers the connector as an automatically started service under the LocalSystem account that
 * depends on MSMQ; RunInstaller lets the AssemblyInstaller used by WindowsService find this class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceProcess;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

namespace Evtaria.Modules.HpSmConnector
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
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
        /// With ConditionalAttribute, calls to this method are compiled away unless the RELEASE
        /// symbol is defined where they are made.
        /// </summary>
        [Conditional("RELEASE")]
        private void StartService()
        {
            try
            {
                // Uses the installer's service name, so it matches the entry just registered; any
                // start failure is swallowed.
                using (ServiceController service = new ServiceController(serviceInstaller1.ServiceName))
                    service.Start();
            }
            catch (Exception eException)
            {
            }
        }

        [Conditional("RELEASE")]
        private static void RunMQMigrate()
        {
            try
            {
                using (Process process = new Process())
                {
                    string strAssem = Assembly.GetExecutingAssembly().Location;
                    // Cuts the assembly path after its last backslash, so MQMigrate.exe is looked
                    // for in the same folder.
                    int nPos = strAssem.LastIndexOf(@"\");
                    strAssem = strAssem.Substring(0, nPos + 1);
                    process.StartInfo.FileName = strAssem + "MQMigrate.exe";
                    process.Start();
                }
            }
            catch (Win32Exception e)
            {
              // Ignore if the migration tool cannot be started.
            }
        }

        /// <summary>
        /// Both installers go into Installers, so installing or uninstalling the assembly handles
        /// account and service entry together.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.serviceInstaller1 = new ServiceInstaller();
            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            this.serviceProcessInstaller1.Committed += new InstallEventHandler(this.serviceProcessInstaller1_Committed);
            // 
            // serviceInstaller1
            // 
            this.serviceInstaller1.Description = StringTable.SERVICE_DESCRIPTION;
            this.serviceInstaller1.DisplayName = StringTable.SERVICE_DISPLAY_NAME;
            this.serviceInstaller1.ServiceName = StringTable.SERVICE_NAME;
            this.serviceInstaller1.ServicesDependedOn = new string[] { "MSMQ" };
            this.serviceInstaller1.StartType = ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new Installer[] {
                this.serviceProcessInstaller1,
                this.serviceInstaller1});
        }
    }
}
