/*
 * Keeps objects under string keys in one dictionary shared by the whole process, and every access
 * is taken under a single lock. Get returns null for a missing key, the same as for a stored null;
 * Set overwrites, and Remove ignores missing keys.
 */
using System.Collections.Generic;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
    public class ObjectCache
    {
        private static object m_dictCacheLock = new object();
        private static Dictionary<string, object> m_dictCache = new Dictionary<string, object>();
              
        public static object Get(string strKey)
        {
            lock (m_dictCacheLock)
            {
                object objValue = null;
                m_dictCache.TryGetValue(strKey, out objValue);
                return objValue;
            }            
        }

        public static void Set(string strKey, object objValue)
        {
            lock (m_dictCacheLock)
            {
                m_dictCache[strKey] = objValue;
            }
        }

        public static void Remove(string strKey)
        {
            lock (m_dictCacheLock)
            {
                m_dictCache.Remove(strKey);
            }
        }        
    }
}
