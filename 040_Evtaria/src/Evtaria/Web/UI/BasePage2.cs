using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Evtaria.Common.Definitions;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Configuration;
using Evtaria.Models;
using Resources;
using Evtaria.Web.UI.Controls;

namespace Evtaria.Web.UI
{
    public class BasePage2 : BasePage
    {
        #region constants

        protected const string QUERY_PARAM_ID = "id";
        protected const string QUERY_PARAM_SELECTED_TAB = "selectedtab";
        #endregion

        /// <summary>
        /// Use RoleManager instead
        /// </summary>
        [Obsolete("Use RoleManager instead")]
        private SecurityPermission m_securityPermission;

        //-----------------------------------------------------------

        /// <summary>
        /// Use RoleManager methods instead...
        /// </summary>
        [Obsolete("Use RoleManager methods instead...", true)]
        protected static int? CurrentSecurityProfileID
        {
            get
            {
                return MMIdentity.Current.ID;
            }
        }

        /// <summary>
        /// Use RoleManager methods instead...
        /// </summary>
        [Obsolete("Use RoleManager methods instead...", true)]
        protected static int? CurrentManagerID
        {
            get
            {
                var objMMIdentity = MMIdentity.Current;
                if (objMMIdentity == null)
                {
                    // The identity is restored from the session once; if it is still missing, an
                    // exception is thrown rather than returning null.
                    MMIdentity.RestoreUserContextFromSession(true);
                    objMMIdentity = MMIdentity.Current;
                }
                if (objMMIdentity == null)
                {
                    throw new Exception("MMIdentity.Current is null.");
                }
                return objMMIdentity.ID;
            }
        }

        /// <summary>
        /// Use RoleManager instead
        /// </summary>
        [Obsolete("Use RoleManager instead")]
        protected SecurityPermission PagePermission
        {
            get
            {
                // Always grants all four permissions, whatever the current user is.
                return new SecurityPermission(Permissions.Read | Permissions.Edit | Permissions.Add | Permissions.Delete);
            }
        }

        //-----------------------------------------------------------
        protected PageState PresetPageState { get; set; }
        protected PageState CurrentPageState { get; set; }
        protected PageState ReferringPageState { get; set; }



        public BasePage2()
            : base()
        {

        }
        public override void Dispose()
        {
            base.Dispose();
        }

        #region EventHandling
        /// <summary>
        /// loads the initial, referring and current page states
        /// </summary>
        protected override void Page_Init(object sender, EventArgs e)
        {
            // Preset and referring states are read only on the first request, so on a postback
            // they keep their default value of null here; the current state is reloaded on every
            // request.
            if (!IsPostBack)
            {
                PresetPageState = PageState.GetInitPageState();
                ReferringPageState = PageState.GetReferringPageState();                
            }
            CurrentPageState = PageState.GetCurrentPageState();
        }

        /// <summary>
        /// forwards the page load event handling to the base page
        /// </summary>
        protected override void Page_Load(object sender, EventArgs e)
        {
            base.Page_Load(sender, e);
        }

        protected override void Page_PreRender(object sender, EventArgs e)
        {
            // Current state is written back on every request just before rendering; nothing is
            // saved when it was never loaded.
            if (CurrentPageState != null)
            {
                // Only the path is stored, without the query string, so the saved state does not
                // record the id or referstate it was opened with.
                CurrentPageState.PageURL = Request.Url.AbsolutePath.ToString();
                PageState.SetPageState(CurrentPageState);
            }
            base.Page_PreRender(sender, e);            
        }
        #endregion

        /// <summary>
        /// Sets the validation error in the header control if any of the validator controls in the page
        /// has a validation errror
        /// </summary>
        /// <param name="header"></param>
        protected void SetValidationErrorIfInvalid(HeaderControl header)
        {

            // Page.IsValid throws when validation has not yet run, so call this only after
            // validation, e.g. in a postback event handler.
            if (!this.Page.IsValid)
            {
                string msg = BuildValidationErrorMessageString();

                header.SetHeader(msg, HeaderTypes.Error, StringTable.ERROR_VALIDATION_HEADER_TITLE);
            }
        }

        /// <summary>
        /// Eventhandler for enter-button. Forbids the enter button from
        /// issueing a postback.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void m_btEnterPost_OnClick(object sender, EventArgs e)
        {
            //don't do anything...just prevent a postback
        }

        /// <summary>
        /// returns the integer value with the specified key from the querystring
        /// </summary>
        /// <param name="strKey"></param>
        /// <returns></returns>
        protected int? GetQueryStringInt(string strKey)
        {
            int iValue;

            // A missing key, a non-numeric value or a number outside the int range all give null
            // rather than an exception.
            if (int.TryParse(Page.Request.QueryString[strKey], out iValue))
            {
                return iValue;
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Returns the base url with the specified id and the referring state as querystring parameters
        /// </summary>
        /// <param name="strBaseURL">the base url to send the user to</param>
        /// <param name="iItemID">the item selected for requesting an edit form</param>
        protected string GetEditURL(string strBaseURL, int iItemID)
        {
            return GetEditURL(strBaseURL, iItemID, null);
        }

        /// <summary>
        /// Returns the base url with the specified id, the referring state and the optional tab as querystring parameters
        /// </summary>
        /// <param name="strBaseURL">the base url to send the user to</param>
        /// <param name="iItemID">the item selected for requesting an edit form</param>
        protected string GetEditURL(string strBaseURL, int iItemID, int? iTab)
        {
            // The state id of this page goes into the link so the target page can lead back here.
            string srefstate = PageState.GetStateID(Request.Url);
            string redirectURL = null;

            if (!iTab.HasValue)
            {
                // The base URL must not already carry a query string, because "?" is always added.
                // Example: "Edit.aspx" with item 5 gives "Edit.aspx?id=5&referstate=" followed by
                // the state id.
                redirectURL = string.Format("{0}?{1}={2}&{3}={4}", strBaseURL, QUERY_PARAM_ID, iItemID, "referstate", srefstate);
            }
            else
            {
                // The tab parameter is added only when a tab is given, after the id and
                // referstate.
                redirectURL = string.Format("{0}?{1}={2}&{3}={4}&{5}={6}", strBaseURL, QUERY_PARAM_ID, iItemID, "referstate", srefstate, QUERY_PARAM_SELECTED_TAB, iTab.Value);
            }

            return redirectURL;
        }

        /// <summary>
        /// Returns the base url with the referring state and without an item id
        /// to indicate item creation
        /// </summary>
        /// <param name="strBaseURL"></param>
        protected string GetAddURL(string strBaseURL)
        {
            string srefstate = PageState.GetStateID(Request.Url);

          // Leaving out the id parameter is what marks the target page as creating a new item.
          return string.Format("{0}?{1}={2}", strBaseURL, "referstate", srefstate);

        }
    }
}
