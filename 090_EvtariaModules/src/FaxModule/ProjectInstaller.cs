/*
 * Lets installer tools register the fax module as a Windows service that runs as LocalSystem,
 * starts automatically and depends on MSMQ, as set up by InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace Evtaria.Modules.FaxModule
{
	[RunInstaller(true)]
	public partial class ProjectInstaller : Installer
	{
		public ProjectInstaller()
		{
			InitializeComponent();
		}

		#region Private methods

		private void serviceProcessInstaller1_Committed(object sender, InstallEventArgs e)
		{
		}

		private void StartService()
		{
			try
			{
				// Targets the service by the same name the installer registers it under.
				ServiceController controller = new ServiceController(serviceInstaller1.ServiceName);
				controller.Start();
				controller.Close();
			}
			catch(Exception)
			{

			}
		}

		#endregion
	}
}
