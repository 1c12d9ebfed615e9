/*
 * Either performs a service install action selected by the command-line arguments and exits (0, or
 * -1 with the error on stderr), or configures the singleton WindowsService with the WebConnector
 * main module and runs it.
 */
using System;
using System.ServiceProcess;

namespace Evtaria.Modules.WebConnector
{
	static class Program
	{
		static int Main(string[] args)
		{
			try
			{
				// A false result means no install action was requested, so startup continues as a
				// service.
				if (WindowsService.ServiceInstallActionByParams(args))
				{
					return 0;
				}
			}
			catch (Exception exc)
			{
				Console.Error.WriteLine(exc.Message);
				Console.Error.WriteLine(exc.StackTrace);
				return -1;
			}

			WindowsService winService = WindowsService.GetInstance();
			winService.MainModule = WebConnectorMain.Instance;
			winService.ServiceName = StringTable.SERVICE_NAME;
			winService.StartType = WindowsService.ServiceStartType.Asynchron;

			ServiceBase[] ServicesToRun;
			ServicesToRun = new ServiceBase[]
			{
				WindowsService.GetInstance()
			};
			ServiceBase.Run(ServicesToRun);

			return 0;
		}
	}

}
