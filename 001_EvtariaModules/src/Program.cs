/*
 * Entry point: carries out an install action named on the command line, or otherwise runs the AD
 * synchronizer module as a Windows service.
 */
using System;
using System.ServiceProcess;

namespace Evtaria.Modules
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            try
            {
                // A handled install action ends the process with 0; any error is printed to
                // standard error and returns -1.
                if (WindowsService.ServiceInstallActionByParams(args))
                {
                    return 0;
                }
            }
            catch (Exception exc)
            {
                Console.Error.WriteLine(exc.Message);
                Console.Error.WriteLine(exc.StackTrace);
                return -1;
            }

            WindowsService service = WindowsService.GetInstance();
            service.MainModule = new ADSynchronizer.ADSynchronizerMain();
            service.ServiceName = ADSynchronizer.StringTable.SERVICE_NAME;
            // The module starts on its own thread, so OnStart returns at once.
            service.StartType = WindowsService.ServiceStartType.Asynchron;

            ServiceBase.Run(new ServiceBase[] { service });

            return 0;
        }
    }
}
