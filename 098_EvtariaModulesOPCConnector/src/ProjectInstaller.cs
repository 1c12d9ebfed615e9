/*
 * Installs the connector as a Windows service. The constructor runs InitializeComponent, which
 * sets it to run as LocalSystem, start automatically and depend on the MSMQ service.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Evtaria.Modules.OPCConnector
{
    [RunInstaller ( true )]
    public partial class ProjectInstaller : System.Configuration.Install.Installer
    {
        #region Constructor

        public ProjectInstaller()
        {
            InitializeComponent ();
        }
        #endregion

        #region Event Handlers

        private void serviceProcessInstaller1_Committed(object sender, InstallEventArgs e)
        {
        }

        #endregion

        #region Service

        /// <summary>
        /// Starts the installed service by its configured name; any error from the service
        /// controller is ignored.
        /// </summary>
        private void StartService()
        {
            try
            {
                ServiceController controller = new ServiceController ( serviceInstaller1.ServiceName );
                controller.Start ();
                controller.Close ();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose ();
            }
            base.Dispose ( disposing );
        }


        #endregion
    }
}
