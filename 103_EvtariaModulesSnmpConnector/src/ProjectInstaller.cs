/*
 * Installer found by installation tools through RunInstaller, registering the connector as an
 * automatically started Windows service under LocalSystem that depends on MSMQ.
 * InitializeComponent builds both installers at construction, and two helpers compiled only under
 * RELEASE can start the service or launch MQMigrate.exe from the assembly's folder.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Reflection;
using System.ServiceProcess;

namespace Evtaria.Modules.SnmpConnector
{
	/// <summary>
	/// Summary description for ProjectInstaller.
	/// </summary>
	[RunInstaller(true)]
	public class ProjectInstaller : Installer
	{
		#region Fields

		private ServiceProcessInstaller serviceProcessInstaller1;
		private ServiceInstaller serviceInstaller1;
		#endregion

		/// <summary>
		/// Initializes the class and its components.
		/// </summary>
		public ProjectInstaller()
		{
			InitializeComponent();
		}

		private void serviceProcessInstaller1_Committed(object sender, InstallEventArgs e)
		{
		}

		/// <summary>
		/// Attemtps to start the NT service.
		/// </summary>
		[Conditional("RELEASE")]
		private void StartService()
		{
			// Any exception from starting the service is swallowed, so it cannot fail the
			// installation.
			try
			{
				using (ServiceController sc = new ServiceController(serviceInstaller1.ServiceName))
					sc.Start();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Attemtps to start the mqmigrate utility after installation
		/// </summary>
		[Conditional("RELEASE")]
		private static void RunMQMigrate()
		{
			try
			{
				using (Process p = new Process())
				{
					string basepath = Assembly.GetExecutingAssembly().Location;
					// Cuts the path after its last backslash, so dir\app.dll becomes dir\ and
					// MQMigrate.exe is looked up next to the assembly.
					int indexLast = basepath.LastIndexOf("\\");
					basepath = basepath.Substring(0, indexLast + 1);
					p.StartInfo.FileName = basepath + "MQMigrate.exe";
					p.Start();
				}
			}
			catch (Win32Exception)
			{
			}
		}

		#region InitializeComponent

		private void InitializeComponent()
		{
			serviceProcessInstaller1 = new ServiceProcessInstaller();
			serviceInstaller1 = new ServiceInstaller();

			serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
			serviceProcessInstaller1.Password = null;
			serviceProcessInstaller1.Username = null;
			serviceProcessInstaller1.Committed += new System.Configuration.Install.InstallEventHandler(serviceProcessInstaller1_Committed);

			serviceInstaller1.Description = StringTable.SERVICE_DESCRIPTION;
			serviceInstaller1.DisplayName = StringTable.SERVICE_DISPLAY_NAME;
			serviceInstaller1.ServiceName = StringTable.SERVICE_NAME;
			serviceInstaller1.ServicesDependedOn = new string[] { "MSMQ" };
			serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;

			Installers.AddRange(new System.Configuration.Install.Installer[] {
				serviceProcessInstaller1,
				serviceInstaller1});
		}
		#endregion
	}
}
