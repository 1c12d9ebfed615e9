/*
 * Service entry point: install-style arguments are handled by WindowsService and end the process;
 * otherwise an SCSMConnectorMainModule is attached to the WindowsService instance and run under
 * the service control manager.
 */
using System;
using System.ServiceProcess;

using Evtaria.Modules.SCSMConnector;

namespace Evtaria.Modules
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static int Main(string[] args)
        {
            try
            {
                // True means the arguments named an action that was carried out, so the process
                // exits with 0 without starting the service; an exception here is written to
                // standard error and yields -1.
                if ( WindowsService.ServiceInstallActionByParams( args ) == true )
                {
                    return 0;
                }
            }
            catch( Exception ex )
            {
                Console.Error.WriteLine( ex.Message );
                Console.Error.WriteLine( ex.StackTrace );
                return (-1);
            }

            WindowsService windowsService = WindowsService.GetInstance();
            windowsService.MainModule = new SCSMConnectorMainModule();
            windowsService.StartType = WindowsService.ServiceStartType.Asynchron;
            windowsService.ServiceName = SCSMConnector.StringTable.SERVICE_NAME;
            // GetInstance() is called again here, so this relies on it returning the same object
            // configured above.
            ServiceBase.Run( new ServiceBase[] { WindowsService.GetInstance() } );

            return 0;
        }
    }
}
