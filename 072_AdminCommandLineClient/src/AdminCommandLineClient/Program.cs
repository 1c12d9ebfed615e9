/*
 * Runs one administrative task chosen on the command line and ends the process with that task's
 * result code. Main reads the options and picks the UI mode, then attaches to the parent console
 * if asked. It stops when another instance holds the named mutex, then checks the task and
 * connection options. It then hands the work to PasswordHasher, UTCUpgrader,
 * AssemblyTypeInAppConfigUpgrader or the IIS binding code. Each outcome Main reports goes through
 * WriteConsoleResult, which prints the message in console mode and then calls Environment.Exit.
 * The UI mode sits in a static field that this helper and the per-task error dialogs read.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Threading;
using Evtaria.Common.Logging;
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA;
using System.Windows.Forms;

namespace AdminCommandLineClient
{
    static class Program
    {
        #region Allocate console

        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
        internal static extern int AllocConsole();

        #endregion

        #region Console

        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        static extern bool AttachConsole(int dwProcessId);

        [System.Runtime.InteropServices.DllImport("kernel32", SetLastError = true)]
        static extern bool FreeConsole();

        /// <summary>
        /// Never returns, because Environment.Exit ends the process with iReturnCode, so the return
        /// and break statements after each call are never reached. SendWait blocks until the
        /// simulated Enter keystroke has been processed by the active window.
        /// </summary>
        static void WriteConsoleResult(string strResult, int iReturnCode)
        {
            if (m_uiMode == UIModes.Console)
            {
                Console.WriteLine();
                Console.WriteLine(strResult);
                Console.WriteLine();
                SendKeys.SendWait("{ENTER}");
            }

            Environment.Exit(iReturnCode);
        }

        #endregion

        #region Main

        /// <summary>
        /// Option prefixes including the trailing colon, as written in the usage text.
        /// </summary>
        private static string KEY_CONN = "-conn:";
        private static string KEY_PROFNAME = "-profname:";
        private static string KEY_PROFPWD = "-profpwd:";
        private static string KEY_TASK = "-task:";
        private static string KEY_SHOWUI = "-showui:";
        private static string KEY_SHOWCONSOLE = "-showconsole:";
        private static string KEY_ASSEMBLYFILE = "-assemblyfile:";
        private static string KEY_TYPE = "-type:";
        private static string KEY_APPCONFIGFILE = "-appconfig:";
        private static string KEY_XPATH = "-xpath:";
        
        
        
        /// <summary>
        /// Passed to CommandLineArgs together with the raw arguments; HasKeyAndValue and GetValue
        /// are then queried with these same strings.
        /// </summary>
        private static string[] KEYS = new string[] {KEY_TASK, KEY_CONN, KEY_PROFNAME, KEY_PROFPWD, KEY_SHOWUI, KEY_SHOWCONSOLE,KEY_ASSEMBLYFILE,KEY_TYPE,KEY_APPCONFIGFILE, KEY_XPATH };


        /// <summary>
        /// Held in a static field so the named mutex object stays referenced for the whole run.
        /// </summary>
        private static Mutex m_mutex;

        /// <summary>
        /// Set once from the options in Main, then read by WriteConsoleResult and by each task
        /// branch.
        /// </summary>
        private static UIModes m_uiMode = UIModes.NoUI;


        /// <summary>
        /// The Windows Forms message boxes and the progress dialog used in WindowsForms mode
        /// require a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main()
        {
            string strUsage = "Usage: AdminCommandLineClient.exe -task:\"<HashPWD/UpgradeUTC>\" -conn:\"<ODBC Database Connection String>\" [-profname:] [-profpwd:] [-showui:\"<1/0>\"]";

            #region Read params

            // Unlike a Main args parameter, Environment.GetCommandLineArgs includes the program
            // path as element 0.
            CommandLineArgs args = new CommandLineArgs(Environment.GetCommandLineArgs(), KEYS);

            m_uiMode = UIModes.NoUI;
            // -showui takes precedence over -showconsole, and both need exactly "1". Values such
            // as "true" or "01" leave NoUI, which shows nothing and only sets the exit code.
            if (args.HasKeyAndValue(KEY_SHOWUI) && args.GetValue(KEY_SHOWUI) == "1")
            {
                m_uiMode = UIModes.WindowsForms;
            }
            else if (args.HasKeyAndValue(KEY_SHOWCONSOLE) && args.GetValue(KEY_SHOWCONSOLE) == "1")
            {
                m_uiMode = UIModes.Console;
            }

            #endregion

            #region Attach console if run from cmd line and show console requested

            if (m_uiMode == UIModes.Console)
            {
                try
                {
                    // The value -1 attaches to the console of the parent process, so Console
                    // writes appear in the window of the shell that started the program; a false
                    // return is ignored.
                    AttachConsole(-1);
                }
                catch (EntryPointNotFoundException)
                {
                    // No kernel32 (Mono on Linux): the output already goes to the parent's terminal.
                }
            }

            #endregion

            #region Check if already running

            bool bCreatedNew;
            // With initiallyOwned true, the first instance owns the named mutex; a later instance
            // gets bCreatedNew false and exits with -1.
            m_mutex = new Mutex(true, "Enterprise Alert® Upgrade Tool", out bCreatedNew);

            if (!bCreatedNew)
            {
                WriteConsoleResult("The application is already running.", -1);
                return;
            }

            #endregion

            #region Check params

            // Without -task, only the usage text is printed, with exit code -1.
            if (!args.HasKeyAndValue(KEY_TASK))
            {
                WriteConsoleResult(strUsage, -1);
                return;
            }

            TaskTypes eTask = TaskTypes.None;
            try
            {
                // Enum.Parse is case-sensitive and also accepts numbers. "HashPWD" or "1" select
                // the hash task, and "hashpwd" throws and lands in the catch. An undefined number
                // such as "9", or the name "None", parses and falls to the default branch.
                eTask = (TaskTypes)Enum.Parse(typeof(TaskTypes), args.GetValue(KEY_TASK));
            }
            catch
            {
                WriteConsoleResult("Invalid task. \r\n" + strUsage, -1);
                return;
            }

            // Only the two database tasks insist on -conn; the HTTPS task uses it if present, and
            // the config task never reads it.
            if (eTask == TaskTypes.HashPWD || eTask == TaskTypes.UpgradeUTC)
            {
                if (!args.HasKeyAndValue(KEY_CONN))
                {
                    WriteConsoleResult("Connection string is required. \r\n" + strUsage, -1);
                    return;
                }
            }

            #endregion
            
            #region Run task

            string strError;
            int iRes;

            switch (eTask)
            {
                case TaskTypes.HashPWD:
                    #region Hash Pwd Task

                    string strProfName = args.GetValue(KEY_PROFNAME);
                    string strProfPwd = args.GetValue(KEY_PROFPWD);
                    string strDbConn = args.GetValue(KEY_CONN);
                    // A profile name plus a password, even an empty one, hashes that single
                    // profile; otherwise the connection-only HashPasswords call is made.
                    if (!string.IsNullOrEmpty(strProfName) && strProfPwd != null)
                    {
                        // The TaskResults value becomes the exit code: OK is 0, PwdAlreadyHahsed
                        // is 1, and the errors are -1 to -3.
                        iRes = (int)PasswordHasher.HashPassword(strDbConn, strProfName, strProfPwd, out strError);
                    }
                    else
                    {
                        iRes = (int)PasswordHasher.HashPasswords(strDbConn, out strError);
                    }

                    // Only negative codes raise the dialog, so the already-done results 1 and 2
                    // exit quietly.
                    if (m_uiMode == UIModes.WindowsForms && iRes < 0)
                    {
                        MessageBox.Show("An error occurred while upgrading the passwords in the database. Please contact your support representative for resolving this problem or rerun the installation. Error details: " + (strError ?? ""), "Password Upgrade Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    // strError may be null, in which case Console.WriteLine writes just an empty
                    // line.
                    WriteConsoleResult(strError, iRes);

                    break;

                    #endregion
                case TaskTypes.UpgradeUTC:
                    #region UTC Upgrade Task

                    strDbConn = args.GetValue(KEY_CONN);

                    // The UI mode is passed on so the upgrader can drive its own progress dialog
                    // or console lines.
                    iRes = (int)UTCUpgrader.UpgradeToUTC(strDbConn, m_uiMode, out strError);

                    if (m_uiMode == UIModes.WindowsForms && iRes < 0)
                    {
                        MessageBox.Show("An error occurred while upgrading the database dates to UTC. Please contact your support representative for resolving this problem or rerun the installation. Error details: " + (strError ?? ""), "Date Upgrade Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    WriteConsoleResult(strError, iRes);

                    break;

                    #endregion
                case TaskTypes.WriteAssemblyTypeFQDNInAppConfig:
                    #region Write Type FQDN Task

                    // The four values come straight from the options and are not checked here
                    // before the call.
                    iRes = (int)AssemblyTypeInAppConfigUpgrader.WriteAssemblyTypeFullQualifiedNameInAppConfig(args.GetValue(KEY_ASSEMBLYFILE), args.GetValue(KEY_TYPE), args.GetValue(KEY_APPCONFIGFILE), args.GetValue(KEY_XPATH), out strError);

                    if (m_uiMode == UIModes.WindowsForms && iRes < 0)
                    {
                        MessageBox.Show("An error occurred while upgrading the database dates to UTC. Please contact your support representative for resolving this problem or rerun the installation. Error details: " + (strError ?? ""), "Date Upgrade Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    WriteConsoleResult(strError, iRes);

                    break;

                    #endregion

                case TaskTypes.SetHttpsBindingInIIS:
                    #region Set Https Task

                    try
                    {
                        // -conn is optional for this task; without it, the DNS fallback below
                        // decides the host name.
                        string strDbConn2 = args.GetValue(KEY_CONN);
                        string machineName = Environment.MachineName;
                        string ALERT_MANAGER_DOMAIN = null;
                        // A failure while connecting or reading DNPostfix is swallowed, which
                        // leaves the postfix null so the DNS branch runs.
                        try
                        {
                            if (!string.IsNullOrEmpty(strDbConn2))
                            {
                                BaseDataManager.SetDatabaseConnection(strDbConn2, true);
                                ALERT_MANAGER_DOMAIN = KeyValueCollectionManager.GetValueString("MMEA", "DNPostfix", null);
                            }
                        }
                        catch { }
                        // If name resolution throws, machineName keeps the plain
                        // Environment.MachineName assigned above.
                        try
                        {
                            if (!string.IsNullOrEmpty(ALERT_MANAGER_DOMAIN))
                            {
                                // The postfix is appended as-is, so it must carry its own leading
                                // dot; the combined name is lowercased.
                                machineName = System.Environment.MachineName + ALERT_MANAGER_DOMAIN;
                                machineName = machineName.ToLower();
                            }
                            else
                            {
                                // Fallback: the host name DNS reports for localhost, with the
                                // machine's domain appended unless the host name already contains
                                // it. An empty domain counts as contained, since Contains of an
                                // empty string is true, so the host name is then used alone.
                                string DomainName = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties().DomainName;
                                string hn = System.Net.Dns.GetHostEntry("localhost").HostName;
                                if (!hn.Contains(DomainName))
                                {
                                    machineName = hn + '.' + DomainName;
                                }
                                else machineName = hn;
                            }
                        }
                        catch { }
                        // The log file is placed next to the executable, regardless of the working
                        // directory.
                        var logger = new CTraceLogger(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "/AdminCommandLineClient.log", false);
                        logger.SetLoggingLevel(1);
                        // A true return means a new binding and certificate were installed, false
                        // that a binding already existed; both count as success with exit code 0.
                        if (IISManager.SetHttpsBindingInIIS(machineName, null,false, true, logger))
                        {
                            strError = "HTTPS Binding und self signed certificate in IIS successfully installed.";
                        }
                        else
                        {
                            strError = "HTTPS Binding already exists in IIS.";
                        }
                        iRes = 0;

                    }
                    catch (Exception ex)
                    {
                        iRes = -1;
                        // LogException returns the text that is reported as the error message,
                        // together with exit code -1.
                        strError = BaseTask.LogException(ex);
                    }

                    if (m_uiMode == UIModes.WindowsForms && iRes < 0)
                    {
                        MessageBox.Show("An error occurred while setting HTTPS binding in IIS. Please contact your support representative for resolving this problem or rerun the installation. Error details: " + (strError ?? ""), "HTTPS Binding Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    WriteConsoleResult(strError, iRes);

                    break;

                    #endregion
                // Reached by TaskTypes.None and by numeric task values outside the enum.
                default:
                    WriteConsoleResult("Unknown task. \r\n" + strUsage, -1);
                    break;
            }

            #endregion
        }

        #endregion
    }
}
