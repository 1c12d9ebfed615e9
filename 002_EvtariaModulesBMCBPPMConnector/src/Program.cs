/*
 * Process entry point. It either carries out a service install action chosen by the command-line
 * arguments, or runs the connector as a Windows service backed by the BMCBPPMModuleMain singleton.
 */
using System;
using System.ServiceProcess;
using Evtaria.Modules.BMCBPPMConnector.Resources;

namespace Evtaria.Modules.BMCBPPMConnector
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        static int Main(string[] args)
        {
            try
            {
                // A true result means the arguments named an install action that has been handled,
                // so the process exits with 0.
                if (WindowsService.ServiceInstallActionByParams(args))
                {

                    return 0;
                }
            }
            catch (Exception ex)
            {
                // Failures in the install step go to standard error, and the process returns -1.
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(ex.StackTrace);

                return -1;
            }

            WindowsService service = WindowsService.GetInstance();
            service.MainModule = BMCBPPMModuleMain.Instance;
            service.ServiceName = StringTable.SERVICE_NAME;
            service.StartType = WindowsService.ServiceStartType.Asynchron;

            // Blocks until the service stops.
            ServiceBase.Run(new ServiceBase[] { service });

            return 0;
        }
    }
}
