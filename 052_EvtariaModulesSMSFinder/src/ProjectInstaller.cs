/*
 * Registers the module as a Windows service when run by an installer tool, which finds this class
 * through RunInstaller(true). InitializeComponent builds two installers and adds both to
 * Installers so they run together. The process installer runs the service under the LocalSystem
 * account. The service installer takes its names and description from StringTable, sets automatic
 * start and makes the service depend on MSMQ.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Windows;

namespace Evtaria.Modules.SMSFinder
{
    /// <summary>
    /// This class performs the service installation
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Our service process installer
        /// </summary>
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;

        /// <summary>
        /// Our service installer
        /// </summary>
        private System.ServiceProcess.ServiceInstaller serviceInstaller1;

        /// <summary>
        /// The constructor
        /// </summary>
        public ProjectInstaller() : base()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }

        void serviceProcessInstaller1_Committed(object sender, InstallEventArgs e)
        {
 
        }

        /// <summary>
        /// Opens a controller by the configured service name and starts the service. Any exception
        /// from the lookup or the start is caught and discarded, so the method returns normally
        /// either way.
        /// </summary>
        private void StartService()
        {
            try
            {
                ServiceController sc = new ServiceController(this.serviceInstaller1.ServiceName);
                sc.Start();
                sc.Close();
            }
            catch (Exception) { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();

            // serviceProcessInstaller1
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            this.serviceProcessInstaller1.Committed += new System.Configuration.Install.InstallEventHandler(this.serviceProcessInstaller1_Committed);
            // 
            // serviceInstaller1
            // 
            this.serviceInstaller1.Description = StringTable.SERVICE_DESCRIPTION;
            this.serviceInstaller1.DisplayName = StringTable.SERVICE_DISPLAY_NAME;
            this.serviceInstaller1.ServiceName = StringTable.SERVICE_NAME;
            this.serviceInstaller1.ServicesDependedOn = new string[] { "MSMQ" };
            this.serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller1,
            this.serviceInstaller1});
        }

        #endregion
    }
}
