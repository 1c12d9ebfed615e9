using System;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Defines an action to be performed when AjaxResult is rendered about an action to be performed on client side (after postback).
    /// </summary>
    [Serializable]
    public class AjaxResultAction
    {
        /// <summary>
        /// Gets or sets the URL where the client is to be redirected.
        /// </summary>
        /// <value>Target URL of the redirect.</value>
        public string Url { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the redirect is to be opened in new window.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is new window; otherwise, <c>false</c>.
        /// </value>
        public bool NewWindow { get; set; }

        /// <summary>
        /// Gets or sets an action target type of the action.
        /// </summary>
        /// <value >Action target type of the action.</value>
        public AjaxResultActionTypes Type { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AjaxResultAction"/> class.
        /// </summary>
        /// <param name="type">Target action type.</param>
        /// <param name="strUrl">Target URL.</param>
        public AjaxResultAction(AjaxResultActionTypes type, string strUrl)
            : this(type, strUrl, false)
        {        
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AjaxResultAction"/> class.
        /// </summary>
        /// <param name="type">Target action type.</param>
        /// <param name="strUrl">Target URL.</param>
        /// <param name="bNewWindow">A: True - opens target window in new window, False - opens in current window.</param>
        public AjaxResultAction(AjaxResultActionTypes type, string strUrl, bool bNewWindow)
        {
            // NewWindow defaults to false via the shorter constructor.
            Type = type;
            Url = strUrl;
            NewWindow = bNewWindow;
        }
    }
}
