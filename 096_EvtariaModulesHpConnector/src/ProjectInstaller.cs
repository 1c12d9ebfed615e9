/*
 * Installer that registers the connector as an automatically started Windows service under the
 * LocalSystem account, depending on MSMQ, with its name and description taken from the string
 * table.
 */
using System;
using System.Configuration.Install;
using System.Diagnostics;
using System.Reflection;
using Evtaria.Modules.EA;
using System.ServiceProcess;
using System.ComponentModel;

namespace Evtaria.Modules.HpConnector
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

    /// <summary>
    /// Empty handler that InitializeComponent attaches to the process installer's Committed event.
    /// </summary>
    private void serviceProcessInstaller1_Committed(object sender, InstallEventArgs e)
    {
    }

		/// <summary>
		/// Starts the service
		/// </summary>
		[Conditional("RELEASE")]
		private void StartService()
		{
			try
			{
				using (ServiceController sc = new ServiceController(this.serviceInstaller1.ServiceName))
				{
					sc.Start();
				}
			}
			catch (Exception)
			{
				// Silently fail when the service was not yet installed!
			}
		}

		/// <summary>
		/// Runs MQMigrate
		/// </summary>
		[Conditional("RELEASE")]
		private static void RunMQMigrate()
		{
			try
			{
				using (Process app = new Process())
				{
					string applocation = Assembly.GetExecutingAssembly().Location;
					// Cuts the assembly path after its last backslash, so C:\App\svc.exe gives
					// C:\App\ as the prefix for MQMigrate.exe.
					int pos = applocation.LastIndexOf(@"\");
					applocation = applocation.Substring(0, pos + 1);

					app.StartInfo.FileName = applocation + @"MQMigrate.exe";
					app.Start();
				}
			}
			catch (Win32Exception)
			{
				// Ignore this exception
			}
		}


		private void InitializeComponent()
		{
			this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
			this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
			// 
			// serviceProcessInstaller1
			// 
			this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
			this.serviceProcessInstaller1.Password = null;
			this.serviceProcessInstaller1.Username = null;
			this.serviceProcessInstaller1.Committed += new InstallEventHandler(serviceProcessInstaller1_Committed);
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
	}
}
