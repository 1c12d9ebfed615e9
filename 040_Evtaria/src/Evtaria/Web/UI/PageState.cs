using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Evtaria.Common.Collections;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Defines state of a page.
    /// </summary>
    [Serializable]
    public class PageState
    {
        /// <summary>
        /// Query parameter names that carry the state id and the referring state id in page URLs.
        /// </summary>
        public const string STATE = "state";
        public const string REFER_STATE = "referstate";

        /// <summary>
        /// Gets the unique identifier of a page state.
        /// </summary>
        /// <value>The state ID.</value>
        public string StateID { get; set; }
        /// <summary>
        /// Gets or sets Type of the state.
        /// </summary>
        /// <value>Type of the state.</value>
        public PageStateTypes StateType { get; set; }

        /// <summary>
        /// The index of the page if paging can be performed (currently displayed page).
        /// </summary>
        /// <value>The index of the paging.</value>
        public int PagingIndex { get; set; }

        /// <summary>
        /// Gets or sets custom user defined data.
        /// </summary>
        /// <value>The tag.</value>
        public string Tag { get; set; }

        /// <summary>
        /// Gets or sets target URL of a page state.
        /// </summary>
        /// <value>The page URL.</value>
        public string PageURL { get; set; }

        /// <summary>
        /// Gets or sets ID of a record on the target page.
        /// </summary>
        /// <value>The record ID.</value>
        public int? RecordID { get; set; }

        /// <summary>
        /// Gets or sets the index of the tab.
        /// </summary>
        /// <value>The index of the tab.</value>
        public int? TabIndex { get; set; }

        /// <summary>
        /// Gets or sets the count of rows.
        /// </summary>
        /// <value>The count of rows.</value>
        public int? RowCount { get; set; }

        /// <summary>
        /// Gets or sets the rows.
        /// </summary>
        /// <value>The rows.</value>
        public object Rows { get; set; }

        /// <summary>
        /// Gets or sets the search criteria.
        /// </summary>
        /// <value>The search criteria.</value>
        public object SearchCriteria { get; set; }

        /// <summary>
        /// Returns default(T) when the key is missing.
        /// </summary>
        public T Get<T>(string strKey)
        {
            return Get(strKey, default(T), false);
        }

        public T Get<T>(string strKey, T defaultValue)
        {
            return Get(strKey, defaultValue, false);
        }

        /// <summary>
        /// A stored null is replaced by a non-null default but is not overwritten. A missing key
        /// can be filled with the default. A stored value of another type throws
        /// InvalidCastException.
        /// </summary>
        public T Get<T>(string strKey, T defaultValue, bool bSetItemIfNotAvailable)
        {
            if (m_dictStateItems.ContainsKey(strKey))
            {
                T value = (T)m_dictStateItems[strKey];
                if (value == null && defaultValue != null) return defaultValue;
                return value;
            }
            if (bSetItemIfNotAvailable) m_dictStateItems[strKey] = defaultValue;
            return defaultValue;
        }

        /// <summary>
        /// Can create a new T through its parameterless constructor when the value is null or
        /// missing, and optionally store it. A stored null is overwritten only when both flags are
        /// set.
        /// </summary>
        public T Get<T>(string strKey, bool bNewItemIfNullOrNotAvailable, bool bSetItemIfNullOrNotAvailable)
        {
            T value;
            if (m_dictStateItems.ContainsKey(strKey))
            {
                value = (T)m_dictStateItems[strKey];
                // The non-short-circuit & evaluates both sides; the result is the same here.
                if (value == null & bNewItemIfNullOrNotAvailable)
                {
                    value = (T)Activator.CreateInstance(typeof(T));
                    if (bSetItemIfNullOrNotAvailable) m_dictStateItems[strKey] = value;
                }
                return value;
            }

            if (bNewItemIfNullOrNotAvailable)
                value = (T)Activator.CreateInstance(typeof(T));
            else 
                value = default(T);

            if (bSetItemIfNullOrNotAvailable) m_dictStateItems.Add(strKey, value);
            return value;
        }

        /// <summary>
        /// Ordered, so items keep their insertion order.
        /// </summary>
        OrderedDictionary<string, object> m_dictStateItems = new OrderedDictionary<string, object>();

        /// <summary>
        /// Gets or sets the <see cref="System.Object"/> with the specified STR key.
        /// </summary>
        /// <value></value>
        public object this[string strKey]
        {
            // A missing key reads as null.
            get
            {
                object oValue;
                if (m_dictStateItems.TryGetValue(strKey, out oValue))
                    return oValue;

                return null;
            }
            set
            {
                if (m_dictStateItems.ContainsKey(strKey))
                    m_dictStateItems[strKey] = value;
                else
                    m_dictStateItems.Add(strKey, value);
            }
        }

        public string GotoPageAppendix { get; set; }

        /// <summary>
        /// The record id precedes the state id; the appendix is added raw, so it must start with
        /// "&amp;". For example, PageURL "Users.aspx", id 5 and state "123" give
        /// "Users.aspx?id=5&amp;state=123".
        /// </summary>
        public string GotoPageURL
        {
            get
            {
                string strAppendix = "";
                if (GotoPageAppendix != null)
                    strAppendix = GotoPageAppendix;

                if (RecordID != null)
                    return string.Format("{0}?id={1}&{2}={3}{4}", PageURL, RecordID.Value, STATE, StateID, strAppendix);
                else
                    return string.Format("{0}?{1}={2}{3}", PageURL, STATE, StateID, strAppendix);
            }
        }

        /// <summary>
        /// Clears this state from the session.
        /// </summary>
        public void Clear()
        {
            // Removes only the session entry; this object stays usable.
            HttpContext.Current.Session[StateID] = null;
        }

        /// <summary>
        /// Gets the state ID.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="strID">The STR ID.</param>
        /// <returns></returns>
        public static string GetStateID(Uri uri, string strID)
        {
            return ParseStateID(uri, strID);
        }

        /// <summary>
        /// Gets the state ID.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns></returns>
        public static string GetStateID(Uri uri)
        {
            return ParseStateID(uri, null);
        }

        /// <summary>
        /// Parses the state ID.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="strID">The STR ID.</param>
        /// <returns></returns>
        private static string ParseStateID(Uri uri, string strID)
        {
            // The id is a hash of the path plus the query parameters, excluding reset, state and
            // referstate, so the same page with the same parameters gets the same id. Parameters
            // are appended in query order without separators, so different queries can collide.
            // string.GetHashCode is not stable between processes, so ids are only valid within the
            // running application.
            System.Text.StringBuilder strb = new System.Text.StringBuilder();

            // Local Path
            strb.Append(uri.AbsolutePath);

            // QueryString
            System.Collections.Specialized.NameValueCollection paramsCol = System.Web.HttpUtility.ParseQueryString(uri.Query);
            Dictionary<string, string> dictParams = new Dictionary<string, string>();
            foreach (string key in paramsCol.AllKeys)
            {
                if (!string.IsNullOrEmpty(key))
                    if (!key.Equals("reset", StringComparison.InvariantCultureIgnoreCase))
                        if (!key.Equals(STATE, StringComparison.InvariantCultureIgnoreCase))
                            if (!key.Equals(REFER_STATE, StringComparison.InvariantCultureIgnoreCase))
                                dictParams.Add(key, paramsCol[key]);
            }
            foreach (KeyValuePair<string, string> param in dictParams)
            {
                strb.Append(param.Key);
                strb.Append('=');
                strb.Append(param.Value);
            }

            if (!string.IsNullOrEmpty(strID))
                strb.Append(strID);

            {
                // Math.Abs(int.MinValue) throws OverflowException if the hash is exactly that
                // value.
                int nHashCode = Math.Abs(strb.ToString().GetHashCode());
                return nHashCode.ToString();
            }
        }

        /// <summary>
        /// Gets the referring page state.
        /// </summary>
        /// <returns></returns>
        public static PageState GetReferringPageState()
        {
            // Null outside a request or when no referstate parameter is present.
            if (HttpContext.Current == null || HttpContext.Current.Request == null)
                return null;

            string strPageStateId = HttpContext.Current.Request.QueryString[REFER_STATE];
            if (strPageStateId == null) return null;

            return HttpContext.Current.Session[strPageStateId] as PageState;
        }

        /// <summary>
        /// Gets the init page state.
        /// </summary>
        /// <returns></returns>
        public static PageState GetInitPageState()
        {
            // Only GET requests whose state parameter matches the hash of their own URL can
            // restore state. A tampered or stale id, or a POST, returns null.
            if (HttpContext.Current == null || HttpContext.Current.Request == null)
                return null;

            HttpRequest request = HttpContext.Current.Request;
            if (HttpContext.Current.Request.HttpMethod.IndexOf("GET", StringComparison.InvariantCultureIgnoreCase) == -1)
                return null;

            string strPageStateId = request.QueryString[STATE];
            if (strPageStateId == null) return null;

            if (GetStateID(request.Url) != strPageStateId)
                return null;

            return HttpContext.Current.Session[strPageStateId] as PageState;
        }

        /// <summary>
        /// Gets the current page state id.
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentPageStateId()
        {
            // Always computed from the current URL, never read from the state parameter.
            if (HttpContext.Current == null || HttpContext.Current.Request == null)
                return "";

            string strPageStateId = GetStateID(HttpContext.Current.Request.Url);

            if (strPageStateId == null) strPageStateId = "";
            return strPageStateId;
        }

        /// <summary>
        /// Gets the current page state.
        /// </summary>
        /// <returns></returns>
        public static PageState GetCurrentPageState()
        {
            return GetCurrentPageState<PageState>(true, false);
        }

        /// <summary>
        /// Gets the current page state.
        /// </summary>
        /// <param name="bReinitializeOnGET">if set to <c>true</c> [b reinitialize on GET].</param>
        /// <param name="bStateFromURLReferrer">if set to <c>true</c> [b state from URL referrer].</param>
        /// <returns></returns>
        public static T GetCurrentPageState<T>(bool bReinitializeOnGET, bool bStateFromURLReferrer)
            where T : PageState
        {
            // By default a GET starts from a fresh state and only postbacks read the session.
            // Reading from the referrer gives a fresh state if the request has no referrer. A session entry of
            // another PageState subtype comes back as null from the cast.
            if (HttpContext.Current == null || HttpContext.Current.Request == null)
                return default(T);

            HttpRequest request = HttpContext.Current.Request;
            if (bReinitializeOnGET && HttpContext.Current.Request.HttpMethod.IndexOf("GET", StringComparison.InvariantCultureIgnoreCase) != -1)
                return Activator.CreateInstance<T>();

            string strPageStateId;
            if (bStateFromURLReferrer)
            {
                if (request.UrlReferrer == null) return Activator.CreateInstance<T>();
                strPageStateId = GetStateID(request.UrlReferrer);
            }
            else
                strPageStateId = GetStateID(request.Url);

            PageState pageState = HttpContext.Current.Session[strPageStateId] as PageState;
            if (pageState == null) return Activator.CreateInstance<T>();

            return pageState as T;
        }

        /// <summary>
        /// Sets the page state.
        /// </summary>
        /// <param name="pageState">State of the page.</param>
        public static void SetPageState(PageState pageState)
        {
            // A state that already has an id keeps it; otherwise the id is derived from the
            // current URL. Storing under an existing id replaces the previous state.
            if (HttpContext.Current == null || HttpContext.Current.Session == null || HttpContext.Current.Request == null)
                return;

            if (pageState.StateID == null)
            {
                string strPageStateId = GetStateID(HttpContext.Current.Request.Url);
                pageState.StateID = strPageStateId;
            }
            HttpContext.Current.Session[pageState.StateID] = pageState;
        }

        /// <summary>
        /// Sets the page state.
        /// </summary>
        /// <param name="pageState">State of the page.</param>
        /// <param name="strPageID">The STR page ID.</param>
        public static void SetPageState(PageState pageState, string strPageID)
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null || HttpContext.Current.Request == null)
                return;

            if (pageState.StateID == null)
            {
                string strPageStateId = GetStateID(HttpContext.Current.Request.Url, strPageID);
                pageState.StateID = strPageStateId;
            }
            HttpContext.Current.Session[pageState.StateID] = pageState;
        }
    }
}
