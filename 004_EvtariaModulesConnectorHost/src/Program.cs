/*
 * Runs the connector host as a Windows service. Command-line arguments may first trigger an
 * install action that ends the process; otherwise the host main module is attached to the
 * singleton service wrapper, which is handed to the service control manager.
 */
using System;
using System.Data.SqlTypes;
using System.ServiceProcess;
using System.Windows.Forms;
using Evtaria.Common.Definitions;
using Evtaria.Node;
using Evtaria.Modules;



namespace Evtaria.Modules.ConnectorHost
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static int Main(string[] args)
        {
            WindowsService winservice;
            try
            {
                // True means the arguments named an install action that has been carried out, so
                // the process exits with 0.
                if (WindowsService.ServiceInstallActionByParams(args) == true) return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine(e.StackTrace);
                return -1;
            }

            winservice = WindowsService.GetInstance();
            winservice.MainModule = ConnectorHostMain.Instance;
            // The module starts on its own thread, so OnStart returns at once.
            winservice.StartType = WindowsService.ServiceStartType.Asynchron;
            winservice.ServiceName = StringTable.SERVICE_NAME;
            ServiceBase.Run(new ServiceBase[] { winservice }); return 0;
        }
    }
}
