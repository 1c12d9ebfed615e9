using Evtaria.Common.Collections;
using System.Collections.Generic;
using Evtaria.DataAccess.EA.Database;
using System;
using System.Data.Linq;
using System.Data.Linq.SqlClient;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

namespace Evtaria.DataAccess.EA
{
    /// <summary>
    /// Represents a data manager for a generic key/value table.
    /// </summary>
    public class KeyValueCollectionManager : BaseDataManager
    {
        #region Compiled Queries

        /// <summary>
        /// Gets a compiled LINQ query which gets all key/value pairs of table: dbo.KeyValueCollection for the specific application component.
        /// </summary>
        private static readonly Func<MMEADataContext, string, IQueryable<KeyValueCollection>> GetKeyValuesQuery = CompiledQuery.Compile((MMEADataContext context, string strComponent) =>
            from p in context.KeyValueCollections
            where p.Component.Equals(strComponent)
            select p
        );

        /// <summary>
        /// Gets a compiled LINQ query which gets a specific key/value record of a specific type from the table: dbo.KeyValueCollection.
        /// </summary>
        private static readonly Func<MMEADataContext, string, string, string, IQueryable<KeyValueCollection>> GetValueQueryWithType = CompiledQuery.Compile((MMEADataContext context, string strComponent, string strKey, string strType) =>
            from p in context.KeyValueCollections
            where p.Component.Equals(strComponent) && p.Key.Equals(strKey)
            && ((p.Type != null && p.Type.Equals(strType)) || (p.Type == null && strType == null))
            select p
        );

        /// <summary>
        /// Gets a compiled LINQ query which gets a specific key/value record from the table: dbo.KeyValueCollection.
        /// </summary>
        private static readonly Func<MMEADataContext, string, string, IQueryable<KeyValueCollection>> GetKeyValueQuery = CompiledQuery.Compile((MMEADataContext context, string strComponent, string strKey) =>
            from p in context.KeyValueCollections
            where p.Component.Equals(strComponent) && p.Key.Equals(strKey)
            select p
        );

        #endregion

        /// <summary>
        /// Gets all key/value pairs of the table: dbo.KeyValueCollection for the specific application component.
        /// </summary>
        /// <param name="strComponent">The application component.</param>
        /// <returns></returns>
        public static List<KeyValueCollection> GetValues(string strComponent)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetKeyValuesQuery(context, strComponent).ToList();
            }
        }

        /// <summary>
        /// Gets a specific key/value record from the table: dbo.KeyValueCollection.
        /// </summary>
        /// <param name="context">The data context.</param>
        /// <param name="strComponent">The application component.</param>
        /// <param name="strKey">The key.</param>
        /// <returns></returns>
        public static KeyValueCollection GetValue(MMEADataContext context, string strComponent, string strKey)
        {
            return GetKeyValueQuery(context, strComponent, strKey).FirstOrDefault();
        }

        /// <summary>
        /// Gets a specific key/value record from the table: dbo.KeyValueCollection.
        /// </summary>
        /// <param name="strComponent">The application component.</param>
        /// <param name="strKey">The key.</param>
        /// <returns></returns>
        public static KeyValueCollection GetValue(string strComponent, string strKey)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetKeyValueQuery(context, strComponent, strKey).FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets a specific key/value record from the table: dbo.KeyValueCollection with natural UNICODE support.
        /// </summary>
        /// <param name="strComponent">The application component.</param>
        /// <param name="strKey">The key.</param>
        /// <param name="strType">The type of the key/value pair. If value is null then all key/value paris are selected, where the type has not been set.</param>
        /// <returns></returns>
        public static KeyValueCollection GetValue(string strComponent, string strKey, string strType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetValueQueryWithType(context, strComponent, strKey, strType).FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets a specific key/value record from the table: dbo.KeyValueCollection with natural UNICODE support.
        /// </summary>
        /// <param name="strComponent">The application component.</param>
        /// <param name="strKey">The key.</param>
        /// <param name="strType">The type of the key/value pair. If value is null then all key/value paris are selected, where the type has not been set.</param>
        /// <param name="strValue">The value of the key/value record or null.</param>
        public static void GetValue(string strComponent, string strKey, string strType, out string strValue)
        {
            strValue = null;

            using (MMEADataContext context = GetDataContext())
            {
                KeyValueCollection p = GetValueQueryWithType(context, strComponent, strKey, strType).FirstOrDefault();

                if (null != p)
                {
                    strValue = p.Value;
                }
            }
        }

        /// <summary>
        /// Gets a specific key/value record from the table: dbo.KeyValueCollection with natural UNICODE support.
        /// </summary>
        /// <param name="strComponent">The application component.</param>
        /// <param name="strKey">The key.</param>
        /// <param name="strType">The type of the key/value pair. If value is null then all key/value paris are selected, where the type has not been set.</param>
        /// <returns></returns>
        public static string GetValueString(string strComponent, string strKey, string strType)
        {
            using (MMEADataContext context = GetDataContext())
            {
                return GetValueString(context, strComponent, strKey, strType);
            }
        }

        /// <summary>
        /// Gets a specific key/value record from the table: dbo.KeyValueCollection with natural UNICODE support.
        /// </summary>
        /// <param name="context">
        /// The data context.
        /// </param>
        /// <param name="strComponent">
        /// The application component.
        /// </param>
        /// <param name="strKey">
        /// The key.
        /// </param>
        /// <param name="strType">
        /// The type of the key/value pair. If value is null then all key/value paris are selected, where the type has not been set.
        /// </param>
        /// <returns></returns>
        public static string GetValueString(MMEADataContext context, string strComponent, string strKey, string strType)
        {
            if (null == context)
                return null;

            KeyValueCollection p = GetValueQueryWithType(context, strComponent, strKey, strType).FirstOrDefault();

            if (null == p)
                return null;

            return p.Value;
        }

        /// <summary>
        /// Creates or updates a specific key/value pair.
        /// </summary>
        /// <param name="keyValue">
        /// The key value pair.
        /// </param>
        public static void UpdateValue(KeyValueCollection keyValue)
        {
            using (MMEADataContext context = GetDataContext())
            {
                UpdateValue(context, keyValue);
            }
        }

        /// <summary>
        /// Creates or updates a specific key/value pair.
        /// </summary>
        /// <param name="strComponent">
        /// The application component.
        /// </param>
        /// <param name="strKey">
        /// The key.
        /// </param>
        /// <param name="strType">
        /// The type of the key/value pair.
        /// </param>
        /// <param name="strValue">
        /// The value.
        /// </param>
        public static void UpdateValue(string strComponent, string strKey, string strType, string strValue)
        {
            using (MMEADataContext context = GetDataContext())
            {
                UpdateValue(context, strComponent, strKey, strType, strValue);
            }
        }

        /// <summary>
        /// Creates or updates a specific key/value pair with natural UNICODE support.
        /// </summary>
        /// <param name="context">
        /// The data context.
        /// </param>
        /// <param name="strComponent">
        /// The application component.
        /// </param>
        /// <param name="strKey">
        /// The key.
        /// </param>
        /// <param name="strType">
        /// The type of the key/value pair.
        /// </param>
        /// <param name="strValue">
        /// The value.
        /// </param>
        public static void UpdateValue(MMEADataContext context, string strComponent, string strKey, string strType, string strValue)
        {
            UpdateValue(context, new KeyValueCollection { Component = strComponent, Key = strKey, Type = strType, Value = strValue, Options = 0 });
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="context">The data context.</param>
        /// <param name="keyValue">The key/value pair you want to update or insert into the database.</param>
        public static void UpdateValue(MMEADataContext context, KeyValueCollection keyValue)
        {
            UpdateValues(context, new List<KeyValueCollection> { keyValue });
        }

        /// <summary>
        /// Creates or updates specific key/value pairs.
        /// </summary>
        /// <param name="context">
        /// The data context.
        /// </param>
        /// <param name="listKeyValues">
        /// The key value pairs.
        /// </param>
        public static void UpdateValues(MMEADataContext context, List<KeyValueCollection> listKeyValues)
        {
            try
            {
                foreach (KeyValueCollection kvp in listKeyValues)
                {
                    // The lookup matches on component and key only, the table's key, so an existing
                    // row of another type is updated and takes the type of kvp.
                    KeyValueCollection keyValue = GetKeyValueQuery(context, kvp.Component, kvp.Key).FirstOrDefault();
                    // A new row is queued for insert only after Value and Options are set, so both
                    // paths share one assignment step.
                    bool bConfirmInsert = false;

                    if (null == keyValue)
                    {
                        bConfirmInsert = true;
                        keyValue = new KeyValueCollection
                        {
                            Component = kvp.Component,
                            Key = kvp.Key,
                            Type = kvp.Type,
                        };
                    }

                    keyValue.Type = kvp.Type;
                    keyValue.Value = kvp.Value;
                    keyValue.Options = kvp.Options;

                    if (bConfirmInsert)
                    {
                        context.KeyValueCollections.InsertOnSubmit(keyValue);
                    }
                }

                // All pairs in the list are written in one SubmitChanges call; if one duplicates
                // another's component and key, both are queued as inserts, because pending inserts
                // are not returned by the query.
                context.SubmitChanges();
            }
            catch (ChangeConflictException)
            {
                // On a concurrency conflict the local values are kept and submitted again.
                context.ChangeConflicts.ResolveAll(RefreshMode.KeepChanges);
                context.SubmitChanges();
            }
        }

        /// <summary>
        /// Creates or updates specific key/value pairs.
        /// </summary>
        /// <param name="listKeyValues">
        /// The key value pairs.
        /// </param>
        public static void UpdateValues(List<KeyValueCollection> listKeyValues)
        {
            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                UpdateValues(context, listKeyValues);
            }
        }

        /// <summary>
        /// Gets the current EA version.
        /// </summary>
        /// <returns></returns>
        public static float GetCurrentEAVersion()
        {
            KeyValueCollection kv = GetValue("MMEA", "Version");
            float fVersion = 0;

            // A missing row or a null value gives version 0.
            if (null != kv && null != kv.Value)
            {
                // Only a decimal point is allowed, so a value with a sign, thousands separator or
                // exponent fails to parse and the version stays 0. For example "4.2" gives 4.2,
                // while "1,000" gives 0.
                float.TryParse(kv.Value, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out fVersion);
            }

            return fVersion;
        }

        #region EA System ID
        private static string _EASystemID = null;

        /// <summary>
        /// This method returns the EA System ID.
        /// </summary>
        /// <returns></returns>
        public static string GetEASystemID()
        {
            // The ID is read from the database once and then kept for the process lifetime; an
            // empty result is not kept, so the next call asks again.
            if (!string.IsNullOrEmpty(_EASystemID))
                return _EASystemID;

            using (MMEADataContext context = BaseDataManager.GetDataContext())
            {
                string EASystemID = null;
                context.sp_GetSystemID(ref EASystemID);
                // The stored ID is lower-cased, so comparisons against it should use the
                // lower-case form.
                _EASystemID = EASystemID.ToLower();
                return _EASystemID;
            }
        }
        #endregion

        #region Instance Access

        /// <summary>
        /// Gets or sets the time values are cached. A zero time span disables caching.
        /// </summary>
        public TimeSpan CachingTime
        {
            get { return m_Cache.CachingTime; }
            set { m_Cache.CachingTime = value; }
        }

        /// <summary>
        /// Gets or sets the application component.
        /// </summary>
        public string Component { get; set; }

        /// <summary>
        /// The cache starts with a zero caching time, so caching stays off unless CachingTime is
        /// set to a positive span.
        /// </summary>
        private KeyValueCache<string, string> m_Cache = new KeyValueCache<string, string>(TimeSpan.Zero);

        /// <summary>
        /// Initializes a new instance for the specific application component without caching.
        /// </summary>
        /// <param name="strComponent">The application component.</param>
        public KeyValueCollectionManager(string strComponent)
        {
            Component = strComponent;
        }

        /// <summary>
        /// Initializes a new instance for the specific application component.
        /// </summary>
        /// <param name="strComponent">The application component.</param>
        /// <param name="tsCachingTime">The caching time.</param>
        public KeyValueCollectionManager(string strComponent, TimeSpan tsCachingTime)
        {
            Component = strComponent;
            CachingTime = tsCachingTime;
        }

        /// <summary>
        /// Creates a key/value record for the component of this instance.
        /// </summary>
        /// <param name="strKey">The key.</param>
        /// <param name="strType">The type of the key/value pair.</param>
        /// <param name="strValue">The value.</param>
        /// <returns></returns>
        public KeyValueCollection CreateKeyValue(string strKey, string strType, string strValue)
        {
            return new KeyValueCollection { Component = Component, Key = strKey, Value = strValue, Type = strType, Options = 0 };
        }

        /// <summary>
        /// Creates or updates a specific key/value pair of the component of this instance.
        /// </summary>
        /// <param name="strKey">The key.</param>
        /// <param name="strType">The type of the key/value pair.</param>
        /// <param name="strValue">The value.</param>
        public void SetValue(string strKey, string strType, string strValue)
        {
            lock (m_Cache)
            {
                // Only a positive caching time writes to the cache; zero or negative time spans
                // skip it.
                if (m_Cache.CachingTime.CompareTo(TimeSpan.Zero) > 0)
                {
                    // Key and type are joined without a separator, so "ab"+"c" and "a"+"bc" share
                    // one cache entry.
                    m_Cache[strKey + strType] = strValue;
                }
            }

            // The cache is updated before the database write, so if the write fails the cache
            // still holds the new value until it expires.
            UpdateValue(CreateKeyValue(strKey, strType, strValue));
        }

        /// <summary>
        /// Gets the value of a specific key/value pair of the component of this instance.
        /// </summary>
        /// <param name="strKey">The key.</param>
        /// <param name="strType">The type of the key/value pair.</param>
        /// <returns></returns>
        public string GetValueString(string strKey, string strType)
        {
            lock (m_Cache)
            {
                if (m_Cache.CachingTime.CompareTo(TimeSpan.Zero) > 0)
                {
                    // A cached null cannot be told apart from a miss, so null values always go to
                    // the database.
                    string strCached = m_Cache[strKey + strType];

                    if (null != strCached)
                        return strCached;
                }
            }

            // The database read runs outside the lock so other callers are not blocked during the
            // query; two callers may both read and both fill the cache.
            KeyValueCollection kv = GetValue(Component, strKey, strType);

            // A missing row is not cached, so each lookup of an absent key queries the database
            // again.
            if (null == kv)
                return null;

            lock (m_Cache)
            {
                if (m_Cache.CachingTime.CompareTo(TimeSpan.Zero) > 0)
                {
                    m_Cache[strKey + strType] = kv.Value;
                }
            }

            return kv.Value;
        }

        #endregion
    }
}
