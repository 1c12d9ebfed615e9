/*
 * Entry point of the Windows service. When WindowsService.ServiceInstallActionByParams handles the
 * arguments, the process exits with 0, or with -1 after writing the error to standard error.
 * Otherwise the singleton HPOOModuleMain is attached as the main module and the service runs with
 * asynchronous start.
 */
using Evtaria.Modules.Testing;
using System;
using System.ServiceProcess;

namespace Evtaria.Modules.HPOOConnector
{
    static class Program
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
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(e.StackTrace);
                return -1;
            }

            var service = WindowsService.GetInstance();

            // init main module
            service.MainModule = HPOOModuleMain.Instance;
            service.ServiceName = Resources.StringTable.SERVICE_NAME;
            service.StartType = WindowsService.ServiceStartType.Asynchron;

            // Start the service
            WindowsService.Run(service);

            return 0;
        }
    }
}
