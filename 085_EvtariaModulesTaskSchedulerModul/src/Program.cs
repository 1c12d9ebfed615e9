using System;
using System.ServiceProcess;

namespace Evtaria.Modules.TaskSchedulerModule
{
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                if (WindowsService.ServiceInstallActionByParams(args))
                {
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return -1;
            }

            var service = WindowsService.GetInstance();
            service.MainModule = TaskSchedulerMainModule.Instance;
            service.ServiceName = StringTable.SERVICE_NAME;
            service.StartType = WindowsService.ServiceStartType.Asynchron;

            ServiceBase.Run(new ServiceBase[] { WindowsService.GetInstance() });
            return 0;
        }
    }
}
