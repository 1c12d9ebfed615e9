using System;
using Evtaria.Common.ExceptionHandling;
using Evtaria.Modules.SMSFinder;

namespace Evtaria.Modules
{
    /// <summary>
    /// The program start - launch our service or start it directly in console mode
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Defines the main entry point for the application.
        /// </summary>
        static int Main(string[] args)
        {
            WindowsService service;
            try
            {
                // parse parameters to distinguish between
                // install, uninstall, update and standard call
                if (WindowsService.ServiceInstallActionByParams(args))
                    return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(ex.StackTrace);
                return -1;
            }

            // Reached only when the arguments did not ask for an install action; any exception
            // there ends the process with exit code -1 before the service is built.
            service = WindowsService.GetInstance();

            // Assign our actual Module as implementation, the rest is Framework
            service.MainModule = new SMSFinderModuleMain();

            // The start type is set before Run so it is in place for the service framework.
            service.StartType = WindowsService.ServiceStartType.Asynchron;

            // We assign the Service Name
            service.ServiceName = StringTable.SERVICE_NAME;

            // Start the service normally
            System.ServiceProcess.ServiceBase.Run(service);

            // ServiceBase.Run blocks until the service stops, so this return happens only after
            // shutdown.
            return 0;
        }
    }
}
