/*
 * Reads and writes per-entity preference values in the EntityPreferences table, optionally
 * narrowed by section and item, behind a static cache keyed by entity, preference, section and
 * item. Writes go to the database first and then refresh the cache, while reads fill the cache on
 * a miss. All of this runs under one lock, so a read cannot interleave with a write.
 */
using Evtaria.Common.Collections;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using System;
using System.Linq;

namespace Evtaria.DataAccess.EA
{
    public class EntityPreferencesDataManager : BaseDataManager
    {
        private static object m_cacheLock = new object();
        /// <summary>
        /// Holds values under keys such as "7_3__5" for entity 7, preference value 3, no section
        /// and item 5; a null value is cached as well when the preference does not exist.
        /// </summary>
        private static KeyValueCache<string, string> m_cache = new KeyValueCache<string, string>(TimeSpan.FromSeconds(5 * 60));

        /// <summary>
        /// When no row matches, inserts the preference with Options 0; otherwise overwrites Value
        /// on the first matching row. It then puts strValue in the cache. With nSection or nItemID
        /// null, the lookup does not filter on that column, so an update may hit a row that has a
        /// section or item set.
        /// </summary>
        public static void UpdateValueString(int nEntityID, EntityPreferenceTypes preferenceType, string strValue, int? nSection = null, int? nItemID = null)
        {
            using (var context = GetDataContext())
            {
                lock (m_cacheLock)
                {
                    EntityPreference entityPreference = GetEntityPreference(context, nEntityID, preferenceType, nSection, nItemID).FirstOrDefault();
                    if (entityPreference == null)
                    { // Add the preference
                        entityPreference = new EntityPreference()
                        {
                            PreferenceID = (int)preferenceType,
                            EntityID = nEntityID,
                            ItemID = nItemID,
                            SectionID = nSection,
                            Value = strValue,
                            Options = 0
                        };
                        context.EntityPreferences.InsertOnSubmit(entityPreference);
                    }
                    else
                    {
                        entityPreference.Value = strValue;
                    }
                    context.SubmitChanges();
                    var key = $"{nEntityID}_{(int)preferenceType}_{nSection}_{nItemID}";
                    string value;
                    if (m_cache.TryGetValue(key, out value))
                    {
                        m_cache[key] = strValue;
                    }
                    else
                    {
                        m_cache.Add(key, strValue);
                    }
                }
            }
        }

        /// <summary>
        /// A cached null also returns the default, so a missing preference is not queried again
        /// while its entry stays in the cache.
        /// </summary>
        public static string GetValueString(int nEntityID, EntityPreferenceTypes preferenceType, string strDefaultValue = null, int? nSection = null, int? nItemID = null)
        {
            var key = $"{nEntityID}_{(int)preferenceType}_{nSection}_{nItemID}";
            lock (m_cacheLock)
            {
                string value;
                if (m_cache.TryGetValue(key, out value))
                {
                    return value ?? strDefaultValue;
                }
                value = GetValue(nEntityID, preferenceType, nSection, nItemID);
                m_cache.Add(key, value);
                return value ?? strDefaultValue;
            }
        }

        /// <summary>
        /// Shares keys with GetValueString, so one cached string serves both getters; the string is
        /// converted with Converter.GetInt, which is given nDefaultValue.
        /// </summary>
        public static int GetValueInt(int nEntityID, EntityPreferenceTypes preferenceType, int nDefaultValue = 0, int? nSection = null, int? nItemID = null)
        {
            var key = $"{nEntityID}_{(int)preferenceType}_{nSection}_{nItemID}";
            lock (m_cacheLock)
            {
                string value;
                if (m_cache.TryGetValue(key, out value))
                {
                    return Converter.GetInt(value, nDefaultValue);
                }
                value = GetValue(nEntityID, preferenceType, nSection, nItemID);
                m_cache.Add(key, value);
                return Converter.GetInt(value, nDefaultValue);
            }
        }

        /// <summary>
        /// Section and item filters are added only when a value is given; a null argument means any
        /// value of that column, not only null.
        /// </summary>
        private static IQueryable<EntityPreference> GetEntityPreference(MMEADataContext context, int nEntityID, EntityPreferenceTypes preferenceType, int? nSection = null, int? nItemID = null)
        {
            IQueryable<EntityPreference> query = context.EntityPreferences.Where(q => q.EntityID == nEntityID && q.PreferenceID == (int)preferenceType);
            if (nSection.HasValue)
            {
                query = query.Where(q => q.SectionID == nSection);
            }
            if (nItemID.HasValue)
            {
                query = query.Where(q => q.ItemID == nItemID);
            }
            return query;
        }

        /// <summary>
        /// Opens its own context, so cache misses in the getters query independently of any
        /// caller's context.
        /// </summary>
        private static string GetValue(int nEntityID, EntityPreferenceTypes preferenceType, int? nSection = null, int? nItemID = null)
        {
            using (var context = GetDataContext())
            {
                return GetEntityPreference(context, nEntityID, preferenceType, nSection, nItemID).Select(q => q.Value).FirstOrDefault();
            }
        }

    }
}
