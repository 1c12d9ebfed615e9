using System;
using System.ServiceProcess;
using Evtaria.Modules;

namespace Evtaria.Modules.OcsModule
{
    /// <summary>
    /// Program Started the WindowsServer for M³ Office Communication Server ( Instant Messaging )
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Executes the M³ ocs module as Windows Service 
        /// </summary>
        static int Main(string[] args)
        {
            WindowsService oService;

            try
            {
                // Install and uninstall requests are handled here and end the process with 0
                // before any service object is built, so no module is loaded for them.
                if (WindowsService.ServiceInstallActionByParams(args))
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // A failed install action writes its message and stack trace to standard error and
                // exits with -1 instead of starting the service.
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(ex.StackTrace);
                return (-1);
            }

            oService = WindowsService.GetInstance();
            // The module must be assigned before ServiceBase.Run, since the service starts its
            // work from this reference.
            oService.MainModule = OcsMainModule.Instance;
            oService.StartType = WindowsService.ServiceStartType.Asynchron;
            oService.ServiceName = StringTable.SERVICE_NAME;

            // run service
            ServiceBase.Run(new ServiceBase[] { oService });

            // ServiceBase.Run blocks until the service stops, so 0 is returned only after
            // shutdown.
            return 0;
        }
    }
}
