/*
 * Reads and writes the anonymous and Windows authentication switches of IIS virtual directories
 * through Microsoft.Web.Administration, with an older IIS 6 path kept on the obsolete setter. A
 * single lazily created instance is shared through Instance. Each public method opens its own
 * ServerManager, edits applicationHost configuration and calls CommitChanges only after every edit
 * has succeeded. Missing configuration sections surface as ApplicationException, and the obsolete
 * setter wraps every failure the same way. Logging goes through a settable logger that falls back
 * to the default one.
 */
using System.Threading.Tasks;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.Logging;

namespace Evtaria.Modules.ADSynchronizer.Synchronization
{
	using System;
	using System.DirectoryServices;
	using System.Linq;
	using Microsoft.Web.Administration;
    using Evtaria.Models.ActiveDirectory;
    using Directory = System.DirectoryServices.DirectoryEntry;

    /// <summary>
    /// Has a private constructor, so callers reach it only through Instance.
    /// </summary>
    internal class IISManager
    {
        public CTraceLogger Logger
        {
            get { return _logger; }
            // A null assignment restores the default logger, so Logger is never null when the
            // methods below log through it.
            set
            {
                _logger = value ?? CTraceLogger.GetDefaultLogger();
            }
        }
        private CTraceLogger _logger = CTraceLogger.GetDefaultLogger();
        #region ctor and Instance
        private IISManager()
        {
        }

        private static IISManager _instance;
        public static IISManager Instance
        {
            // Built on the first read and reused after that. Every method opens its own
            // ServerManager, so the instance holds no IIS state apart from the logger.
            get { return _instance ?? (_instance = new IISManager()); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Maps the two authentication switches to one mode, and anonymous wins when both are
        /// enabled. For example, anonymous=true and windows=true gives Anonymous, anonymous=false
        /// and windows=true gives Windows, and both false gives None. Hybrid is never returned, so
        /// a directory set to Hybrid by UpdateVirtualDirectoryAccess reads back as Windows.
        /// </summary>
        public AuthenticationModes GetVirtualDirectoryAccess(string strDirectoryPath)
        {
            using (ServerManager mgr = new ServerManager())
            {
                Configuration config = mgr.GetApplicationHostConfiguration();
                if (config == null)
                {
                    // Here a missing host configuration is reported as ArgumentException, while
                    // UpdateVirtualDirectoryAccess uses ApplicationException for the same case.
                    throw new ArgumentException("No host configuration found.");
                }

                // Get the anonymousAuthentication section.
                var blAnonymousAccess = false;
                try
                {
                    object oAnonymousAllowed = null;
			        var section = config.GetSection("system.webServer/security/authentication/anonymousAuthentication", strDirectoryPath);
                    if (section != null)
                    {
                        // A missing section or missing attribute leaves the value null, which
                        // counts as disabled.
                        oAnonymousAllowed = section["enabled"];
                    }

		            // The comparison ignores case because a boxed bool prints as "True". This also
		            // accepts a string attribute holding "true" in any casing.
		            blAnonymousAccess = oAnonymousAllowed != null && oAnonymousAllowed.ToString().Equals("true", StringComparison.InvariantCultureIgnoreCase);
                }
                catch (System.IO.FileNotFoundException)
                {
                    // The IIS API reports a missing section as FileNotFoundException. It is turned
                    // into ApplicationException, and the original exception is not attached.
                    throw new ApplicationException(string.Format("The anonymousAuthentication section could not be found for {0}", strDirectoryPath));
                }

                var blWindowsAccess = false;
                try
                {
                    object oWindowsAllowed = "";
			        var section = config.GetSection("system.webServer/security/authentication/windowsAuthentication", strDirectoryPath);
                    if (section != null)
                    {
                        oWindowsAllowed = section["enabled"];
                    }

		            blWindowsAccess = oWindowsAllowed != null && oWindowsAllowed.ToString().Equals("true", StringComparison.InvariantCultureIgnoreCase);
                }
                catch (System.IO.FileNotFoundException)
                {
                    throw new ApplicationException(string.Format("The windowsAuthentication section could not be found for {0}", strDirectoryPath));
                }

                if (blAnonymousAccess)
                {
                    return AuthenticationModes.Anonymous;
                }
                if (blWindowsAccess)
                {
                    return AuthenticationModes.Windows;
                }

                return AuthenticationModes.None;
            }
        }
        /// <summary>
        /// Writes both switches so that exactly one mode, or none, is active. Anonymous turns
        /// anonymous on and Windows off. Windows and Hybrid both turn Windows on and anonymous off.
        /// Any other value turns both off.
        /// </summary>
        public void UpdateVirtualDirectoryAccess(string strDirectoryPath, AuthenticationModes authenticationMode)
        {
            using (ServerManager mgr = new ServerManager())
            {
                Configuration config = mgr.GetApplicationHostConfiguration();
                if (config == null)
                {
                    throw new ApplicationException("No host configuration found.");
                }

                // Enable the anonymousAuthentication
                try
                {
			        var section = config.GetSection("system.webServer/security/authentication/anonymousAuthentication", strDirectoryPath);
                    // The change is staged in memory only, so a failure on the second section
                    // below leaves IIS untouched because CommitChanges is never reached.
                    section["enabled"] = (authenticationMode == AuthenticationModes.Anonymous);
                }
                catch (System.IO.FileNotFoundException)
                {
                    throw new ApplicationException(string.Format("The anonymousAuthentication section could not be found for {0}", strDirectoryPath));
                }

                // Enable the windowsAuthentication
                try
                {
			        var section = config.GetSection("system.webServer/security/authentication/windowsAuthentication", strDirectoryPath);
                    section["enabled"] = (authenticationMode == AuthenticationModes.Windows || authenticationMode == AuthenticationModes.Hybrid);
                }
                catch (System.IO.FileNotFoundException)
                {
                    throw new ApplicationException(string.Format("The windowsAuthentication section could not be found for {0}", strDirectoryPath));
                }

                // Saves both edits to applicationHost configuration in a single commit.
                mgr.CommitChanges();
            }
        }

        /// <summary>
        /// Runs the synchronous IIS work on a thread pool thread. It returns true when settings
        /// were written and false when the IIS 6 path found them already matching. Every exception
        /// reaches the awaiting caller as an ApplicationException that carries only the message.
        /// </summary>
        [System.Obsolete("Use UpdateVirtualDirectoryAccess. IIS6 is not supported.")]
        public async Task<bool>
            SetVirtualDirectoryAccess(string strDirectoryName, bool bEnableAnon, bool bEnableWindows)
        {
            return await Task.Run(() =>
            {
                try
                {
                    Logger.LogDebug("SET VIRTUAL DIRECTORY ACCESS START");

                    // Prepends a slash unless the name already starts with one, so "Portal"
                    // becomes "/Portal". The location match and the metabase path both depend on
                    // that leading slash.
                    if (strDirectoryName.IndexOf("/", StringComparison.Ordinal) != 0)
                    {
                        strDirectoryName = "/" + strDirectoryName;
                    }
                    Logger.LogDebugFormat("Directory: {0}", strDirectoryName);

                    // IIS 7.0+
                    Logger.LogDebug("Try to set Authentication for IIS 7.0+");
                    // This first attempt uses the IIS 7+ configuration API. Any exception here,
                    // including the ArgumentExceptions thrown inside it, is only logged, and
                    // control falls through to the IIS 6 metabase path.
                    try
                    {
                        using (ServerManager mgr = new ServerManager())
                        {
                            Configuration config = mgr.GetApplicationHostConfiguration();
                            if (config == null)
                            {
                                throw new ArgumentException("No host configuration found.");
                            }

                            // Get the section of the targeted directory
                            string fullPathToDirectory =
                                config.GetLocationPaths().FirstOrDefault(path => path.EndsWith(strDirectoryName));

                            // Check if we got a Path as required
                            if (String.IsNullOrEmpty(fullPathToDirectory))
                            {
                                throw new ArgumentException("No valid web portal directory path found.");
                            }

                            Logger.LogDebug("Changing authentication settings...");
                            // Enable the anonymousAuthentication
                            config.GetSection("system.webServer/security/authentication/anonymousAuthentication",
                                fullPathToDirectory)["enabled"] = bEnableAnon;
                            Logger.LogDebugFormat("Anonymous Authentication: {0}", bEnableAnon);

                            // Enable the windowsAuthentication
                            config.GetSection("system.webServer/security/authentication/windowsAuthentication",
                                fullPathToDirectory)["enabled"] = bEnableWindows;
                            Logger.LogDebugFormat("Windows Authentication: {0}", bEnableWindows);

                            Logger.LogDebug("Saving Changes...");
                            mgr.CommitChanges();
                            Logger.LogDebug("Saving Changes DONE");
                        }

                        // A successful IIS 7+ commit returns here and skips the metabase path.
                        return true;
                    }
                    catch (Exception e)
                    {
                        Logger.LogDebug("Failed to set Authentication for IIS 7.0+", e.Message);
                    }

                    // IIS 6.0-
                    Logger.LogDebug("Getting DirectoryEntry from IIS 6.0-");
                    var dir = new Directory(@"IIS://localhost/W3SVC/1/Root" + strDirectoryName);

                    Logger.LogDebugFormat("IIS-DirectoryEntry-Path: {0}", dir.Path);

                    // Now try to set Authentication for IIS 6.0

                    var bAnonymousKnown = false;
                    var bWindowsKnown = false;
                    var blSettingsKnown = false;
                    // Reads the current flags so that an unchanged configuration is not rewritten.
                    // If reading fails, blSettingsKnown stays false and the write below happens
                    // anyway.
                    try
                    {
                        Logger.LogDebug("Getting current authentication settings...");
                        bAnonymousKnown = (bool) dir.Properties["AuthAnonymous"][0];
                        Logger.LogDebugFormat("Anonymous Authentication: {0}", bAnonymousKnown);

                        bWindowsKnown = (bool) dir.Properties["AuthNTLM"][0];
                        Logger.LogDebugFormat("Windows Authentication: {0}", bWindowsKnown);

                        blSettingsKnown = true;
                    }
                    catch (Exception ex)
                    {
                        Logger.LogDebug(
                            "Can't get the current authentication parameters from IIS. Trying to set them anyway...",
                            ex.Message);
                    }

                    // The write is skipped only when the read succeeded and both flags already
                    // match the request, and that case returns false.
                    if (blSettingsKnown && (bAnonymousKnown == bEnableAnon) && (bWindowsKnown == bEnableWindows))
                    {
                        Logger.LogDebug(
                            "Skipping authentication settings change, because parameters are already set to the correct values.");
                    }
                    else
                    {
                        Logger.LogDebug("Changing authentication settings...");
                        dir.Properties["AuthAnonymous"][0] = bEnableAnon;
                        Logger.LogDebugFormat("Anonymous Authentication Active: {0}", bEnableAnon);

                        dir.Properties["AuthNTLM"][0] = bEnableWindows;
                        Logger.LogDebugFormat("Windows Authentication Active: {0}", bEnableWindows);

                        Logger.LogDebug("Saving Changes...");
                        // Persists the two metabase properties in a single commit.
                        dir.CommitChanges();
                        Logger.LogDebug("Saving Changes DONE");

                        return true;
                    }

                    return false;
                }
                catch (Exception e)
                {
                    // Wraps any failure, including errors from the metabase binding or commit,
                    // keeping only the message text.
                    throw new ApplicationException(e.Message);
                }
                finally
                {
                    // Runs on success and on failure, so every START entry in the log has a
                    // matching END.
                    Logger.LogDebug("SET VIRTUAL DIRECTORY ACCESS END");
                }
            });
        }

        #endregion
    }
}
