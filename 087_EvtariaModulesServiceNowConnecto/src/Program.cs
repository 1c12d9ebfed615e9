/*
 * Either performs a service install action chosen by the command-line arguments and exits, or runs
 * the process as the Windows service driven by the ServiceNow module singleton.
 */
using Evtaria.Modules;
using Evtaria.Modules.ServiceNowConnector.Resources;
using System;

namespace Evtaria.Modules.ServiceNowConnector {
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static int Main(string[] args)
        {
            try
            {
                // When an install action is handled, the process exits with 0. If it throws, the
                // message and stack trace go to standard error and the exit code is -1.
                if (WindowsService.ServiceInstallActionByParams(args))
                    return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(ex.StackTrace);
                return -1;
            }
            WindowsService winService = WindowsService.GetInstance();
            winService.MainModule = ServiceNowModuleMain.Instance;
            winService.ServiceName = StringTable.SERVICE_NAME;
            winService.StartType = WindowsService.ServiceStartType.Asynchron;

            // Run blocks until the service stops, and the exit code is then 0.
            System.ServiceProcess.ServiceBase.Run(new System.ServiceProcess.ServiceBase[] { winService });
            return 0;
        }
    }
}
