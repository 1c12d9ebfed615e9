/*
 * Reads and writes home-page property rows (label, value, uri, priority, type) in the
 * HomeProperties table. The full ordered list of rows is held in a keyed cache under one key, and
 * a single static lock guards it. GetProperties fills the cache on demand, and the by-type
 * overload filters that cached list. GetPropertyValue and the write methods go straight to the
 * database. Overloads that take a context only queue inserts or updates, so the caller must call
 * SubmitChanges. Overloads without a context create their own context and submit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Collections;
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.PageFrame;

namespace Evtaria.DataAccess.EA.PageFrame
{
    /// <summary>
    /// Home link and message of the day data manager
    /// </summary>
    public class HomePropertiesDataManager : BaseDataManager
    {
        #region Private Propertiese

        /// <summary>
        /// Ten-second lifetime handed to the cache.
        /// </summary>
        private static readonly TimeSpan CacheTimeSpan = new TimeSpan(0, 0, 10);
        private static readonly object CacheAllLock = new object();
        /// <summary>
        /// Holds raw HomeProperty entities, not HomePropertyInfo, under the single key
        /// KeyAllProperties.
        /// </summary>
        private static readonly KeyValueCache<int, List<HomeProperty>> CacheAll = new KeyValueCache<int, List<HomeProperty>>(CacheTimeSpan);
        /// <summary>
        /// Sorts by type, then by higher priority first, then by ID as a tie-break. For example,
        /// two links of the same type with priorities 5 and 1 come out 5 first.
        /// </summary>
        private static readonly Func<MMEADataContext, IOrderedQueryable<HomeProperty>> GetHomePropertiesQuery = 
            (context) => context.HomeProperties.OrderBy(p => p.PropertyType).ThenByDescending(p => p.Priority).ThenBy(p => p.ID);
        
        private const int KeyAllProperties = 0;

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Clears the cached home links and messages of the day
        /// </summary>
        public static void ClearCache()
        {
            lock (CacheAllLock)
            {
                // Sets the entry to null rather than removing it. GetProperties treats null the
                // same as a missing key and reloads.
                CacheAll[KeyAllProperties] = null;
            }
        }

        public static List<HomePropertyInfo> GetProperties(HomePropertyTypes propertyType)
        {
            // Filters the cached full list, so one database load serves every property type.
            return GetProperties().Where(p => p.PropertyType == propertyType).ToList();
        }

        public static List<HomePropertyInfo> GetProperties()
        {
            lock(CacheAllLock)
            {
                // Reloads when the key is absent or null. The lock is held across the query, so
                // concurrent callers wait instead of loading the list twice.
                if( !CacheAll.ContainsKey(KeyAllProperties) || CacheAll[KeyAllProperties] == null)
                {
                    using(var context = GetDataContext())
                    {
                        CacheAll[KeyAllProperties] = GetHomePropertiesQuery(context).ToList();
                    }
                }
                
                // Builds new HomePropertyInfo objects on every call, so callers never receive the
                // cached list itself.
                return CacheAll[KeyAllProperties].Select(ToInfo).ToList();
            }
        }

        public static string GetPropertyValue(string strLabel, HomePropertyTypes propertyType)
        {
            using(var context = GetDataContext())
            {
                return GetPropertyValue(context, strLabel, propertyType);
            }
        }

        /// <summary>
        /// Returns the value of the first row matching both label and type, or null when no row
        /// matches.
        /// </summary>
        public static string GetPropertyValue(MMEADataContext context, string strLabel, HomePropertyTypes propertyType)
        {
            //Select the thing we're looking for.
            var entity = context.HomeProperties.FirstOrDefault(p => p.Label == strLabel && p.PropertyType == (byte)propertyType);

            if (entity != null)
            {
                return entity.Value;
            }
            return null;
        }

        public static void UpdateOrInsertProperty(string strLabel, string strUri, HomePropertyTypes propertyType, int nPriority)
        {
            using (var context = GetDataContext())
            {
                // Passes strUri as both the value and the uri, then submits within this method's
                // own context.
                UpdateOrInsertProperty(context, strLabel, strUri, strUri, propertyType, nPriority);
                context.SubmitChanges();
            }
        }
        public static void UpdateOrInsertProperty(MMEADataContext context, string strLabel, string strUri, HomePropertyTypes propertyType, int nPriority)
        {
            UpdateOrInsertProperty(context, strLabel, strUri, strUri, propertyType, nPriority);
        }
        /// <summary>
        /// Updates the first row matching label and type, or queues an insert when none matches.
        /// Nothing is submitted here.
        /// </summary>
        public static void UpdateOrInsertProperty(MMEADataContext context, string strLabel, string strValue, string strUri, HomePropertyTypes propertyType, int nPriority)
        {
            //Select the thing we're looking for.
            var entity = context.HomeProperties.FirstOrDefault(p => p.Label == strLabel && p.PropertyType == (int)propertyType);

            if (entity != null)
            {
                //Update it
                entity.Label = strLabel;
                entity.PropertyType = (int)propertyType;
                entity.Uri = strUri;
                entity.Value = strValue;
                
                // Priority is only overwritten when the stored value is 0. For example, stored 3
                // with nPriority 7 stays 3, while stored 0 becomes 7.
                if (entity.Priority == 0)
                {
                    entity.Priority = nPriority;
                }
                entity.Options = 0;
            }
            else
            {
                //Insert it!
                context.HomeProperties.InsertOnSubmit(new HomeProperty
                {
                    Label = strLabel,
                    PropertyType = (int)propertyType,
                    Uri = strUri,
                    Value = strValue,
                    Priority = nPriority,
                    Options = 0
                });
            }
        }
        public static void InsertUri(MMEADataContext context, string strLabel, string strUri, HomePropertyTypes propertyType, int nPriority)
        {
            //Insert it!
            Insert(context, strLabel, strUri, strUri, propertyType, nPriority);
        }
        /// <summary>
        /// Always queues a new row without looking for an existing label and type, so repeated
        /// calls can create duplicates that GetPropertyValue resolves to the first match.
        /// </summary>
        public static void Insert(MMEADataContext context, string strLabel, string strValue, string strUri, HomePropertyTypes propertyType, int nPriority)
        {
            context.HomeProperties.InsertOnSubmit(new HomeProperty
            {
                Label = strLabel,
                PropertyType = (int)propertyType,
                Uri = strUri,
                Value = strValue,
                Priority = nPriority,
                Options = 0
            });
        }

        #endregion

        /// <summary>
        /// Converts the numeric type and options columns to their enums, passing each enum's
        /// default value as the fallback.
        /// </summary>
        public static HomePropertyInfo ToInfo(HomeProperty p)
        {
            if (p == null)
            {
                return null;
            }
            return new HomePropertyInfo
            {
                ID = p.ID,
                Label = p.Label,
                Value = p.Value,
                Uri = p.Uri,
                Priority = p.Priority,
                PropertyType = EnumHelper.ConvertEnum<HomePropertyTypes>(p.PropertyType, default(HomePropertyTypes)),
                Options = EnumHelper.ConvertEnum<HomePropertyOptions>(p.Options, default(HomePropertyOptions))
            };
        }
    }
}
