/*
 * Entry point for the VoIP service executable: arguments are first handled as install actions, and
 * only otherwise is the module attached to the singleton service and run.
 */
using System;

namespace Evtaria.Modules.VoIPModule
{
    static class Program
    {
        static int Main(string[] args)
        {
            WindowsService service;
            try
            {
                // True means an action was carried out, so the process exits with 0 without
                // starting the service.
                bool actionJob = WindowsService.ServiceInstallActionByParams(args);
                if (actionJob)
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
            service = WindowsService.GetInstance();
            service.MainModule = VoIPMainModule.Instance;
            service.StartType = WindowsService.ServiceStartType.Asynchron;
            service.ServiceName = StringTable.SERVICE_NAME;
            // Run blocks until the service stops.
            System.ServiceProcess.ServiceBase.Run(service);
            return 0;
        }
    }
}
