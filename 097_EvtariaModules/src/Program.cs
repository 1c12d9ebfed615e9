/*
 * Entry point of the Windows service. Install or uninstall arguments are handled and the process
 * exits; otherwise the service gets the connector module and runs under the service control
 * manager.
 */
using System;
using System.ServiceProcess;

namespace Evtaria.Modules
{

    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static int Main(string[] args)
        {
            try {
                // True means the arguments asked for an install action, which has finished, so the
                // exit code is 0; an exception exits with -1.
                if (WindowsService.ServiceInstallActionByParams(args))
                    return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(e.StackTrace);
                return -1;
            }

            // do service stuff
            WindowsService serv = WindowsService.GetInstance();
            serv.MainModule = new MOMConnector.MOMConnectorMainModule();
            serv.StartType = WindowsService.ServiceStartType.Asynchron;
            serv.ServiceName = MOMConnector.StringTable.SERVICE_NAME;

            // Blocks until the service stops.
            ServiceBase.Run(new ServiceBase[] 
                                {
                                    WindowsService.GetInstance()
                                });

            return 0;
        }
    }
}
