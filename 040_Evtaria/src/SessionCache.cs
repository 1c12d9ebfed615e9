/*
 * Caches objects per user session, each with its own expiry, in one dictionary stored under a
 * single session key. Add creates or overwrites an entry stamped with the current UTC time. Get
 * returns the entry's data until TimeCached plus Expiry has passed, and removes the entry once it
 * has. Both return quietly when there is no HTTP context or session. A static lock serializes
 * dictionary access across all sessions.
 */
using System;
using System.Collections.Generic;
using System.Web;

/// <summary>
/// Marked serializable so entries can be kept in session state modes that serialize their contents.
/// </summary>
[Serializable]
public class SessionCache
{
    private static object objSessionCacheAccess = new object();

    private SessionCache(object objData, TimeSpan tsExpiry)
    {
        this.Data = objData;
        this.TimeCached = DateTime.UtcNow;
        this.Expiry = tsExpiry;
    }

    public DateTime TimeCached { get; set; }
    public object Data { get; set; }
    public TimeSpan Expiry { get; set; }

    private const string SESSION_CACHE = "SessionCache";

    public static object Get(string strKey)
    {
        if (HttpContext.Current == null || HttpContext.Current.Session == null)
            return null;

        Dictionary<string, SessionCache> dictionary = HttpContext.Current.Session[SESSION_CACHE] as Dictionary<string, SessionCache>;
        if (dictionary == null)
            return null;

        lock (objSessionCacheAccess)
        {
            if (dictionary.ContainsKey(strKey))
            {
                SessionCache sessionCache = dictionary[strKey];
                // An entry cached at time T with a 5-minute expiry is returned up to T plus 5
                // minutes and removed after that. A cached null value cannot be told apart from a
                // miss.
                if ((sessionCache.TimeCached.Add(sessionCache.Expiry)) < DateTime.UtcNow)
                {
                    // Expired -> Remove
                    dictionary.Remove(strKey);
                    HttpContext.Current.Session[SESSION_CACHE] = dictionary;

                    return null;
                }
                else
                {
                    // Data still valid
                    return sessionCache.Data;
                }

            }
            else
            {
                return null;
            }
        }
    }

    public static void Add(string strKey, object objData, TimeSpan tsExpiry)
    {
        if (HttpContext.Current == null || HttpContext.Current.Session == null)
            return;

        lock (objSessionCacheAccess)
        {
            Dictionary<string, SessionCache> dictionary = HttpContext.Current.Session[SESSION_CACHE] as Dictionary<string, SessionCache>;
            // The first Add in a session creates the dictionary.
            if (dictionary == null)
            {
                dictionary = new Dictionary<string, SessionCache>();
            }

            SessionCache newCacheItem = new SessionCache(objData, tsExpiry);
            if (dictionary.ContainsKey(strKey))
            {
                dictionary[strKey] = newCacheItem;
            }
            else
            {
                dictionary.Add(strKey, newCacheItem);
            }

            // Written back so that a newly created dictionary is actually stored in the session.
            HttpContext.Current.Session[SESSION_CACHE] = dictionary;
        }
    }
}
