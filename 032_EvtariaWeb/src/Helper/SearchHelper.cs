using System.Collections.Generic;
using System.Web;
using System;
using Evtaria.Web.Http;

namespace Evtaria.Web.Helper
{
    /// <summary>
    /// Per-request state for highlighting search hits in data-bound listings.
    /// </summary>
    public class SearchHelper
    {
        private static string SEARCH_HELPER = "SEARCH_HELPER";
        private static object m_instanceLock = new object();

        private List<string> m_listSearchTextToChange = new List<string>();

        public string LastSearchString { get { return m_strLastSearchString; } }
        public List<string> ListSearchTextToChange { get { return m_listSearchTextToChange; } }
        private string m_strLastSearchString;

        public bool StoreSearchTextInList { get; set; }

        /// <summary>
        /// The singleton wrapper around the actual instance
        /// </summary>
        public static SearchHelper Current
        {
            get
            {
                // One instance is stored per request in HttpContext.Items. Without a request
                // context, every call returns a fresh instance, so no state persists between
                // calls.
                lock (m_instanceLock)
                {
                    SearchHelper webConfigHelper = null;
                    // Check for and return the context saved helper
                    if (HttpContext.Current != null)
                    {
                        // create or retrieve instance from http context
                        if (HttpContext.Current.Items.Contains(SEARCH_HELPER))
                        {
                            webConfigHelper = HttpContext.Current.Items[SEARCH_HELPER] as SearchHelper;
                        }
                        else
                        {
                            webConfigHelper = new SearchHelper();
                            HttpContext.Current.Items.Add(SEARCH_HELPER, webConfigHelper);
                        }
                    }
                    if (webConfigHelper == null)
                    {
                        webConfigHelper = new SearchHelper();
                    }

                    return webConfigHelper;
                }
            }
        }

        /// <summary>
        /// Formats the text to already include the searchtext marked up with bold html tags.
        /// <example>
        /// <code>
        ///       <asp:TextBox ID="txtSearch" CssClass="searchbox" Width="150px" runat="server" Text='<%# SearchHelper.Current.GetSearchText(Eval("fullname"), LastSearchString) %>' />
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="objContainer">current control the method was called from, used to find the grid</param>
        /// <param name="objText">the actual data bound text. if no text is found <see cref="String.Empty"/> will be returned.</param>
        /// <param name="strSearchText">text you want to search for</param>
        /// <returns>if no searchtext is given or the text does not contain the searchtext <paramref name="objText"/> will be returned unchanged,
        /// otherwise the given searchtext within <paramref name="objText"/> will be surrounded with &lt;b&gt;&lt;/b&gt; markup</returns>
        public string GetSearchText(object objContainer, object objText, string strSearchText)
        {
            return GetSearchText(objContainer, objText, strSearchText, true);
        }

        /// <summary>
        /// Formats the text to already include the searchtext marked up with bold html tags.
        /// <example>
        /// <code>
        ///       <asp:TextBox ID="txtSearch" CssClass="searchbox" Width="150px" runat="server" Text='<%# SearchHelper.Current.GetSearchText(Eval("fullname"), LastSearchString) %>' />
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="objContainer">current control the method was called from, used to find the grid</param>
        /// <param name="objText">the actual data bound text. if no text is found <see cref="String.Empty"/> will be returned.</param>
        /// <param name="strSearchText">text you want to search for</param>
        /// <param name="bSearchPanelVisible">Specify whether the searchpanel is visible or hidden</param>
        /// <returns>if no searchtext is given or the text does not contain the searchtext <paramref name="objText"/> will be returned unchanged,
        /// otherwise the given searchtext within <paramref name="objText"/> will be surrounded with &lt;b&gt;&lt;/b&gt; markup</returns>
        public string GetSearchText(object objContainer, object objText, string strSearchText, bool bSearchPanelVisible)
        {
            // The search string is recorded even when the call returns early.
            m_strLastSearchString = strSearchText;

            // A database null becomes an empty string. A non-string value is read as its text.
            if (Convert.IsDBNull(objText))
            {
                return string.Empty;
            }
            string strText = Convert.ToString(objText);

            if (!bSearchPanelVisible)
            {
                return HttpFormHelper.GetDisplayValue(strText);
            }
            if (!string.IsNullOrEmpty(strSearchText))
            {
                // In list mode, matching texts are collected for later processing and are returned
                // encoded but not highlighted. Each distinct text is stored only once.
                if (StoreSearchTextInList)
                {
                    if (strText.IndexOf(strSearchText, StringComparison.InvariantCultureIgnoreCase) != -1)
                    {
                        if (!m_listSearchTextToChange.Contains(strText))
                        {
                            m_listSearchTextToChange.Add(strText);
                        }
                        return HttpFormHelper.GetDisplayValue(strText);
                    }
                    else
                    {
                        return HttpFormHelper.GetDisplayValue(strText);
                    }
                }
                else
                {
                    return GetSearchText(objText.ToString(), strSearchText);
                }
            }
            return HttpFormHelper.GetDisplayValue(strText);
        }

        /// <summary>
        /// Formats the text to already include the searchtext marked up with bold html tags.
        /// <example>
        /// <code>
        ///       <asp:TextBox ID="txtSearch" CssClass="searchbox" Width="150px" runat="server" Text='<%# SearchHelper.Current.GetSearchText(Eval("fullname"), LastSearchString) %>' />
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="objText">the actual data bound text</param>
        /// <param name="strSearchText">text you want to search for</param>
        /// <returns>if no searchtext is given or the text does not contain the searchtext <paramref name="objText"/> will be returned unchanged,
        /// otherwise the given searchtext within <paramref name="objText"/> will be surrounded with &lt;b&gt;&lt;/b&gt; markup</returns>
        public string GetSearchText(object objText, string strSearchText)
        {
            return GetSearchText(null, objText, strSearchText, true);
        }

        /// <summary>
        /// Formats the text to already include the searchtext marked up with bold html tags.
        /// <example>
        /// <code>
        ///       <asp:TextBox ID="txtSearch" CssClass="searchbox" Width="150px" runat="server" Text='<%# SearchHelper.Current.GetSearchText(Eval("fullname"), LastSearchString) %>' />
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="objText">the actual data bound text</param>
        /// <param name="strSearchText">text you want to search for</param>
        /// <param name="bSearchPanelVisible">Specify whether the searchpanel is visible or hidden</param>
        /// <returns>if no searchtext is given or the text does not contain the searchtext <paramref name="objText"/> will be returned unchanged,
        /// otherwise the given searchtext within <paramref name="objText"/> will be surrounded with &lt;b&gt;&lt;/b&gt; markup</returns>
        public string GetSearchText(object objText, string strSearchText, bool bSearchPanelVisible)
        {
            return GetSearchText(null, objText, strSearchText, bSearchPanelVisible);
        }

        /// <summary>
        /// Formats the text to already include the searchtext <paramref name="strSearchText"/> marked up with bold html tags.
        /// <example>
        /// <code>
        ///       <asp:TextBox ID="txtSearch" CssClass="searchbox" Width="150px" runat="server" Text='<%# SearchHelper.Current.GetSearchText(Eval("fullname"), LastSearchString) %>' />
        /// </code>
        /// </example>
        /// </summary>
        /// <param name="strText">the actual text</param>
        /// <param name="strSearchText">text you want to highlight in <paramref name="strText"/></param>
        /// <returns>if no searchtext is given or the text does not contain the searchtext <paramref name="strText"/> will be returned unchanged,
        /// otherwise the given searchtext within <paramref name="strText"/> will be surrounded with &lt;b&gt;&lt;/b&gt; markup</returns>
        public string GetSearchText(string strText, string strSearchText)
        {
            // Highlights only the first case-insensitive match and keeps the original casing. For
            // example, "Alpha beta" with the search "BETA" gives "Alpha <b>beta</b>". Each part is
            // encoded separately, so the inserted tags stay unencoded.
            int search_position = strText.IndexOf(strSearchText, StringComparison.InvariantCultureIgnoreCase);
            if (search_position != -1)
            {
                string strFirstHalf = strText.Substring(0, search_position);
                string strSearchTextFound = strText.Substring(search_position, strSearchText.Length);
                string strLastHalf;
                // When the match ends exactly at the end of the text, the tail is empty.
                if (search_position + strSearchText.Length >= strText.Length)
                {
                    strLastHalf = string.Empty;
                }
                else
                {
                    strLastHalf = strText.Substring(search_position + strSearchText.Length);
                }
                return string.Format("{0}<b>{1}</b>{2}", HttpFormHelper.GetDisplayValue(strFirstHalf), HttpFormHelper.GetDisplayValue(strSearchTextFound), HttpFormHelper.GetDisplayValue(strLastHalf));
            }
            else
            {
                return HttpFormHelper.GetDisplayValue(strText);
            }
        }

        /// <summary>
        /// Clears both the collected texts and the last search string for reuse within the same
        /// request.
        /// </summary>
        public void ResetSearchText()
        {
            m_listSearchTextToChange = new List<string>();
            m_strLastSearchString = string.Empty;
        }
    }
}
