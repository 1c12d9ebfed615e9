/*
 * Either performs an install action chosen by the command-line arguments or runs as a Windows
 * service hosting the serial connector module, configured on the WindowsService instance before
 * the run starts.
 */
using System.ServiceProcess;
using System;
using Evtaria.Modules.SerialConnector;
using System.Security.Principal;

namespace Evtaria.Modules
{
    /// <summary>
    /// Main entry point for the application.
    /// </summary>
    static class Program
    {
        private static int Main(string[] args)
        {
            try
            {
                // A true result means the arguments were an install action, so the process exits
                // without starting the service.
                if (WindowsService.ServiceInstallActionByParams(args))
                    return 0;
            }
            catch (Exception err)
            {
                Console.Error.WriteLine(err.Message);
                Console.Error.WriteLine(err.StackTrace);
                return -1;
            }

            WindowsService ws = WindowsService.GetInstance();

            ws.MainModule = new SerialConnectorMain();

            ws.StartType = WindowsService.ServiceStartType.Asynchron;

            ws.ServiceName = StringTable.SERVICE_NAME;

            // Blocks until the service stops, so the settings above must be made first.
            ServiceBase.Run(new ServiceBase[] { WindowsService.GetInstance() });

            return 0;
        }
    }
}
