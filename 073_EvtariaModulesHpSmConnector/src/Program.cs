/*
 * Runs the connector as a Windows service, unless the command line asks for installing or
 * uninstalling, which is done instead of starting it.
 */
using System;
using System.ServiceProcess;

namespace Evtaria.Modules.HpSmConnector
{
    /// <summary>
    /// Entry point of the connector windows service.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                // True when any argument starts with /install or /uninstall; the process then
                // exits with 0 without starting the service.
                if (WindowsService.ServiceInstallActionByParams(args))
                    return 0;
            }
            catch (Exception eException)
            {
                Console.Error.WriteLine(eException.Message);
                Console.Error.WriteLine(eException.StackTrace);
                // An exception from the install step ends the process with -1 after writing its
                // message and stack trace to standard error.
                return -1;
            }

            // Configures the singleton before ServiceBase.Run, since GetInstance below returns
            // this same object.
            WindowsService service = WindowsService.GetInstance();
            service.MainModule = HpConnectorMainModule.Instance;
            service.StartType = WindowsService.ServiceStartType.Asynchron;
            service.ServiceName = StringTable.SERVICE_NAME;

            ServiceBase.Run(new ServiceBase[] { WindowsService.GetInstance() });
            return 0;
        }
    }
}
