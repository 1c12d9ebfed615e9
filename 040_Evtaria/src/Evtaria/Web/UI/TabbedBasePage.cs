/*
 * Base for multi-step tabbed edit pages. A subclass supplies the tab control and the header
 * placeholder. This class works out the tab position, picks the Save, Next, Finish and Cancel menu
 * entries depending on whether the page is adding a record, and validates the details tab before
 * switching tabs. It also runs page actions and turns their exceptions into header error messages.
 * NavigateTabs drives a tab change in order: pre-hook, validation, index change, header reload,
 * control rebuild, post-hook. The first-step flag is read and written through GetStateBool and
 * SetStateBool.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.TabControl;
using System.Data.Odbc;
using Evtaria.Web.Security;
using System.Web.UI;

namespace Evtaria.Web.UI
{
    public abstract class TabbedBasePage : BasePage2
    {
        /// <summary>
        /// A page action that gets its arguments from ExecuteStandardPageAction and reports success
        /// as its bool result.
        /// </summary>
        public delegate bool StandardActionDelegate(params object[] parameters);

        /// <summary>
        /// Read and written through the page-state helpers under the key "FirstStepPassed"; it is
        /// false until set. AddStandardMenuItems uses it to stop offering Cancel in add mode once
        /// the first step is done.
        /// </summary>
        protected bool FirstStepPassed
        {
            get
            {
                return GetStateBool("FirstStepPassed", false);
            }
            set
            {
                SetStateBool("FirstStepPassed", value);
            }
        }

        protected virtual bool CanSave
        {
            get { return true; }
        }

        /// <summary>
        /// Returns null unless overridden. SelectedTabIndex, TabCount, FirstTab, LastTab,
        /// NavigateTabs, DoCurrentTabValidation and GetSaveButton all dereference it, so they throw
        /// NullReferenceException on a page that doesn't override it.
        /// </summary>
        protected virtual ExtendedTabControl TabControl
        {
            get { return null; }
        }

        protected int SelectedTabIndex
        {
            get { return TabControl.SelectedTabIndex; }
        }

        protected int TabCount
        {
            get { return TabControl.Tabs.Count; }
        }

        protected bool FirstTab
        {
            get { return (SelectedTabIndex == 0); }
        }

        /// <summary>
        /// With 3 tabs, only index 2 counts as last. With 1 tab, index 0 is both first and last.
        /// </summary>
        protected bool LastTab
        {
            get { return (SelectedTabIndex == (TabCount - 1)); }
        }

        protected virtual Control PageHeaderContainer
        {
            get { return null; }
        }

        /// <summary>
        /// Looks at the direct children of the selected tab's view and takes the first HtmlTable it
        /// finds. In that table's first row and first cell it removes the first DDMenuControl, then
        /// adds the new menu, so calling this again keeps one menu rather than stacking them. If
        /// the view has no table, nothing changes. A table with no rows throws.
        /// </summary>
        protected void AddPageMenuToCurrentTab(ExtendedTabControl tabControl, DDMenuControl pageMenu)
        {
            View curTabView = tabControl.TabMultiView.Views[tabControl.SelectedTabIndex];
            HtmlTable tblMain = null;
            foreach (Control ctrl in curTabView.Controls)
                if (ctrl is HtmlTable)
                {
                    tblMain = ctrl as HtmlTable;
                    break;
                }
                
            if (tblMain != null)
            {
                HtmlTableCell tcHeader = tblMain.Rows[0].Cells[0];
                for (int i = 0; i < tcHeader.Controls.Count; i++)
                {
                    Control ctrl = tcHeader.Controls[i];
                    if (ctrl is DDMenuControl)
                    {
                        tcHeader.Controls.Remove(ctrl);
                        break;
                    }
                }
                tblMain.Rows[0].Cells[0].Controls.Add(pageMenu);
            }
        }

        protected override DDMenuItem GetSaveButton()
        {
            string strSaveText;
            string strSaveIcon;
            // In add mode, every tab but the last gets "save and next". Example with 3 tabs: tabs
            // 0 and 1 show save-and-next, tab 2 shows plain Save. Other modes always show plain
            // Save.
            if (CurrentAction == StandardPageActions.add & (SelectedTabIndex != (TabCount - 1)))
            {
                strSaveText = Resources.StringTable.ACTION_SAVE_AND_NEXT;
                strSaveIcon = "../images/menu/floppy_disk_16_next.png";
            }
            else
            {
                strSaveText = Resources.StringTable.PAGE_SAVE;
                strSaveIcon = "../images/floppy_disk.png";
            }
            return new DDMenuItem(strSaveText, strSaveIcon, ID_BUTTON_SAVE, true)
            {
                ID = ID_BUTTON_SAVE,
                IsPostbackButton = true,
                EnableStandardPostBehaviour = true
            };
        }

        /// <summary>
        /// Trims the text first, so " 7abc" is rejected. The check uses char.IsNumber, which also
        /// matches non-ASCII numeric characters such as superscript digits. Null or blank text
        /// passes. It only ever sets args.IsValid to false and never resets it to true.
        /// </summary>
        protected bool CheckIfNameStartsWithNumber(string strText, ServerValidateEventArgs args)
        {
            if (strText == null) return true;
            strText = strText.Trim();
            if (strText.Length > 0 && char.IsNumber(strText[0]))
            {
                args.IsValid = false;
                return false;
            }
            return true;
        }

        protected virtual void LoadDefaultTabHeaders()
        { 
        }

        protected bool NavigateTabs(int iTabIndex)
        {
            return NavigateTabs(iTabIndex, true);
        }

        protected bool NavigateTabs(int iTabIndex, bool bValidation)
        {
            // The pre-hook runs before validation, so it fires even when the tab change is then
            // refused.
            OnNavigateTabs(iTabIndex, bValidation);
            // Validates the tab being left, not the target tab. A failure returns false and leaves
            // SelectedTabIndex unchanged.
            if (bValidation && (DoCurrentTabValidation() == false))
            {
                return false;
            }
            
            int iOldTabIndex = TabControl.SelectedTabIndex;
            TabControl.SelectedTabIndex = iTabIndex;
            LoadDefaultTabHeaders();
            // Child controls that were already built are rebuilt so the newly selected tab's view
            // is created. Then DoEnsureChildControls makes sure they exist either way.
            if (TabControl.ChildControlsCreated) TabControl.RecreateChildControls();
            TabControl.DoEnsureChildControls();
       
            // Gets both the new and the old index, so an override can tell which tab was left.
            AfterNavigateTabs(iTabIndex, iOldTabIndex, bValidation);

            return true;
        }

        /// <summary>
        /// Navigates the tabs.
        /// </summary>
        /// <param name="iTabIndex">Index of the tab.</param>
        protected virtual void OnNavigateTabs(int iTabIndex, bool bValidation)
        {
        }

        /// <summary>
        /// Afters the navigate tabs.
        /// </summary>
        /// <param name="iTabIndex">Index of the tab.</param>
        /// <param name="iOldTabIndex">Index of the old tab.</param>
        /// <param name="bValidation">if set to <c>true</c> [b validation].</param>
        protected virtual void AfterNavigateTabs(int iTabIndex, int iOldTabIndex, bool bValidation)
        {
        }

        /// <summary>
        /// Handles the TabClicked event of the m_TabControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="eventArgs">The <see cref="ExtendedTabControl.TabClickedEventArgs"/> instance containing the event data.</param>
        protected void m_TabControl_TabClicked(object sender, ExtendedTabControl.TabClickedEventArgs eventArgs)
        {
            // The bool result is discarded. A failed validation just leaves the user on the
            // current tab, with the error shown in the header.
            NavigateTabs(eventArgs.TabIndex);
        }

        protected virtual bool DoCurrentTabValidation()
        {
            // Only tab 0 is validated, against the "ValidateDetails" group. Any other selected tab
            // passes at once without calling Page.Validate.
            if (TabControl.SelectedTabIndex == 0) Page.Validate("ValidateDetails");
            else return true;

            if (Page.IsValid == false)
            {
                string strErrorMessage = BuildValidationErrorMessageString();
                // Collects the page's validation messages into one header error. The cast gives
                // null if the container isn't a PlaceHolder.
                SetSiteHeader(PageHeaderContainer as PlaceHolder, strErrorMessage, PageHeaderInfoType.Error, Resources.StringTable.ERROR_VALIDATION_HEADER_TITLE);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the delegate and maps failures. A null delegate counts as success. A security error
        /// reloads the page and returns false. A thread abort from a redirect returns false. ODBC
        /// and other errors are wrapped in WebUIException. Any WebUIException returns false and is
        /// shown in the header when a header container exists.
        /// </summary>
        protected bool ExecuteStandardPageAction(TabbedBasePage.StandardActionDelegate standardActionDelegate, params object[] parameters)
        {
            try
            {
                try
                {
                    if (standardActionDelegate != null)
                        return standardActionDelegate(parameters);
                    else
                        return true;
                }
                catch (SecurityException)
                {
                    // just reload the page
                    OnActionPageLoad(this, new EventArgs());
                    // The page is reloaded through OnActionPageLoad instead of showing an error.
                    return false;
                }
                catch (WebUIException e)
                {
                    // Rethrown so the outer catch shows it, rather than being wrapped again by the
                    // general Exception catch below.
                    throw e;
                }
                catch (OdbcException e)
                {
                    WebUIException.MMErrors eError;
                    if (CurrentID == -1) eError = WebUIException.MMErrors.InvalidRequest;
                    else eError = WebUIException.MMErrors.InvalidRequest;

                    // A database error is wrapped with InvalidRequest, whatever CurrentID is.
                    throw new WebUIException(eError, e);
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // Do nothing it just redirect 
                    return false;
                }
                catch (Exception e)
                {
                    throw new WebUIException(WebUIException.MMErrors.InvalidRequest, e);
                }
            }
            catch (WebUIException eWebUi)
            {
                // Without a header container the message is not shown anywhere, and control falls
                // through to return false below.
                if (PageHeaderContainer != null)
                {
                    SetSiteHeader(PageHeaderContainer as PlaceHolder, eWebUi.Message, PageHeaderInfoType.Error);
                    return false;
                }
            }
            return false;
        }

        protected virtual void AddStandardMenuItems(DDMenuControl pageMenu)
        {
            // Cancel appears only in add mode, before the first step has passed.
            if (CurrentAction == StandardPageActions.add & !FirstStepPassed)
            {
                pageMenu.MenuItems.Add(GetCancelButton());
            }
            // Tab 0 always gets Save. On later tabs, only add mode gets a button: Next before the
            // last tab, Finish on it. Example: adding, 3 tabs, on tab 2 gives Finish, plus Cancel
            // if FirstStepPassed is still false. Editing on tab 1 gives no button from this
            // method.
            if (SelectedTabIndex == 0)
            {
                pageMenu.MenuItems.Add(GetSaveButton());
            }
            else if (!LastTab & CurrentAction == StandardPageActions.add)
            {
                pageMenu.MenuItems.Add(GetNextButton());
            }
            else if (LastTab & CurrentAction == StandardPageActions.add)
            {
                pageMenu.MenuItems.Add(GetFinishButton());
            }
        }

        /// <summary>
        /// A missing entry returns the default. Any other stored value is parsed from its ToString
        /// form, so both 5 and "5" give 5.
        /// </summary>
        protected int GetViewStateInt(string strKey, int iDefaultValue)
        {
            try
            {
                object valObj = ViewState[strKey];
                if (valObj == null) return iDefaultValue;
                int result;
                int.TryParse(valObj.ToString(), out result);
                return result;
            }
            catch
            {
                return iDefaultValue;
            }
        }
    }
}
