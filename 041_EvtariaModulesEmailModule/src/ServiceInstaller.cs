/*
 * Installer run by the .NET installation tools. It registers the email module as an automatically
 * started Windows service under LocalSystem, named and described from the string table and
 * dependent on the MSMQ service. Because of ConditionalAttribute, calls to StartService and
 * RunMQMigrate are compiled in only when RELEASE is defined.
 */
namespace Evtaria.Modules.EmailModule
{
	using System;
	using System.Configuration.Install;
	using System.Diagnostics;
	using Microsoft.Win32;
	using System.Security.Permissions;
	using System.ServiceProcess;
	using System.Reflection;

	/// <summary>
	/// ServiceInstaller
	/// </summary>
	/// <csistatus></csistatus>
	[System.ComponentModel.RunInstaller(true)]
	public class ServiceInstaller : System.Configuration.Install.Installer
	{
		private ServiceProcessInstaller serviceProcessInstallerEmail;
		private System.ServiceProcess.ServiceInstaller serviceInstallerEmail;

		public ServiceInstaller()
		{
			InitializeComponent();
		}
		[Conditional("RELEASE")]
		private void StartService()
		{
			try
			{
				ServiceController ctrl = new ServiceController(serviceInstallerEmail.ServiceName);
				ctrl.Start();
				ctrl.Close();
			}
			catch (System.Exception)
			{
				// do not propagate this exception to the caller.
			}
		}

		[Conditional("RELEASE")]
		private static void RunMQMigrate()
		{
			try
			{
				System.Diagnostics.Process Process = new System.Diagnostics.Process();
				string strModuleDirectory = System.Reflection.Assembly.GetExecutingAssembly().Location;
				// Cuts the assembly path after its last backslash; for example, C:\App\Email.exe
				// becomes C:\App\, so MQMigrate.exe is looked for next to this assembly. Only
				// Win32Exception is swallowed.
				int i = strModuleDirectory.LastIndexOf("\\");
				strModuleDirectory = strModuleDirectory.Substring(0, i + 1);
				Process.StartInfo.FileName = strModuleDirectory + "MQMigrate.exe";
				Process.Start();
			}
			catch (System.ComponentModel.Win32Exception)
			{
				// do not propagate this exception to the caller.
			}
		}
		private void InitializeComponent()
		{
			this.serviceProcessInstallerEmail = new System.ServiceProcess.ServiceProcessInstaller();
			this.serviceInstallerEmail = new System.ServiceProcess.ServiceInstaller();

			// 
			// serviceProcessInstaller
			// 
			this.serviceProcessInstallerEmail.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
			this.serviceProcessInstallerEmail.Password = null;
			this.serviceProcessInstallerEmail.Username = null;
			this.serviceProcessInstallerEmail.Committed += new System.Configuration.Install.InstallEventHandler(this.serviceProcessInstaller_Committed);
			// 
			// serviceInstallerEmail
			// 
			this.serviceInstallerEmail.Description = StringTable.SERVICE_DESCRIPTION;
			this.serviceInstallerEmail.DisplayName = StringTable.SERVICE_DISPLAY_NAME;
			this.serviceInstallerEmail.ServiceName = StringTable.SERVICE_NAME;
			this.serviceInstallerEmail.ServicesDependedOn = new string[] { "MSMQ" };
			this.serviceInstallerEmail.StartType = ServiceStartMode.Automatic;
			// 
			// ServiceInstaller
			// 
			this.Installers.AddRange(new System.Configuration.Install.Installer[] {
																																							this.serviceProcessInstallerEmail,
				this.serviceInstallerEmail});

		}

		private void serviceProcessInstaller_Committed(object sender, InstallEventArgs e)
		{

		}
	}
}
