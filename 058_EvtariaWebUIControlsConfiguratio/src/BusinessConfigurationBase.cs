/*
 * Stores configuration parameters by name, each name mapping to a list of ConfigItemGlobal items
 * so that several items can share one parameter name. Single-value getters read the first item
 * under a name and fall back to a default when the name is absent, and plural getters return one
 * entry per item. Every PutParameterValue overload writes the same text to all items under the
 * name, and returns false without creating anything when the name is missing. Active, Name, Status
 * and QueueStatus read parameters whose names can be redirected through the ParameterName
 * properties, and the GetSingleParameter methods flatten the store for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

using Evtaria.Common.Collections;
using Evtaria.Configuration.Items;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    /// <summary>
    /// Basic interface for all ComponentConfiguration
    /// </summary>
    public interface BusinessConfigItem
    {
        bool Active { get; set; }
        string Name { get; set; }
        string Status { get; }
        int QueueStatus { get; }
    }

    /// <summary>
    /// Abstract basic implementation of the BusinessConfigItem interface.
    /// This is the base class for all ComponentConfiguration.
    /// </summary>
    public abstract class BusinessConfigurationBase : OrderedDictionary<string, List<ConfigItemGlobal>>, BusinessConfigItem
    {
        #region declaration

        /// <summary>
        /// Default parameter names behind Status, Name, Active and QueueStatus. Changing them
        /// through the ParameterName properties makes those properties read and write other
        /// parameters.
        /// </summary>
        string m_strParameterNameStatus = "Status";
        string m_strParameterNameName = "Name";
        string m_strParameterNameActive = "Active";
        string m_strParameterNameQueueStatus = "QueueStatus";

        /// <summary>
        /// Parameter groups that BusinessComponentService.Update walks to sync grouped values.
        /// </summary>
        protected List<BusinessComponentGroup> m_groups = new List<BusinessComponentGroup>();

        #endregion

        #region properties

        /// <summary>
        /// BusinessConfiguration returns false here, and BusinessComponentService returns true when
        /// all of its list members are new.
        /// </summary>
        public abstract bool IsNew { get; }

        public string ParameterNameStatus
        {
            get { return m_strParameterNameStatus; }
            set { m_strParameterNameStatus = value; }
        }

        public string ParameterNameName
        {
            get { return m_strParameterNameName; }
            set { m_strParameterNameName = value; }
        }

        public string ParameterNameActive
        {
            get { return m_strParameterNameActive; }
            set { m_strParameterNameActive = value; }
        }

        public string ParameterNameQueueStatus
        {
            get { return m_strParameterNameQueueStatus; }
            set { m_strParameterNameQueueStatus = value; }
        }

        public virtual bool Active
        {
            get
            {
                // True only when the first item's value is exactly "1". An absent Active parameter
                // counts as true.
                return GetParameterValueBool(m_strParameterNameActive, true);
            }
            set
            {
                // Stores "1" or "0" in every Active item. Nothing happens when there is no Active
                // parameter.
                PutParameterValue(m_strParameterNameActive, value);
            }
        }

        public virtual string Name
        {
            get
            {
                // An absent Name parameter yields an empty string, and BusinessComponentService
                // then falls back to its own stored name.
                return GetParameterValueString(m_strParameterNameName, string.Empty);
            }
            set
            {
                PutParameterValue(m_strParameterNameName, value);
            }
        }

        public virtual string Status
        {
            get
            {
                // Empty when there is no Status parameter, in which case BusinessComponentService
                // derives a status from Active.
                return GetParameterValueString(m_strParameterNameStatus, string.Empty);
            }
        }

        public virtual int QueueStatus
        {
            get
            {
                // A value that is present but not numeric yields 0 through int.TryParse, the same
                // as this default.
                return GetParameterValueInt(m_strParameterNameQueueStatus, 0);
            }
        }

        public List<BusinessComponentGroup> Groups
        {
            get { return m_groups; }
            set { m_groups = value; }
        }

        public bool IsModified
        {
            get
            {
                // True as soon as any item under any name reports Modified. An empty store gives
                // false.
                foreach(List<ConfigItemGlobal> configItems in Values)
                {
                    foreach(ConfigItemGlobal configItem in configItems)
                    {
                        if(configItem.Modified)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        #endregion

        #region helper

        /// <summary>
        /// The foreach casts each element to T, so a collection holding anything else throws
        /// InvalidCastException. The result is a new array in enumeration order.
        /// </summary>
        protected T[] GetArray<T>(ICollection values)
        {
            List<T> ret = new List<T>();
            foreach (T config in values)
            {
                ret.Add(config);
            }

            return ret.ToArray();
        }

        #endregion

        #region parameter functions

        /// <summary>
        /// Returns the first item for the name, or null both when the name is missing and when its
        /// list is empty.
        /// </summary>
        public ConfigItemGlobal GetParameter(string strParameterName)
        {
            if (ContainsKey(strParameterName))
            {
                List<ConfigItemGlobal> configItems = this[strParameterName];
                if (configItems.Count == 0)
                {
                    return null;
                }
                return configItems[0];
            }
            return null;
        }

        /// <summary>
        /// Each item goes into the list for its own Name. A new name gets a new single-item list,
        /// and a known name gets the item appended unless the list already contains it by Equals.
        /// </summary>
        public virtual void AddParameter(ConfigItemGlobal configItem)
        {
            if (configItem == null || configItem.Name == null)
            {
                throw new ArgumentException("configItem may not be null or it's name may not be null");
            }

            if (ContainsKey(configItem.Name))
            {
                List<ConfigItemGlobal> configItems = this[configItem.Name];
                if (!configItems.Contains(configItem))
                {
                    configItems.Add(configItem);
                }
            }
            else
            {
                List<ConfigItemGlobal> configItems = new List<ConfigItemGlobal>();
                configItems.Add(configItem);
                Add(configItem.Name, configItems);
            }
        }

        public virtual int GetParameterValueInt(string strParameterName, int iDefaultValue)
        {
            if (ContainsKey(strParameterName))
            {
                // Only the first item is read: the loop returns on its first pass, and an empty
                // list falls through to the default. int.TryParse sets iRetVal to 0 on failure, so
                // with a default of 7 a value of "abc" gives 0, not 7.
                foreach (ConfigItemGlobal configItem in this[strParameterName])
                {
                    int iRetVal = iDefaultValue;
                    int.TryParse(configItem.Value, out iRetVal);
                    return iRetVal;
                }
            }
            return iDefaultValue;
        }

        /// <summary>
        /// Returns one int per item, in list order. An unparsable value becomes 0 rather than
        /// iDefaultValue, and an absent name gives an empty array.
        /// </summary>
        public virtual int[] GetParameterValuesInt(string strParameterName, int iDefaultValue)
        {
            List<int> retValArray = new List<int>();
            if (ContainsKey(strParameterName))
            {
                foreach (ConfigItemGlobal configItem in this[strParameterName])
                {
                    int iRetVal = iDefaultValue;
                    int.TryParse(configItem.Value, out iRetVal);
                    retValArray.Add(iRetVal);
                }
            }
            return retValArray.ToArray();
        }

        public virtual bool GetParameterValueBool(string strParameterName, bool bDefaultValue)
        {
            if (ContainsKey(strParameterName))
            {
                foreach (ConfigItemGlobal configItem in this[strParameterName])
                {
                    // Only "1" counts as true here, so "true" or "True" read as false, unlike in
                    // GetParameterValuesBool.
                    return configItem.Value.Equals("1");
                }
            }
            return bDefaultValue;
        }

        public virtual bool[] GetParameterValuesBool(string strParameterName, bool bDefaultValue)
        {
            List<bool> retValArray = new List<bool>();
            if (ContainsKey(strParameterName))
            {
                foreach (ConfigItemGlobal configItem in this[strParameterName])
                {
                    bool bRetVal = bDefaultValue;
                    // Accepts the "1" or "0" that PutParameterValue writes, as well as "true" or "false".
                    if (!bool.TryParse(configItem.Value, out bRetVal))
                    {
                        // bool.TryParse ignores case and surrounding whitespace, so "True" parses.
                        // Any other value that isn't "1", including "0", null or an empty string,
                        // ends up false.
                        bRetVal = configItem.Value == "1";
                    }
                    retValArray.Add(bRetVal);
                }
            }
            // An absent name gives an empty array.
            return retValArray.ToArray();
        }

        public virtual string GetParameterValueString(string strParameterName, string strDefaultValue)
        {
            if (ContainsKey(strParameterName))
            {
                foreach (ConfigItemGlobal configItem in this[strParameterName])
                {
                    // Returns the first item's value as stored, which may be null or empty. The
                    // default applies only when the name is absent or its list is empty.
                    return configItem.Value;
                }
            }
            return strDefaultValue;
        }

        public virtual string[] GetParameterValuesString(string strParameterName, bool bDefaultValue)
        {
            List<string> retValArray = new List<string>();
            if (ContainsKey(strParameterName))
            {
                foreach (ConfigItemGlobal configItem in this[strParameterName])
                {
                    // Collects every item's value in list order. An absent name gives an empty
                    // array.
                    retValArray.Add(configItem.Value);
                }
            }
            return retValArray.ToArray();
        }

        public virtual bool PutParameterValue(string strParameterName, bool bParameterValue)
        {
            return PutParameterValue(strParameterName, bParameterValue, false);
        }

        public virtual bool PutParameterValue(string strParameterName, bool bParameterValue, bool bInitialValue)
        {
            if (ContainsKey(strParameterName))
            {
                foreach (ConfigItemGlobal configItem in this[strParameterName])
                {
                    // true becomes "1" and false becomes "0", the format that
                    // GetParameterValueBool and the Active getter expect.
                    string strParameterValue = bParameterValue ? "1" : "0";
                    if (!bInitialValue)
                    {
                        configItem.Value = strParameterValue;
                    }
                    else
                    {
                        // With bInitialValue set, the text goes through SetInitialValue instead of
                        // the Value setter.
                        configItem.SetInitialValue(strParameterValue);
                    }                    
                }
                // Returns true whenever the name exists, even if its list holds no items.
                return true;
            }
            return false;
        }

        public virtual bool PutParameterValue(string strParameterName, string strParameterValue)
        {
            return PutParameterValue(strParameterName, strParameterValue, false);
        }

        public virtual bool PutParameterValue(string strParameterName, string strParameterValue, bool bInitialValue)
        {
            if (ContainsKey(strParameterName))
            {
                foreach (ConfigItemGlobal configItem in this[strParameterName])
                {
                    if (!bInitialValue)
                    {
                        configItem.Value = strParameterValue;
                    }
                    else
                    {
                        configItem.SetInitialValue(strParameterValue);
                    }
                    
                }
                return true;
            }
            return false;
        }

        public virtual bool PutParameterValue(string strParameterName, int iParameterValue)
        {
            return PutParameterValue(strParameterName, iParameterValue, false);            
        }

        public virtual bool PutParameterValue(string strParameterName, int iParameterValue, bool bInitialValue)
        {
            if (ContainsKey(strParameterName))
            {
                foreach (ConfigItemGlobal configItem in this[strParameterName])
                {
                    if (!bInitialValue)
                    {
                        configItem.Value = iParameterValue.ToString();
                    }
                    else
                    {
                        configItem.SetInitialValue(iParameterValue.ToString());
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes any argument that no more specific overload matches and stores its ToString text.
        /// </summary>
        public virtual bool PutParameterValue(string strParameterName, object objParameterValue)
        {
            return PutParameterValue(strParameterName, objParameterValue, false);            
        }

        public virtual bool PutParameterValue(string strParameterName, object objParameterValue, bool bInitialValue)
        {
            if (ContainsKey(strParameterName))
            {
                foreach (ConfigItemGlobal configItem in this[strParameterName])
                {
                    if(!bInitialValue)
				    {
					    // A null objParameterValue throws NullReferenceException here once the
					    // name exists and has at least one item.
					    configItem.Value = objParameterValue.ToString();
                    }
                    else
                    {
                        configItem.SetInitialValue(objParameterValue.ToString());
                    }
                    
                }
                return true;
            }
            return false;
        }

        #endregion

        #region public functions

        public List<ConfigItemGlobal> GetSingleParameterList()
        {
            // By default, items whose ShowFormat is Unvisible are left out.
            return GetSingleParameterList(true);
        }

        /// <summary>
        /// Returns at most one item per name: the first non-null item that passes the filter, after
        /// which break moves on to the next name. Names whose items are all null or hidden are
        /// skipped, and the result follows the order of Values.
        /// </summary>
        public List<ConfigItemGlobal> GetSingleParameterList(bool bOnlyVisible)
        {
            List<ConfigItemGlobal> list = new List<ConfigItemGlobal>();

            foreach (List<ConfigItemGlobal> configItems in Values)
            {
                foreach (ConfigItemGlobal configItem in configItems)
                {
                    if (configItem != null)
                    {
                        // Equivalent to !bOnlyVisible || ShowFormat != Unvisible. Only the exact
                        // Unvisible value is excluded, so a ShowFormat that combines Unvisible
                        // with other bits is kept.
                        if ((bOnlyVisible && configItem.ShowFormat != WebShowFormat.ShowFormats.Unvisible) || !bOnlyVisible)
                        {
                            list.Add(configItem);
                            break;
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Unlike the overload above, the break only leaves the format loop. So every non-null
        /// matching item is added, and a name with several matching items contributes several
        /// entries. An item matches a format when it has all of that format's bits, a format of 0
        /// matches every item, and with no formats passed the list stays empty.
        /// </summary>
        public List<ConfigItemGlobal> GetSingleParameterList(params WebShowFormat.ShowFormats[] webShowFormats)
        {
            List<ConfigItemGlobal> list = new List<ConfigItemGlobal>();

            foreach (List<ConfigItemGlobal> configItems in Values)
            {
                foreach (ConfigItemGlobal configItem in configItems)
                {
                    if (configItem != null)
                    {
                        foreach (WebShowFormat.ShowFormats webShowFormat in webShowFormats)
                        {
                            if ((configItem.ShowFormat & webShowFormat) == webShowFormat)
                            {
                                list.Add(configItem);
                                break;
                            }
                        }
                    }
                }
            }
            return list;
        }

        public Dictionary<string, ConfigItemGlobal> GetSingleParameters()
        {
            return GetSingleParameters(true);
        }

        /// <summary>
        /// Keyed by each chosen item's own Name, using the same one-item-per-name filter as
        /// GetSingleParameterList(bool).
        /// </summary>
        public Dictionary<string, ConfigItemGlobal> GetSingleParameters(bool bOnlyVisible)
        {
            Dictionary<string, ConfigItemGlobal> list = new Dictionary<string, ConfigItemGlobal>();

            foreach (List<ConfigItemGlobal> configItems in Values)
            {
                foreach (ConfigItemGlobal configItem in configItems)
                {
                    if (configItem != null)
                    {
                        if ((bOnlyVisible && configItem.ShowFormat != WebShowFormat.ShowFormats.Unvisible) || !bOnlyVisible)
                        {
                            list.Add(configItem.Name, configItem);
                            break;
                        }
                    }
                }
            }
            return list;
        }

        public Dictionary<string, ConfigItemGlobal> GetSingleParameters(params WebShowFormat.ShowFormats[] webShowFormats)
        {
            Dictionary<string, ConfigItemGlobal> list = new Dictionary<string, ConfigItemGlobal>();

            foreach (List<ConfigItemGlobal> configItems in Values)
            {
                foreach (ConfigItemGlobal configItem in configItems)
                {
                    if (configItem != null)
                    {
                        foreach (WebShowFormat.ShowFormats webShowFormat in webShowFormats)
                        {
                            // Uses the same all-bits test. The break ends only the format loop, so
                            // later items under the same name are still tested.
                            if ((configItem.ShowFormat & webShowFormat) == webShowFormat)
                            {
                                // No break after the outer item, so only the first matching item
                                // under a name is kept.
                                if (!list.ContainsKey(configItem.Name))
                                {
                                    list.Add(configItem.Name, configItem);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            return list;
        }

        #endregion
    }
}
