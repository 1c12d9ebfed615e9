using System;
using System.Collections.Generic;

using Evtaria.Common.Collections;
using Evtaria.Common.Logging;
using Evtaria.Configuration;
using Evtaria.Configuration.Items;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// Baseclass for messagemaster components. Provides methods for accessing common configuration items like "Name", "Active",
    /// "LoggingLevel" etc. as well as methods for putting and getting values in the configuration storage.
    /// </summary>
    public abstract class ConfigurationBase : OrderedDictionary<string, ConfigItemGlobal>
    {
        #region Protected/Private
        private string m_strParameterNameStatus = "Status";                 // name of the status item
        private string m_strParameterNameName = "Name";                     // name of the name item
        private string m_strParameterNameActive = "Active";                 // name of the active item
        private string m_strParameterNameQueueStatus = "QueueStatus";       // name of the queuestatus item
        private string m_strParameterNameLoggingLevel = "LoggingLevel";     // name of the logginglevel item
        private string m_strParameterNameLoggingDir = "LoggingDir";         // name of the loggingdir item
        private string m_strParameterNameFileLogging = "FileLogging";       // name of the filelogging item
        #endregion

        #region Parameter names
        public virtual string ParameterNameStatus { get { return m_strParameterNameStatus; } set { m_strParameterNameStatus = value; } }
        public virtual string ParameterNameName { get { return m_strParameterNameName; } set { m_strParameterNameName = value; } }
        public virtual string ParameterNameActive { get { return m_strParameterNameActive; } set { m_strParameterNameActive = value; } }
        public virtual string ParameterNameQueueStatus { get { return m_strParameterNameQueueStatus; } set { m_strParameterNameQueueStatus = value; } }
        public virtual string ParameterNameLoggingLevel { get { return m_strParameterNameLoggingLevel; } set { m_strParameterNameLoggingLevel = value; } }
        public virtual string ParameterNameLoggingDir { get { return m_strParameterNameLoggingDir; } set { m_strParameterNameLoggingDir = value; } }
        public virtual string ParameterNameFileLogging { get { return m_strParameterNameFileLogging; } set { m_strParameterNameFileLogging = value; } }
        #endregion

        public virtual bool Active
        {
            // Active defaults to true when the item is missing; only the exact text "1" counts as
            // true.
            get { return GetParameterValueBool(ParameterNameActive, true); }
            set { PutParameterValue(ParameterNameActive, value); }
        }

        public virtual string Name
        {
            get { return GetParameterValueString(ParameterNameName, string.Empty); }
            set { PutParameterValue(ParameterNameName, value); }
        }

        public virtual string Status { get { return GetParameterValueString(ParameterNameStatus, string.Empty); } }

        public virtual int QueueStatus { get { return GetParameterValueInt(ParameterNameQueueStatus, (int)0); } }
        
        public abstract bool IsNew { get; }

        public abstract string LoggingDirectorySubpath { get; }

        public string RootLoggingDirectoryPath
        {
            get
            {
                const string defaultPath = @"C:\Program Files\messagemaster\Logs\";

                string path = ComponentManager.GetInstance().GetModuleSettings(false).LoggingDirectory;

                // Only an empty string falls back to the default path; a null path is returned as
                // null, and FullLoggingDirectoryPath would then throw.
                if (path == string.Empty)
                    path = defaultPath;

                return path;
            }
        }

        public string FullLoggingDirectoryPath
        {
            get
            {
                string relativePath = LoggingDirectorySubpath;
                string root = this.RootLoggingDirectoryPath;

                // A separator is added only when it is missing, for example "D:\Logs" and "A" give
                // "D:\Logs/A".
                if (!root.EndsWith(@"\") && !root.EndsWith("/"))
                    root += "/";

                return (root + relativePath);
            }
        }

        public bool FileLogging
        {
            get { return GetParameterValueBool(ParameterNameFileLogging, false); }
            set { PutParameterValue(ParameterNameFileLogging, value); }
        }

        public CTraceLogger.ELoggingLevel LoggingLevel
        {
            get
            {
                if (this.ContainsKey(ParameterNameLoggingLevel))
                {
                    ConfigItemGlobal configItem = this[ParameterNameLoggingLevel];
                    int iLevel = 0;
                    // A value that does not parse gives level 0, because TryParse sets its out
                    // value to 0 on failure.
                    int.TryParse(configItem.Value, out iLevel);
                    return (CTraceLogger.ELoggingLevel)iLevel;
                }
                else
                    return CTraceLogger.ELoggingLevel.OFF;
            }
            set
            {
                // The setter does nothing when the item is missing, so a component without a level
                // item never gains one.
                if (this.ContainsKey(ParameterNameLoggingLevel))
                    this[ParameterNameLoggingLevel].Value = ((int)value).ToString();
            }
        }

        public LoggingTypes LoggingType
        {
            get
            {
                // LoggingLevel takes precedence when a component has both logging items.
                if (this.ContainsKey(ParameterNameLoggingLevel))
                    return LoggingTypes.LoggingLevel;

                if (this.ContainsKey(ParameterNameFileLogging))
                    return LoggingTypes.FileLogging;

                return LoggingTypes.None;
            }
        }

        /// <summary>
        /// Return if there is at least one item within the configuration changed since the last loading.
        /// </summary>
        public bool IsModified
        {
            get
            {
                foreach (ConfigItemGlobal item in this.Values)
                {
                    if (item.Modified)
                    {
                        // Ignore modified state of "Name" and "Active", if the item is just created.
                        if(IsNew == false || !item.Name.Equals(ParameterNameName) && !item.Name.Equals(ParameterNameActive))
                            return true;
                    }
                }

                return false;
            }
        }

        #region getter and putter

        /// <summary>
        /// Convenient function to return the int value of a Parameter.
        /// </summary>
        /// <param name="strParameterName">Name of the Parameter</param>
        /// <param name="iDefaultValue">The default value if the Parameter is not available</param>
        /// <returns>Int value of the parameter or the default value, if the Parameter is not available</returns>
        public virtual int GetParameterValueInt(string strParameterName, int iDefaultValue)
        {
            if(this.ContainsKey(strParameterName))
            {
                ConfigItemGlobal configItem = this[strParameterName] as ConfigItemGlobal;

                // The default is overwritten by TryParse, so a present but non-numeric value
                // returns 0, not iDefaultValue.
                int iValue = iDefaultValue;
                int.TryParse(configItem.Value, out iValue);
                return iValue;
            }
            else
                return iDefaultValue;
        }

        /// <summary>
        /// Convenient function to return the bool value of a Parameter.
        /// </summary>
        /// <param name="strParameterName">Name of the Parameter</param>
        /// <param name="bDefaultValue">The default value if the Parameter is not available</param>
        /// <returns>boll value of the parameter (1 or 0) or the default value, if the Parameter is not available</returns>
        public virtual bool GetParameterValueBool(string strParameterName, bool bDefaultValue)
        {
            if (this.ContainsKey(strParameterName))
            {
                ConfigItemGlobal configItem = this[strParameterName] as ConfigItemGlobal;
                // A present item with a null Value throws here; anything other than "1", such as
                // "true", reads as false.
                return configItem.Value.Equals("1");
            }
            else
                return bDefaultValue;
        }

        /// <summary>
        /// Convenient function to return the string value of a Parameter.
        /// </summary>
        /// <param name="strParameterName">Name of the Parameter</param>
        /// <param name="strDefaultValue">The default value if the Parameter is not available</param>
        /// <returns>The string value of the parameter or the default value, if the Parameter is not available</returns>
        public virtual string GetParameterValueString(string strParameterName, string strDefaultValue)
        {
            if (this.ContainsKey(strParameterName))
            {
                ConfigItemGlobal configItem = this[strParameterName] as ConfigItemGlobal;
                return configItem.Value;
            }
            return strDefaultValue;
        }

        #region PutParameterValue(bool...), PutParameterValue(string...), PutParameterValue(int...), PutParameterValue(object...)
        /// <summary>
        /// Puts a value into the parameter that is described by strParameterName with the new value bParameterValue
        /// </summary>
        /// <param name="strParameterName">Name of the parameter to set</param>
        /// <param name="bParameterValue">New value for this parameter</param>
        /// <returns>True if this parameter existed, false if not</returns>
        public virtual bool PutParameterValue(string strParameterName, bool bParameterValue)
        {
            if (this.ContainsKey(strParameterName))
            {
                ConfigItemGlobal configItem = this[strParameterName] as ConfigItemGlobal;
                // Booleans are stored as "1" or "0", matching what GetParameterValueBool reads.
                configItem.Value = bParameterValue ? "1" : "0";
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Puts a value into the parameter that is described by strParameterName with the new value strParameterValue
        /// </summary>
        /// <param name="strParameterName">Name of the parameter to set</param>
        /// <param name="strParameterValue">New value for this parameter as a string</param>
        /// <returns>True if this parameter existed, false if not</returns>
        public virtual bool PutParameterValue(string strParameterName, string strParameterValue)
        {
            if (this.ContainsKey(strParameterName))
            {
                this[strParameterName].Value = strParameterValue;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Puts a value into the parameter that is described by strParameterName with the new value iParameterValue
        /// </summary>
        /// <param name="strParameterName">Name of the parameter to set</param>
        /// <param name="iParameterValue">New value for this parameter as an integer</param>
        /// <returns>True if this parameter existed, false if not</returns>
        public virtual bool PutParameterValue(string strParameterName, int iParameterValue)
        {
            if (this.ContainsKey(strParameterName))
            {
                this[strParameterName].Value = iParameterValue.ToString();
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Puts a value into the parameter that is described by strParameterName with the new value objParameterValue
        /// </summary>
        /// <param name="strParameterName">Name of the parameter to set</param>
        /// <param name="objParameterValue">New value for the parameter as an object</param>
        /// <returns>True if this parameter existed, false if not</returns>
        public virtual bool PutParameterValue(string strParameterName, object objParameterValue)
        {
            if (this.ContainsKey(strParameterName))
            {
                // A null object throws here, even when the parameter exists.
                this[strParameterName].Value = objParameterValue.ToString();
                return true;
            }
            else
                return false;
        }
        #endregion

        #endregion

        #region GetParameterList/GetParameters

        #region List

        /// <summary>
        /// Retrieves all visible ConfigItemGlobal objects.
        /// </summary>
        /// <returns>A list with all visible ConfigItemGlobal objects</returns>
        public List<ConfigItemGlobal> GetParameterList()
        {
            return GetParameterList(true);
        }

        /// <summary>
        /// Retrieves either all visible or invisible ConfigItemGlobal object.
        /// </summary>
        /// <param name="bOnlyVisible">if true, only return visible ConfigItemGlobal objects</param>
        /// <returns>A list with all visible or invisible ConfigItemGlobal objects</returns>
        public List<ConfigItemGlobal> GetParameterList(bool bOnlyVisible)
        {
            // Construct a new list
            List<ConfigItemGlobal> configItems = new List<ConfigItemGlobal>();

            // Traversing through our configuration items
            foreach (ConfigItemGlobal configItem in this.Values)
            {
                // Checking for null reference [bug found 29.09.03 - Initialization Dialog]
                if (configItem == null)
                    continue;
                    
                // Hidden means exactly _SHOW_FORMAT_HIDDEN; an item with that flag combined with
                // others still counts as visible.
                if (bOnlyVisible && configItem.ShowFormat != WebShowFormat.ShowFormats.Unvisible ||
                    !bOnlyVisible)
                {
                    configItems.Add(configItem);
                }
            }

            return configItems;
        }

        /// <summary>
        /// Retrieves either all visible or invisible ConfigItemGlobal objects with the specified show format.
        /// </summary>
        /// <param name="webShowFormats">ShowFormats of the items to be retrieved.</param>
        /// <returns>A list of filtered ConfigItemGlobal objects.</returns>
        public List<ConfigItemGlobal> GetParameterList(params WebShowFormat.ShowFormats[] webShowFormats)
        {
            // Construct a new list
            List<ConfigItemGlobal> configItems = new List<ConfigItemGlobal>();

            // Traversing through our configuration items
            foreach (ConfigItemGlobal configItem in this.Values)
            {
                // Checking for null reference [bug found 29.09.03 - Initialization Dialog]
                if (configItem == null)
                    continue;

                foreach (WebShowFormat.ShowFormats showFormat in webShowFormats)
                {
                    // An item matching several of the requested formats is added once per match,
                    // so it can appear more than once.
                    if ((configItem.ShowFormat & showFormat) == showFormat)
                    {
                        configItems.Add(configItem);
                    }
                }
            }

            return configItems;
        }

        #endregion

        #region Dictionary

        /// <summary>
        /// Retrieves all visible ConfigItemGlobal objects (Dictionary).
        /// </summary>
        /// <returns>A Dictionary with all visible ConfigItemGlobal objects</returns>
        public Dictionary<string, ConfigItemGlobal> GetParameters()
        {
            return GetParameters(true);
        }

        /// <summary>
        /// Retrieves either all visible or invisible ConfigItemGlobal object.
        /// </summary>
        /// <param name="bOnlyVisible">if true, only return visible ConfigItemGlobal objects</param>
        /// <returns>A Dictionary with all visible or invisible ConfigItemGlobal objects</returns>
        public Dictionary<string, ConfigItemGlobal> GetParameters(bool bOnlyVisible)
        {
            // Construct a new directory
            Dictionary<string, ConfigItemGlobal> configItems = new Dictionary<string, ConfigItemGlobal>();

            // Traversing through our configuration items
            foreach (ConfigItemGlobal configItem in this.Values)
            {
                // Checking for null reference [bug found 29.09.03 - Initialization Dialog]
                if (configItem == null)
                    continue;

                if (bOnlyVisible && configItem.ShowFormat != WebShowFormat.ShowFormats.Unvisible ||
                    !bOnlyVisible)
                {
                    configItems.Add(configItem.Name, configItem);
                }
            }

            return configItems;
        }

        /// <summary>
        /// Retrieves either all visible or invisible ConfigItemGlobal objects with the specified show format.
        /// </summary>
        /// <param name="webShowFormats">ShowFormats of the items to be retrieved.</param>
        /// <returns>A dictionary of filtered ConfigItemGlobal objects.</returns>
        public Dictionary<string, ConfigItemGlobal> GetParameters(params WebShowFormat.ShowFormats[] webShowFormats)
        {
            // Construct a new dictionary
            Dictionary<string, ConfigItemGlobal> configItems = new Dictionary<string, ConfigItemGlobal>();

            // Traversing through our configuration items
            foreach (ConfigItemGlobal configItem in this.Values)
            {
                // Checking for null reference [bug found 29.09.03 - Initialization Dialog]
                if (configItem == null)
                    continue;

                foreach (WebShowFormat.ShowFormats showFormat in webShowFormats)
                {
                    // Unlike the list version, an item matching several of the requested formats
                    // is stored once under its name.
                    if ((configItem.ShowFormat & showFormat) == showFormat)
                    {
                        configItems[configItem.Name] = configItem;
                    }
                }
            }

            return configItems;
        }

        #endregion

        #endregion
    }
}
