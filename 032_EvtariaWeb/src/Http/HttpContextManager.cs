using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using System.Web.SessionState;

namespace Evtaria.Web.Http
{
    /// <summary>
    /// Gives access to HTTP context objects from threads where HttpContext.Current is null. It
    /// falls back to a context stored for the current thread, and then to the most recently stored
    /// context.
    /// </summary>
    public static class HttpContextManager
    {
        /// <summary>
        /// Reads and writes of these collections are locked on m_httpContexts.
        /// </summary>
        private static Dictionary<int, HttpContext> m_threadHttpContexts = new Dictionary<int, HttpContext>();
        private static Dictionary<HttpContext, HttpSessionState> m_httpContextSessions = new Dictionary<HttpContext, HttpSessionState>();
        private static List<HttpContext> m_httpContexts = new List<HttpContext>();
        public enum HttpStore { Application, Session, Request, Cache }

        /// <summary>
        /// Gets the Http Server object.
        /// </summary>
        public static HttpServerUtility Server
        {
            // Each accessor returns null when no context can be found, either live or stored.
            get
            {
                HttpContext httpContext = GetCurrentHttpContext();
                return httpContext != null ? httpContext.Server : null;
            }
        }

        /// <summary>
        /// Gets the Http Cache object.
        /// </summary>
        public static Cache Cache
        {
            get
            {
                HttpContext httpContext = GetCurrentHttpContext();
                return httpContext != null ? httpContext.Cache : null;
            }
        }

        /// <summary>
        /// Gets the Http Request object.
        /// </summary>
        public static HttpRequest Request
        {
            get
            {
                HttpContext httpContext = GetCurrentHttpContext();
                return httpContext != null ? httpContext.Request : null;
            }
        }

        /// <summary>
        /// Gets the Http Response object.
        /// </summary>
        public static HttpResponse Response
        {
            get
            {
                HttpContext httpContext = GetCurrentHttpContext();
                return httpContext != null ? httpContext.Response : null;
            }
        }

        /// <summary>
        /// Gets the Http Session object.
        /// </summary>
        public static HttpSessionState Session
        {
            get
            {
                HttpContext httpContext = GetCurrentHttpContext();
                if (httpContext != null)
                {
                    // On an ASP.NET request thread the live session is used. Otherwise the session
                    // captured by StoreHttpContext is used, because Session on a stored context
                    // can be null outside its request.
                    if (httpContext.Session != null) // asp.net thread
                        return httpContext.Session;
                    lock (m_httpContexts)
                    {
                        if (m_httpContextSessions.ContainsKey(httpContext)) // background thread
                            return m_httpContextSessions[httpContext];
                    }
                    return null;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets the Http Application object.
        /// </summary>
        public static HttpApplicationState Application
        {
            get
            {
                HttpContext httpContext = GetCurrentHttpContext();
                return httpContext != null ? httpContext.Application : null;
            }
        }

        public static Dictionary<int, HttpContext> TheadHttpContexts
        {
            get { return m_threadHttpContexts; }
        }
        /// <summary>
        /// Gets the current Http context. This will return HttpContext.Current unless this has been cleared.
        /// </summary>
        /// <returns>Returns either the current context or a context previously set via the 'StoreHttpContext method</returns>
        public static HttpContext GetCurrentHttpContext()
        {
            HttpContext httpContext = System.Web.HttpContext.Current;
            if (httpContext == null)
            {
                int threadID = System.Threading.Thread.CurrentThread.ManagedThreadId;

                // get the id of the current thread and get a stored context for it
                lock (m_httpContexts)
                {
                    if (m_threadHttpContexts.ContainsKey(threadID))
                        httpContext = m_threadHttpContexts[threadID];
                }
                if (httpContext == null)
                {
                    // if no context is stored for thread ID then get the latest context
                    // this may happen if the context has been stored in a none Asp thread, e.g. a nant thread
                    // so use the latest context instead
                    lock (m_httpContexts)
                    {
                        // The search walks backwards so the most recently stored context wins.
                        for (int i = m_httpContexts.Count - 1; i > -1; i--)
                        {
                            httpContext = m_httpContexts[i];
                            if (httpContext != null)
                                return httpContext;
                        }
                    }
                }
            }
            return httpContext;
        }

        /// <summary>
        /// Manually remove a Http context that has been stored previously
        /// </summary>
        /// <param name="httpContext"></param>
        public static void ClearHttpContext(HttpContext httpContext)
        {
            lock (m_httpContexts)
            {
                int threadID = -1;
                foreach (int htc in m_threadHttpContexts.Keys)
                    if (m_threadHttpContexts[htc] == httpContext)
                    {
                        threadID = htc;
                        break;
                    }
                if(threadID != -1)
                    m_threadHttpContexts.Remove(threadID);

                if (m_httpContexts.Contains(httpContext))
                    m_httpContexts.Remove(httpContext);

                if (httpContext != null)
                    m_httpContextSessions.Remove(httpContext);
            }
        }

        /// <summary>
        /// Store a Http context for use by the current thread, this method is for use by none
        /// Asp.net application threads, e.g. nant threads. Usually the current Http contet will
        /// always be derived from the Asp.net Http Context, if this is not the case, e.g.
        /// 'HttpContext.Current == null', then use this method to stored the Http Context along
        /// with the thread id, this context will then be used if there is not live Asp context.
        /// </summary>
        /// <param name="httpContext">The Http context to store</param>
        public static void StoreHttpContext(HttpContext httpContext)
        {
            int threadID = System.Threading.Thread.CurrentThread.ManagedThreadId;

            lock (m_httpContexts)
            {
                // remove any stale stored contexts
                if (m_threadHttpContexts.ContainsKey(threadID))
                    m_threadHttpContexts.Remove(threadID);
                m_threadHttpContexts.Add(threadID, httpContext);

                // store a ref to the latest context
                if (!m_httpContexts.Contains(httpContext))
                    m_httpContexts.Add(httpContext);

                // store a ref to the session if not yet stored
                if(!m_httpContextSessions.ContainsKey(httpContext))
                    m_httpContextSessions.Add(httpContext, httpContext.Session);
            }
        }

        /// <summary>
        /// Retrieve a stored value from Http context
        /// </summary>
        /// <param name="httpStore">The Http store type, i.e. Application, Session, Request or Cache</param>
        /// <param name="strKey">The key used to retrieve the object</param>
        /// <returns>The object stored under the key</returns>
        public static object GetHttpObject(HttpStore httpStore, string strKey)
        {
            HttpContext httpContext = GetCurrentHttpContext();
            if (httpContext == null)
                return null;

            switch (httpStore)
            {
                case HttpStore.Application:
                    return httpContext.Application[strKey];
                case HttpStore.Session:
                    return Session[strKey];
                case HttpStore.Request:
                    return httpContext.Items[strKey];
                case HttpStore.Cache:
                    return httpContext.Cache[strKey];
                default:
                    return null;
            }
        }

        /// <summary>
        /// Store a value within the Http context
        /// </summary>
        /// <param name="httpStore">The Http store type, i.e. Application, Session, Request or Cache</param>
        /// <param name="strKey">The key used to store the object</param>
        /// <param name="objectToStore">The actual object</param>
        /// <returns>
        /// This method will return the same object that was passed in.
        /// This 'allows a helper variable to be declared a single call placed into the page.
        /// E.g. - string strSortDirection = (string)HttpContextManager.SetHttpObject(HttpStore.Session,
        /// SORT_DIRECTION, "ASC");
        /// If no Http context can be found then the value passed in will always be returned
        /// </returns>
        public static object SetHttpObject(HttpStore httpStore, string strKey, object objectToStore)
        {
            HttpContext httpContext = GetCurrentHttpContext();
            if (httpContext == null)
                return objectToStore;
            switch (httpStore)
            {
                case HttpStore.Application:
                    httpContext.Application[strKey] = objectToStore;
                    break;
                case HttpStore.Session:
                    Session[strKey] = objectToStore;
                    break;
                case HttpStore.Request:
                    httpContext.Items[strKey] = objectToStore;
                    break;
                case HttpStore.Cache:
                    httpContext.Cache[strKey] = objectToStore;
                    break;
                default:
                    // An unknown store type returns null instead of the passed value.
                    objectToStore = null;
                    break;
            }
            return objectToStore;
        }
    }
}
