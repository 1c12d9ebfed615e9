/*
 * Runs the SCO connector as a Windows service, unless the command-line arguments are consumed by
 * the service install action, in which case the process exits early.
 */
using System;
using System.Linq.Expressions;
using System.ServiceProcess;

namespace Evtaria.Modules
{
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                // A true result ends the process with 0 before any service runs; an exception
                // prints its message and stack trace to stderr and exits with -1.
                if (WindowsService.ServiceInstallActionByParams(args))
                    return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(ex.StackTrace);

                return -1;
            }

            WindowsService window = WindowsService.GetInstance();
            window.MainModule = Evtaria.Modules.SCOConnector.SCOModuleMain.Instance;
            window.ServiceName = Evtaria.Modules.SCOConnector.StringTables.StringTable.IDS_SERVICE_NAME;
            window.StartType = WindowsService.ServiceStartType.Asynchron;

            ServiceBase.Run(new ServiceBase[]  { window } );

            return 0;
        }
    }
}
