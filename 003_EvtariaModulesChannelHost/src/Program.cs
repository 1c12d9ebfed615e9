/*
 * Entry point for the Windows service: install or uninstall arguments are handled and the process
 * exits. Otherwise the ChannelHostMain singleton is attached to the service wrapper and run under
 * the service control manager.
 */
using System;
using System.ServiceProcess; 

namespace Evtaria.Modules.ChannelHost
{
    static class Program
    {
        static int Main(string[] args)
        {
            try
            { 
                // check install, uninstall parameters
                if (WindowsService.ServiceInstallActionByParams(args))
                {
                    return 0;
                }
            }
            catch (Exception exc)
            {
                // A failed install action prints to stderr and exits with code -1.
                Console.Error.WriteLine(exc.Message);
                Console.Error.WriteLine(exc.StackTrace);
                return -1;
            }

            var service = WindowsService.GetInstance();
            service.MainModule = ChannelHostMain.Instance;
            service.StartType = WindowsService.ServiceStartType.Asynchron;

            service.ServiceName = StringTable.SERVICE_NAME;

            ServiceBase.Run(new[] { service });
            return 0;
        }
    }
}
