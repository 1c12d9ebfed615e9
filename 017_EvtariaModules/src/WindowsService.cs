/*
 * Hosts one MainModule as a Windows service and installs or uninstalls the calling program as a
 * service. The instance from GetInstance needs its MainModule assigned before the service
 * controller calls OnStart, which starts the module synchronously or asynchronously according to
 * StartType, and OnStop stops it. ServiceInstallActionByParams scans the command line for an
 * install or uninstall switch and drives an AssemblyInstaller, setting the run-as account on every
 * ServiceProcessInstaller in the installer tree just before installation. Both actions log to
 * ServiceInstall.log next to the assembly.
 */
using System;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using Evtaria.Common.Logging;
using Evtaria.Modules.Testing;

namespace Evtaria.Modules
{
    /// <summary>
    /// Base for all WindowsServices
    /// </summary>
    public class WindowsService : ServiceBase
    {
        /// <summary>
        /// Defines type for starting a linked module
        /// </summary>
        public enum ServiceStartType
        {
            /// <summary>
            /// synchron
            /// </summary>
            Synchron = 0,
            /// <summary>
            /// asynchron
            /// </summary>
            Asynchron,
        }

        /// <summary>
        /// Asynchronous unless set otherwise; the property is write-only.
        /// </summary>
        private ServiceStartType m_StartType = ServiceStartType.Asynchron;
        public ServiceStartType StartType
        {
            set { m_StartType = value; }
        }

        /// <summary>
        /// Created on the first GetInstance call; with the constructor private, this is the only
        /// instance the shown code creates.
        /// </summary>
        private static WindowsService m_Instance;
        /// <summary>
        /// Return instance
        /// </summary>
        /// <returns></returns>
        public static WindowsService GetInstance()
        {
            if (m_Instance == null)
                m_Instance = new WindowsService();
            return m_Instance;
        }

        private MainModule m_MainModule;
        public MainModule MainModule
        {
            set { m_MainModule = value; }
        }

        private IContainer components;

        /// <summary>
        /// Constructor
        /// </summary>
        private WindowsService()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when no module was assigned or it is not of type T.
        /// </summary>
        public T GetModule<T>() where T : MainModule
        {
            return m_MainModule as T;
        }
        
        /// <summary>
        /// Requires MainModule to have been assigned; the start type decides whether OnStart waits
        /// for the module to start.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            if (m_StartType == ServiceStartType.Asynchron)
                m_MainModule.StartModuleAsynch();
            else
                m_MainModule.StartModule();
        }

        protected override void OnStop()
        {
            m_MainModule.StopModule();

            // Under Mono, System.Messaging's RabbitMQ provider keeps a thread for each pending
            // receive and its pooled AMQP connections in the foreground, where MSMQ has none, so the
            // process would outlive its stopped service. It ends as on Windows, a moment after
            // mono-service has returned from the service and removed its lock file.
            if (Type.GetType("Mono.Runtime") != null)
                new System.Threading.Thread(() => { System.Threading.Thread.Sleep(1000); Environment.Exit(ExitCode); }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// For Debugging purpose
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void SetMainServiceFromTester()
        {
            // The attribute removes calls to this method from release builds; when the tester has
            // no module, the current one is kept.
            var mainService = Tester.GetInstance().GetModule<MainModule>();
            if (mainService != null)
            {
                m_MainModule = mainService;
            }
        }

        public static bool ServiceInstallActionByParams(string[] args)
        {
            // GetCallingAssembly is evaluated here, so it names the program that called this
            // overload, not this library, and that program is what gets installed.
            return ServiceInstallActionByParams(Assembly.GetCallingAssembly(), args);
        }

        public static bool ServiceInstallActionByParams(Assembly assembly, string[] args)
        {
            // The first matching switch wins and ends the scan; the result is false when no
            // argument matches. Example: { "username=x", "-u" } uninstalls. The whole array,
            // switches included, is passed on to AssemblyInstaller.
            foreach (string arg in args)
            {
                switch (arg)
                {
                    case "-i":
                    case "-install":
                        ServiceInstall(assembly, args);
                        return true;
                    case "-u":
                    case "-uninstall":
                        ServiceUninstall(assembly, args);
                        return true;
                }
            }
            return false;
        }

        private static void ServiceInstall(Assembly assembly, string[] args)
        {
            ServiceAccount accountType;
            var logger = new CTraceLogger(Path.Combine(Path.GetDirectoryName(assembly.Location), "ServiceInstall.log"), false);
            logger.SetLoggingLevel(2);
            logger.LogInfo("WindowsService::ServiceInstall()", "Installing Windows Service...");

            using (var ti = new AssemblyInstaller(assembly, args))
            {
                System.Collections.IDictionary state = new System.Collections.Hashtable();
                ti.UseNewContext = true;
                try
                {
                    string strServiceLogonUsername = null;
                    string strServiceLogonPassword = null;
                    // LocalSystem unless both a username and a password are given below.
                    accountType = ServiceAccount.LocalSystem;

                    foreach (string param in args)
                    {
                        // Prefixes match case-insensitively, and 9 is the length of both
                        // "username=" and "password="; spaces and quotes are trimmed, so
                        // password="a b" yields a b. A later occurrence replaces an earlier one.
                        if (param.StartsWith("username=", StringComparison.CurrentCultureIgnoreCase))
                            strServiceLogonUsername = param.Substring(9).Trim(' ', '\"');
                        else
                        if (param.StartsWith("password=", StringComparison.CurrentCultureIgnoreCase))
                            strServiceLogonPassword = param.Substring(9).Trim(' ', '\"');
                    }

                    // A username without a password, or the reverse, falls back to LocalSystem.
                    if (!string.IsNullOrEmpty(strServiceLogonUsername) && !string.IsNullOrEmpty(strServiceLogonPassword))
                    {
                        logger.LogInfoFormat("Setting run-as account to '{0}'...", strServiceLogonUsername);
                        accountType = ServiceAccount.User;
                    }
                    else
                    {
                        logger.LogInfoFormat("Setting run-as account to '{0}'...", accountType.ToString());
                    }

                    string strAccountUsername = accountType == ServiceAccount.User ? strServiceLogonUsername : null;
                    string strAccountPassword = accountType == ServiceAccount.User ? strServiceLogonPassword : null;

                    // Runs from inside Install, just before the installers act, and walks the
                    // whole tree of ti; finding no ServiceProcessInstaller only logs a warning and
                    // installation goes on with its own account settings.
                    InstallEventHandler handler = new InstallEventHandler((sender, e) =>
                    {
                        if (SetAccountToServiceProcessInstallers(ti, accountType, strAccountUsername, strAccountPassword) < 1)
                        {
                            // Not found => Error
                            logger.LogWarn("No ServiceProcessInstaller found for setting run-as account.");
                        }
                    });

                    ti.BeforeInstall += handler;

                    // Install and Commit share one state dictionary, which the catch below hands
                    // to Rollback if either fails.
                    ti.Install(state);
                    ti.Commit(state);

                    ti.BeforeInstall -= handler;
                }
                catch (Exception ex)
                {
                    string strMsg = logger.FormatExceptionLogString(ex);
                    // When the inner exception is a ReflectionTypeLoadException with loader
                    // exceptions, the first loader exception is logged in place of the outer one.
                    if ((ex.InnerException is System.Reflection.ReflectionTypeLoadException) && ((ex.InnerException as System.Reflection.ReflectionTypeLoadException).LoaderExceptions != null)
                        && ((ex.InnerException as System.Reflection.ReflectionTypeLoadException).LoaderExceptions.Length > 0))
                        strMsg = logger.FormatExceptionLogString((ex.InnerException as System.Reflection.ReflectionTypeLoadException).LoaderExceptions[0]);
                    logger.LogError("WindowsService::ServiceInstall()", strMsg);
                    try
                    {
                        logger.LogInfo("WindowsService::ServiceInstall()", "Rolling back...");
                        // A failing rollback is ignored so the original exception is the one
                        // rethrown.
                        ti.Rollback(state);
                    }
                    catch { }
                    throw;
                }
            }

            logger.LogInfo("WindowsService::ServiceInstall()", "Windows Service successfully installed.");
        }

        private static void ServiceUninstall(Assembly assembly, string[] args)
        {
            var logger = new CTraceLogger(Path.Combine(Path.GetDirectoryName(assembly.Location), "ServiceInstall.log"), false);
            logger.SetLoggingLevel(2);
            logger.LogInfo("WindowsService::ServiceUninstall()", "Uninstalling Windows Service...");
            using (var ti = new AssemblyInstaller(assembly, args))
            {
                System.Collections.IDictionary state = new System.Collections.Hashtable();
                ti.UseNewContext = true;
                try
                {
                    // No rollback on uninstall: a failure is logged and rethrown.
                    ti.Uninstall(state);
                }
                catch (Exception ex)
                {
                    logger.LogError("WindowsService::ServiceUninstall()", logger.FormatExceptionLogString(ex));
                    throw;
                }
            }
            logger.LogInfo("WindowsService::ServiceUninstall()", "Service successfully uninstalled.");

        }

        /// <summary>
        /// Depth-first over the installer tree: every ServiceProcessInstaller found gets the same
        /// account, username and password, and the return value counts them. Example: ti holding
        /// one ServiceProcessInstaller among its children returns 1.
        /// </summary>
        private static int SetAccountToServiceProcessInstallers(Installer installer, ServiceAccount accountType, string strUsername, string strPassword)
        {
            int nCount = 0;

            var spi = installer as System.ServiceProcess.ServiceProcessInstaller;
            if (spi != null)
            {
                spi.Account = accountType;
                spi.Username = strUsername;
                spi.Password = strPassword;
                ++nCount;
            }

            foreach (Installer installerX in installer.Installers)
            {
                nCount += SetAccountToServiceProcessInstallers(installerX, accountType, strUsername, strPassword);
            }

            return nCount;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

        }
    }
}
