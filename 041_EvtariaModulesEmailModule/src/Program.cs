/*
 * Entry point of the Windows service process. Install or uninstall requests in the arguments are
 * handled and exit with 0, or with -1 after printing the error; otherwise the email main module is
 * hosted in an asynchronously started Windows service.
 */
using System;

namespace Evtaria.Modules.EmailModule
{
	internal static class Program
	{
		static int Main(string[] args)
		{
			try
			{
				if (WindowsService.ServiceInstallActionByParams(args))
				{
					return 0;
				}
			}
			catch (Exception ex)
			{
				System.Console.Error.WriteLine(ex.Message);
				System.Console.Error.WriteLine(ex.StackTrace);
				return -1;
			}

			var winService = WindowsService.GetInstance();
			winService.MainModule = EmailMainModule.Instance;
			// Starts the module on its own thread and runs under the string table name.
			winService.StartType = WindowsService.ServiceStartType.Asynchron;
			winService.ServiceName = StringTable.SERVICE_NAME;
		   
			System.ServiceProcess.ServiceBase.Run(new System.ServiceProcess.ServiceBase[] { winService });
			return 0;
		} 
	}
}
