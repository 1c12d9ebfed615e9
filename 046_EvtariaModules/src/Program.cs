/*
 * Process entry point. Install-style arguments are handled by WindowsService first: the process
 * exits with 0 when they were handled and with -1, after writing the error and stack to stderr,
 * when handling threw. Otherwise it sets the ITM main module singleton, asynchronous start and the
 * service name on the WindowsService instance, then runs it as a Windows service.
 */
using System;
using Evtaria.Modules;
using Evtaria.Modules.ITMConnector;

namespace Evtaria.Modules
{
    static class Program
    {        
        private static int Main(string[] args)
        {
            WindowsService windowsService;
            
            try
            {
                if (WindowsService.ServiceInstallActionByParams(args)) { return 0; }
            }
            catch(Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(ex.StackTrace);
                return -1;
            }

            // The main module, start type and name are all set before ServiceBase.Run.
            windowsService = WindowsService.GetInstance();
            windowsService.MainModule = ITMConnector.ITMConnectorMainModule.Instance;
            windowsService.StartType = WindowsService.ServiceStartType.Asynchron;
            windowsService.ServiceName = StringTable.SERVICE_NAME;

            System.ServiceProcess.ServiceBase[] ServicesToRun = new System.ServiceProcess.ServiceBase[] { WindowsService.GetInstance() };
            System.ServiceProcess.ServiceBase.Run(ServicesToRun);
            return 0;
        }
    }
}
