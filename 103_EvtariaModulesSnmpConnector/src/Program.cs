/*
 * Entry point for the Windows service host. Command-line arguments are first checked for an
 * install action. If no such action applies, the WindowsService singleton is given the SNMP
 * connector main module, asynchronous start, and the service name, and is then handed to
 * ServiceBase.Run.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;

namespace Evtaria.Modules.SnmpConnector
{
	//---------------------------------------------------------------------------
	// Program main class
	//---------------------------------------------------------------------------
	static class Program
	{
		static int Main(string[] args)
		{
			try
			{
				// A true result means the arguments asked for an install action and it was
				// handled, so the process exits with 0 and does not start the service.
				if (WindowsService.ServiceInstallActionByParams(args))
					return 0;
			}
			catch (Exception exceptionInstall)
			{
				Console.Error.WriteLine(exceptionInstall.Message);
				Console.Error.WriteLine(exceptionInstall.StackTrace);
				// An install failure writes its message and stack trace to stderr and exits with
				// -1.
				return -1;
			}

			WindowsService windowsService = WindowsService.GetInstance();
			windowsService.MainModule = SnmpConnectorMainModule.Instance;
			windowsService.StartType = WindowsService.ServiceStartType.Asynchron;
			windowsService.ServiceName = StringTable.SERVICE_NAME;
			// Run blocks until the service stops, so the return below is reached only after
			// shutdown.
			ServiceBase.Run(
							new ServiceBase[] {
							WindowsService.GetInstance()
						});

			return 0;
		}
	}
}
