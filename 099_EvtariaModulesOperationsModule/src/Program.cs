/*
 * Entry point of the service executable. It first lets WindowsService act on install-style
 * command-line arguments and exits with 0 if it did, or prints the message and stack trace and
 * exits with -1 if that throws. Otherwise it configures the WindowsService instance with the
 * operations main module, the service name and asynchronous start, then runs it under the service
 * control manager.
 */
using System;
using System.ServiceProcess;
using Evtaria.Modules.OperationsModule;

namespace Evtaria.Modules.OperationsModule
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
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(ex.StackTrace);
                return -1;
            }

            var service = WindowsService.GetInstance();
            service.MainModule = OperationsModuleMain.Instance;
            service.ServiceName = StringTable.SERVICE_NAME;
            service.StartType = WindowsService.ServiceStartType.Asynchron;

            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] { 
                WindowsService.GetInstance() 
            };
            // ServiceBase.Run blocks until the service stops, so the final return 0 is reached
            // only after shutdown.
            ServiceBase.Run(ServicesToRun);
            return 0;
        }
    }
}
