/*
 * Entry point that either handles install arguments and exits, or wires the connector main module
 * into the singleton Windows service and runs it.
 */
using System;
using System.ServiceProcess;
using Evtaria.Modules.EA;

namespace Evtaria.Modules.HpConnector
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static int Main(string[] args)
		{
			try
			{
				// When this returns true the process exits with 0 without starting the service.
				if (WindowsService.ServiceInstallActionByParams(args))
				{
					return 0;
				}
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				Console.Error.WriteLine(ex.StackTrace);
				return -1;
			}

			WindowsService obj = WindowsService.GetInstance();
			obj.MainModule = HpConnectorMainModule.Instance;
			obj.StartType = WindowsService.ServiceStartType.Asynchron;
			obj.ServiceName = StringTable.SERVICE_NAME;

			ServiceBase[] ServicesToRun;
			ServicesToRun = new ServiceBase[] { WindowsService.GetInstance() };
			ServiceBase.Run(ServicesToRun);

			return 0;
		}
	}
}
