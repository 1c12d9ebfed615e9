/*
 * Reads and writes the appSettings and connection strings of an IIS application's web.config
 * through System.Configuration. UpdateFromModuleSettings opens the file with OpenWebConfig and
 * applies the database connection string, logging directory and log format from the module
 * settings. It also makes sure a logging level is present, and saves only when at least one setter
 * reported a change. The Set helpers return true only when they added or altered a value, which is
 * how callers decide whether a save is needed. The XmlDocument overloads read values from raw
 * config XML so the GetAndUpdate methods can copy them into an opened configuration.
 */
using System;
using System.Configuration;
using System.IO;
using System.Xml;
using Evtaria.Common.Logging;
using Evtaria.Common.ModuleSettings;
using Evtaria.Models.IIS;

namespace Evtaria.Modules.OperationsModule.Services
{
    /// <summary>
    /// Holds only static helpers with no shared state; each one works on the Configuration or
    /// XmlDocument passed in.
    /// </summary>
    public class ConfigManager
    {
        /// <summary>
        /// changes the connection string and the logging settings of the application's web.config.
        /// </summary>
        /// <param name="config"></param>
        /// <param name="moduleSettings"></param>
        /// <param name="logger"></param>
        public static bool UpdateFromModuleSettings(IISApplicationMapping config, ModuleSettings moduleSettings, CTraceLogger logger)
        {
            // Failures while opening surface as OperationsModuleServiceException and leave this
            // method. Save failures, by contrast, are caught below.
            System.Configuration.Configuration webConfig = ConfigManager.OpenWebConfig(config.WebConfigPath, config.ApplicationPath, config.SiteName);
            bool needsUpdate = false;
            // SetConnectionString returns false for a blank value, so an empty DB connection
            // string in the module settings leaves the existing one untouched.
            if (SetConnectionString(webConfig, "mmea:DbConnectionString", moduleSettings.DBConnectionString) == true)
            {
                needsUpdate = true;
                logger.LogDebugFormat("Updating connection string for application '{0}'", config.ApplicationId);
            }
            else logger.LogDebugFormat("Connection string does not need to be updated for application '{0}'", config.ApplicationId);

            // A blank logging directory is skipped rather than written, so the value already in
            // web.config stays in place.
            if (!string.IsNullOrWhiteSpace(moduleSettings.LoggingDirectory))
            {
                if (SetAppSetting(webConfig, "mmea:LoggingDir", moduleSettings.LoggingDirectory))
                {
                    needsUpdate = true;
                    logger.LogDebugFormat("Updating logging dir '{0}' for application '{1}'", moduleSettings.LoggingDirectory, config.ApplicationId);
                }
            }
            else logger.LogDebug("Logging directory is empty");

            if (!string.IsNullOrWhiteSpace(moduleSettings.LogFormat))
            {
                if (SetAppSetting(webConfig, "mmea:LoggingFormat", moduleSettings.LogFormat))
                {
                    needsUpdate = true;
                    logger.LogDebugFormat("Updating logging format '{0}' for application '{1}'", moduleSettings.LogFormat, config.ApplicationId);
                }
            }
            else logger.LogDebug("Log format is empty");

            //make sure log level is not empty
            if (!AppSettingExistsAndNotEmpty(webConfig, "mmea:LoggingLevel"))
            {
                SetAppSetting(webConfig, "mmea:LoggingLevel", "2");
                needsUpdate = true;
            }

            // Without any change the file is not saved at all.
            if (needsUpdate == true)
            {
                try
                {
                    webConfig.Save();
                    logger.LogDebugFormat("Connection string or logging path updated for application '{0}'", config.ApplicationId);
                    return true;
                }
                catch (Exception exc)
                {
                    // A failed save is only logged, so a false result means either nothing changed
                    // or the save failed.
                    logger.LogErrorFormat("Unable to saved connection string or logging path update for web.config '{0}'. Error: {1}", config.WebConfigPath, logger.FormatExceptionLogString(exc));
                }
            }
            return false;
        }
        #region read/write web.config appSettings
        /// <summary>
        /// A null configuration, a missing key and a null value all yield strDefault. An empty
        /// string value is returned as it is.
        /// </summary>
        public static string GetAppSetting(System.Configuration.Configuration configuration, string strKey, string strDefault = null)
        {
            if (configuration == null)
                return strDefault;
            if (configuration.AppSettings.Settings[strKey] == null)
                return strDefault;
            if (configuration.AppSettings.Settings[strKey].Value == null)
                return strDefault;
            return configuration.AppSettings.Settings[strKey].Value;
        }

        /// <summary>
        /// Unparsable values fall back to the default: "15" gives 15, while "abc" or a missing key
        /// gives nDefault.
        /// </summary>
        internal static int GetAppSettingInt(System.Configuration.Configuration configuration, string strKey, int nDefault)
        {
            var strValue = ConfigManager.GetAppSetting(configuration, strKey);
            int nValue;
            if (strValue != null && Int32.TryParse(strValue, out nValue)) return nValue;
            return nDefault;
        }

        public static string GetAppSetting(XmlDocument xml, string strKey, string strDefault = null)
        {
            // The path starts at a root element named configuration, and SelectSingleNode uses
            // only the first matching add element.
            var node = xml.SelectSingleNode(string.Format("configuration/appSettings/add[@key='{0}']/@value", strKey));
            if (node == null || node.Value == null) return strDefault;
            return node.Value;
        }

        internal static int GetAppSettingInt(XmlDocument xml, string strKey, int nDefault)
        {
            var strValue = ConfigManager.GetAppSetting(xml, strKey);
            // An empty value returns the default early; TryParse would reject it as well, so the
            // result is the same either way.
            if (string.IsNullOrEmpty(strValue))
                return nDefault;
            int nValue;
            if (strValue != null && Int32.TryParse(strValue, out nValue)) return nValue;
            return nDefault;
        }

        public static bool AppSettingExistsAndNotEmpty(System.Configuration.Configuration configuration, string strKey)
        {
            if (configuration == null)
                return false;
            if (configuration.AppSettings.Settings[strKey] == null)
                return false;
            // A key whose value is only whitespace counts as empty.
            return !string.IsNullOrWhiteSpace(configuration.AppSettings.Settings[strKey].Value);
        }

        /// <summary>
        /// Sets a value for the app setting. Adds a new setting if the setting does not exist.
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="strKey"></param>
        /// <param name="strValue"></param>
        public static bool SetAppSetting(System.Configuration.Configuration configuration, string strKey, string strValue)
        {
            if (configuration == null)
                return false;

            // A missing key is added with the value and reported as a change. An existing key is
            // rewritten only when its value differs under ordinal, case-sensitive string
            // comparison.
            if (configuration.AppSettings.Settings[strKey] == null)
            {
                configuration.AppSettings.Settings.Add(strKey, strValue);
                return true;
            }
            else if (configuration.AppSettings.Settings[strKey].Value != strValue)
            {
                configuration.AppSettings.Settings[strKey].Value = strValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// sets a connection string in the specified web.config (Assumption here that the connection string is trusted!)
        /// </summary>
        /// <param name="configuration">the opened web.config used by server</param>
        /// <param name="strKey">connection string name key that needs to be changed for the web.config</param>
        /// <param name="strConnectionString">connection strings to set</param>
        /// <returns></returns>
        public static bool SetConnectionString(System.Configuration.Configuration configuration, string strKey, string strConnectionString)
        {
            // A blank value is never written, so callers cannot clear a connection string through
            // this method.
            if (string.IsNullOrWhiteSpace(strConnectionString))
                return false;

            if (configuration.ConnectionStrings.ConnectionStrings[strKey] == null)
            {
                configuration.ConnectionStrings.ConnectionStrings.Add(new ConnectionStringSettings(strKey, strConnectionString));
                return true;
            }
            string strCurrent = configuration.ConnectionStrings.ConnectionStrings[strKey].ConnectionString;
            // Surrounding whitespace and letter case are ignored. For example, "Server=A" already
            // stored and " server=a " requested count as equal, and nothing is written.
            if (strCurrent != null && strCurrent.Trim().Equals(strConnectionString.Trim(), StringComparison.InvariantCultureIgnoreCase))
                return false;

            // When the values differ, the requested value is stored as given, without trimming.
            configuration.ConnectionStrings.ConnectionStrings[strKey].ConnectionString = strConnectionString;
            return true;
        }

        public static bool GetAndUpdateAppSetting(System.Configuration.Configuration configuration, XmlDocument xml, string strKey)
        {
            // A missing or empty value in the source XML is skipped, so copying can add or change
            // a setting but never blank it.
            var strValue = GetAppSetting(xml, strKey);
            if (string.IsNullOrEmpty(strValue))
                return false;
            return ConfigManager.SetAppSetting(configuration, strKey, strValue);
        }

        public static void GetAndUpdateConnectionString(System.Configuration.Configuration configuration, string strKey, XmlDocument xml)
        {
            // Unlike the app-setting copy, this one overwrites without comparing values and also
            // copies an empty connectionString attribute. Only a missing attribute stops it.
            var node = xml.SelectSingleNode(string.Format("configuration/connectionStrings/add[@name='{0}']/@connectionString", strKey));
            if (node == null || node.Value == null) return;
            if (configuration.ConnectionStrings.ConnectionStrings[strKey] == null)
                configuration.ConnectionStrings.ConnectionStrings.Add(new ConnectionStringSettings(strKey, node.Value));
            else
                configuration.ConnectionStrings.ConnectionStrings[strKey].ConnectionString = node.Value;
        }
        #endregion

        /// <summary>
        /// Opens the web config for the specified web site ans application.
        /// </summary>
        /// <param name="strApplicationPath">the application path starting with '/'</param>
        /// <param name="strWebConfig">the physical path of the web config</param>
        /// <param name="strSite">default is 'Default Web Site'</param>
        /// <returns></returns>
        public static System.Configuration.Configuration OpenWebConfig(string strWebConfig, string strApplicationPath, string strSite = "Default Web Site")
        {
            try
            {
                // Ensures a leading slash, for example "app" becomes "/app".
                if (!strApplicationPath.StartsWith("/"))
                {
                    strApplicationPath = "/" + strApplicationPath;
                }
                FileInfo fileInfo = new FileInfo(strWebConfig);
                // Maps the file's directory as an application root and passes the file's own name
                // as the configuration file name, so the mapped file does not have to be called
                // web.config.
                System.Web.Configuration.VirtualDirectoryMapping vdm = new System.Web.Configuration.VirtualDirectoryMapping(fileInfo.DirectoryName, true, fileInfo.Name);

                // Create the mapping
                System.Web.Configuration.WebConfigurationFileMap fileMap = new System.Web.Configuration.WebConfigurationFileMap();
                fileMap.VirtualDirectories.Add(strApplicationPath, vdm);

                // The configuration is opened for the normalized virtual path within the given
                // site name.
                System.Configuration.Configuration configuration = System.Web.Configuration.WebConfigurationManager.OpenMappedWebConfiguration(fileMap, strApplicationPath, strSite);
                return configuration;
            }
            catch (Exception ex)
            {
                // Any failure, including a null path or file name, is wrapped with the file,
                // application and site for context and the original kept as the inner exception.
                throw new OperationsModuleServiceException(
                    string.Format("The Web config '{0}' for application '{1}' and site '{2}' cannot be opened. Please refer to the inner exception for more information. ",
                    strWebConfig, strApplicationPath, strSite), ex);
            }
        }

    }

}
