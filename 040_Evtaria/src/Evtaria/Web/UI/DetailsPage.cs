namespace Evtaria.Web.UI {
    using System;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Evtaria.Models;
    using Evtaria.Net;
    using Evtaria.Web.UI;

    /// <summary>
    /// The base class for all detail pages
    /// </summary>
    public abstract class DetailsPage : BasePage2 {
        /// <summary>
        /// invalid name chars
        /// </summary>
        private System.Char[] m_arrayInvalidNameChars = { ';' };
        /// <summary>
        /// The current id
        /// </summary>
        private System.Nullable<int> m_iCurrentID;
        /// <summary>
        /// the details page state (add, edit, ...)
        /// </summary>
        private System.Nullable<DetailsPageStates> m_detailsPageState;
        /// <summary>
        /// the tab index, which is preset from another page
        /// </summary>
        private System.Nullable<int> m_iPresetTabIndex;

        #region Abstract Props
        /// <summary>
        /// Currents the item.
        /// </summary>
        /// <value>The current item.</value>
        protected abstract System.Object CurrentItem { get; }
        /// <summary>
        /// Gets the header.
        /// </summary>
        /// <value>The header.</value>
        protected abstract HeaderControl Header { get; }
        /// <summary>
        /// Gets the tab header control.
        /// </summary>
        /// <value>The tab header control.</value>
        protected abstract TabHeader TabHeaderControl { get; }
        #endregion

        #region Props
        /// <summary>
        /// Gets the invalid name chars.
        /// </summary>
        /// <value>The invalid name chars.</value>
        protected virtual System.Char[] InvalidNameChars {
            get {
                return m_arrayInvalidNameChars;
            }
        }

        /// <summary>
        /// Gets or sets the currently displayed object.
        /// </summary>
        /// <value>The current id.</value>
        protected override int CurrentID {
            get {
                // The ID is resolved once per request and cached; the stored page state wins over
                // the query string.
                if (!m_iCurrentID.HasValue) {
                    // first, try to load from old state
                    if (CurrentPageState != null) {
                        if (CurrentPageState.RecordID.HasValue) {
                            // An ID from the page state is returned at once without falling back
                            // to the query string.
                            m_iCurrentID = CurrentPageState.RecordID;
                            return m_iCurrentID.Value;
                        }
                    }
                    // now try to get from query string
                    m_iCurrentID = GetQueryStringInt(QUERY_PARAM_ID);
                    // A missing or unparsable query ID becomes -1, which DetailsPageState treats
                    // as add mode.
                    if (!m_iCurrentID.HasValue)
                        m_iCurrentID = -1;
                }
                return m_iCurrentID.Value;
            }
            set {
                // The setter writes through to the page state so the ID survives later requests,
                // but only when a page state exists.
                if (CurrentPageState != null)
                    CurrentPageState.RecordID = value;
                m_iCurrentID = value;
            }
        }
        /// <summary>
        /// Gets or sets the state of the details page.
        /// </summary>
        /// <value>The state of the details page.</value>
        protected DetailsPageStates DetailsPageState {
            get {
                if (!m_detailsPageState.HasValue) {
                    // check, if this value has already been set in the page state
                    if (CurrentPageState["DetailsPageState"] != null) {
                        m_detailsPageState = (DetailsPageStates)CurrentPageState["DetailsPageState"];
                    }
                    else {
                        // the initial mode should be ADD, unless an item ID has been passed in the query string
                        if (CurrentID <= 0) {
                            m_detailsPageState = DetailsPageStates.Add;
                        }
                        else if (CurrentID > 0) {
                            // Evaluating CurrentItem here can load the record, so derived pages
                            // must make CurrentItem work as soon as CurrentID is known.
                            if (CurrentItem == null) {
                                m_detailsPageState = DetailsPageStates.EditRecordNotFound;
                            }
                            else {
                                m_detailsPageState = DetailsPageStates.Edit;
                            }
                        }
                        // The computed mode is stored so postbacks keep the same mode.
                        CurrentPageState["DetailsPageState"] = m_detailsPageState;
                    }
                }
                return m_detailsPageState.Value;
            }
            set {
                m_detailsPageState = value;
                CurrentPageState["DetailsPageState"] = value;
            }
        }
        /// <summary>
        /// Gets the preset index of the tab.
        /// </summary>
        /// <value>The index of the preset tab.</value>
        protected System.Nullable<int> PresetTabIndex {
            get {
                if (!m_iPresetTabIndex.HasValue) {
                    // A preset tab is only taken on the first load of an existing record;
                    // postbacks and add mode return null unless a value was already cached.
                    if (!IsPostBack && DetailsPageState == DetailsPageStates.Edit) {
                        string strTabIndex = Request.QueryString[QUERY_PARAM_SELECTED_TAB];
                        // A tab index in the query string takes precedence over the preset page
                        // state; an unparsable value yields null without consulting the page
                        // state.
                        if (strTabIndex != null) {
                            int iTabIndex;
                            if (int.TryParse(strTabIndex, out iTabIndex)) {
                                m_iPresetTabIndex = iTabIndex;
                            }
                        }
                        else if (PresetPageState != null) {
                            m_iPresetTabIndex = PresetPageState.TabIndex;
                        }
                    }
                }
                return m_iPresetTabIndex;
            }
        }
        #endregion

        #region Enums
        /// <summary>
        /// Possible admin activities
        /// </summary>
        public enum DetailsPageStates {
            /// <summary>
            /// We are entering a new object
            /// </summary>
            Add,
            /// <summary>
            /// We are editing an old object
            /// </summary>
            Edit,
            /// <summary>
            /// We are editing an old object, but it could not be found in the database
            /// </summary>
            EditRecordNotFound
        }
        #endregion

        #region Events
        /// <summary>
        /// Handles the PreRender event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void Page_PreRender(object sender, EventArgs e) {
            if (TabHeaderControl != null) {
                // The selected tab is saved before base prerender so the page state holds the tab
                // shown in this response.
                CurrentPageState.TabIndex = TabHeaderControl.SelectedIndex;
            }
            base.Page_PreRender(sender, e);
        }
        #endregion

        #region Events
        /// <summary>
        /// Called when ValidateNameChars validator validates.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="args">The <see cref="System.Web.UI.WebControls.ServerValidateEventArgs"/> instance containing the event data.</param>
        protected void m_validateNameChars_ServerValidate(object source, ServerValidateEventArgs args) {
            // The validator's error message is expected to contain a format placeholder that
            // receives the list of invalid characters, for example "; " only, or "a, b" for two.
            if (args.Value.IndexOfAny(this.InvalidNameChars) != -1) {
                CustomValidator validator = source as CustomValidator;
                string strInvalidChars = "";
                for (int i = 0; i < InvalidNameChars.Length; i++) {
                    if (i > 0)
                        strInvalidChars += ", ";
                    strInvalidChars += InvalidNameChars[i].ToString();
                }
                // ErrorMessage is overwritten with the formatted text, so a second failure in the
                // same request formats the already-formatted message.
                validator.ErrorMessage = String.Format(validator.ErrorMessage, strInvalidChars);
                validator.ToolTip = validator.ErrorMessage;
                args.IsValid = false;
            }
        }
        /// <summary>
        /// Checks if name starts with number.
        /// </summary>
        /// <param name="strText">The STR text.</param>
        /// <param name="args">The args.</param>
        /// <returns>true if the server validation is successful.</returns>
        protected bool CheckIfNameStartsWithNumber(string strText, ServerValidateEventArgs args) {
            // A null name passes this check; empty or blank names also pass because only a leading
            // digit after trimming fails.
            if (strText == null)
                return true;
            strText = strText.Trim();
            // Char.IsNumber also accepts non ASCII numeric characters, not just 0 to 9.
            if (strText.Length > 0 && Char.IsNumber(strText[0])) {
                args.IsValid = false;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sets the page state to ItemNotFound and redirects to the given URL.
        /// </summary>
        /// <param name="strAbsoluteURL">absolute URL only.</param>
        protected void RedirectForItemNotFound(string strAbsoluteURL) {
            // first, writing the current request url to the page state...
            PageState.SetPageState(new PageState { StateType = PageStateTypes.ItemNoFound, PageURL = Request.Url.AbsolutePath.ToString() });
            // then redirect...
            UrlManager.Redirect(string.Format("{0}?{1}={2}", strAbsoluteURL, "referstate", PageState.GetStateID(Request.Url)), true);
        }

        /// <summary>
        /// redirects for to the last state if exists, otherwise to the given overview page
        /// </summary>
        /// <param name="strOverviewURL">the overview URL</param>
        protected void RedirectToOverviewOrReferrer(string strOverviewURL) {
            PageState ps = PageState.GetReferringPageState();
            if (ps != null) {
                UrlManager.Redirect(ps.GotoPageURL, true);
            }
            else {
                UrlManager.Redirect(strOverviewURL, true);
            }
        }

        /// <summary>
        /// returns the last url, wich was visited on this request, otherwise the nominal overview url
        /// </summary>
        /// <param name="strOverviewUrl">the overview url</param>
        /// <returns>the absolute url without host information</returns>
        protected string GetBackToOverviewURL(string strOverviewUrl) {
            PageState ps = PageState.GetReferringPageState();
            if (ps != null) {
                return ps.GotoPageURL;
            }
            else {
                return strOverviewUrl;
            }
        }

        /// <summary>
        /// Determines the text of the back button and the target URL
        /// depending on the state of the page state and the fact, if
        /// the originating page was an overview page.
        /// </summary>
        /// <param name="strBackText">Text if there is a referring page state, which doesn't point to an overview page.</param>
        /// <param name="strAllText">Text if there is a referring page state, which points to an overview page.</param>
        /// <param name="strOverviewUrl">the URL to an overview-page.</param>
        protected void SetBackButton(ActionControl btBack, string strBackText, string strAllText, string strOverviewUrl) {
            PageState ps = PageState.GetReferringPageState();
            if (ps != null) {
                bool bIsOverview = false;
                // A referrer counts as the overview when its URL contains the overview URL
                // anywhere, ignoring case.
                if (ps.GotoPageURL.IndexOf(strOverviewUrl, StringComparison.InvariantCultureIgnoreCase) != -1) {
                    bIsOverview = true;
                }
                if (!bIsOverview) {
                    btBack.Text = strBackText;
                }
                else {
                    btBack.Text = strAllText;
                }
                btBack.NavigationUrl = ps.GotoPageURL;
            }
            else {
                // Without a referring page state the back button always goes to the overview with
                // the overview text.
                btBack.Text = strAllText;
                btBack.NavigationUrl = strOverviewUrl;
            }
        }                
        /// <summary>
        /// Called when next button is clicked. displays the next view.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void m_btNext_OnClick(object sender, EventArgs e) {
            // Tab navigation is blocked while validators fail, and the header shows the validation
            // error instead.
            if (!Page.IsValid) {
                SetValidationErrorIfInvalid(Header);
                return;
            }
            TabHeaderControl.NavigateNext();
        }
        /// <summary>
        /// Called when previous button is clicked. displays the previous view.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void m_btPrevious_OnClick(object sender, EventArgs e) {
            if (!Page.IsValid) {
                SetValidationErrorIfInvalid(Header);
                return;
            }
            TabHeaderControl.NavigatePrevious();
        }
        /// <summary>
        /// Called when save and finish button is clicked. saves the data and displays the next view.
        /// </summary>
        /// <param name="sender">source of event.</param>
        /// <param name="e">args of event.</param>
        protected virtual void m_btSaveFinish_OnClick(object sender, EventArgs e) {
        }
        /// <summary>
        /// Called when save button is clicked. saves the data of the current view.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void m_btSave_OnClick(object sender, EventArgs e) {
        }
        /// <summary>
        /// Called when cancel button is clicked. doesn't save, just navigates the the detailsview.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void m_btCancel_OnClick(object sender, EventArgs e) {
        }
        /// <summary>
        /// Called when back button is clicked. navigates to referring page..
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void m_btBack_OnClick(object sender, EventArgs e) {
        }
        /// <summary>
        /// Called when save and next button is clicked. saves the data and displays the next view.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void m_btSaveNext_OnClick(object sender, EventArgs e) {
        }
        /// <summary>
        /// Called when delete button is clicked. deletes the current object.
        /// </summary>
        /// <param name="sender">source of event.</param>
        /// <param name="e">args of event.</param>
        protected virtual void m_btDeleteThis_OnClick(object sender, EventArgs e) {
        }
        /// <summary>
        /// Called when copy button is clicked. copies the data and displays in copy mode.
        /// </summary>
        /// <param name="sender">source of event.</param>
        /// <param name="e">args of event.</param>
        protected virtual void m_btCopyThis_OnClick(object sender, EventArgs e) {
        }
        /// <summary>
        /// Called when finish button is clicked. saves the data and redirects to given URL.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void m_btFinish_OnClick(object sender, EventArgs e) {
        }
        #endregion
    }
}
