using System;
using System.ServiceProcess;

namespace Evtaria.Modules
{
   
   internal static class Program
    {

       /// <summary>
       /// Main entry point of windows/console program.
       /// </summary>
       /// <param name="args"><para>command line arguments:</para>
       /// <para>[installation/uninstallation] &lt;username&gt; &lt;password&gt; &lt;product code&gt; &lt;server name&gt;</para>
       /// <para>[installation] -u &lt;username&gt; &lt;password&gt; &lt;product code&gt; &lt;server name&gt;">
       /// </para></param>
       /// <returns>0 if everything is ok; -1 if program did not start.</returns>
       private static int Main(string[] args)
       {
           
           // Install and uninstall arguments are handled before any service setup. A failure there
           // is written to stderr and ends the program with -1, so no service is started.
           try
           {
               if (WindowsService.ServiceInstallActionByParams(args))
               {
                   //if True == an installation process occured
                   return 0;
               }
           }
           catch (Exception ex)
           {
               System.Console.Error.WriteLine(ex.Message);
               System.Console.Error.WriteLine(ex.StackTrace);
               return -1;
           }
        

           //Start as windows service
           WindowsService service = WindowsService.GetInstance();
           // The module, name and start type must be set before ServiceBase.Run, which blocks
           // until the service stops.
           service.MainModule = new Evtaria.Modules.FaxModule.FaxModuleMain();


           service.ServiceName = Evtaria.Modules.FaxModule.StringTable.SERVICE_NAME;
           service.StartType = Evtaria.Modules.WindowsService.ServiceStartType.Asynchron;

           ServiceBase.Run(new ServiceBase[] { WindowsService.GetInstance() });
           return 0;
       }
    }
   
        
}
