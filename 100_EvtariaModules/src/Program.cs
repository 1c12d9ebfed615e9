/*
 * Runs the push notifications module as a Windows service, or carries out a service install action
 * chosen by the command-line arguments and then exits.
 */
using System;
using Evtaria.Common.Security;

namespace Evtaria.Modules
{
    internal static class Program
    {
        /// <summary>
        /// Loads the RSA keys for the "EnterpriseAlert" key store and discards the result. Any
        /// exception is swallowed, so the install paths still return their exit code.
        /// </summary>
        private static void InitKeyStore()
        {
            try
            {
                var cryptHelper = new CryptHelper(true);
                cryptHelper.GetRSAKeysFromKeyStore("EnterpriseAlert");
            }
            catch
            {
            }
        }

        private static int Main(string[] args)
        {
            try
            {
                // When the arguments select an install action, it runs and the process exits with
                // 0. On any exception it exits with -1. Without such an action, control falls
                // through to run as a service.
                if (WindowsService.ServiceInstallActionByParams(args))
                {
                    InitKeyStore();
                    return 0;
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(ex.StackTrace);
                InitKeyStore();
                return -1;
            }

            // The singleton is configured fully before ServiceBase.Run, which blocks until the
            // service stops.
            var service = WindowsService.GetInstance();
            service.MainModule = Evtaria.Modules.PushNotifications.PushNotificationsModuleMain.Instance;
            service.StartType = WindowsService.ServiceStartType.Asynchron;
            service.ServiceName = Evtaria.Modules.PushNotifications.Services.StringTable.SERVICE_NAME;
            System.ServiceProcess.ServiceBase.Run(new System.ServiceProcess.ServiceBase[] { service });
            return 0;
        }
    }
}
