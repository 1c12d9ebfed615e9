/*
 * Abstract base for user-management pages, built on the tabbed page. It resolves the edited
 * record's ID from the request, checks media-chain address entries, and keeps a password typed on
 * the details tab in ViewState. GetPassword and SaveEnteredPassword let the other tabs reuse that
 * password after the user moves on.
 */
using System;
using Evtaria.Database;
using System.Web.UI.WebControls;
using Evtaria.Web.Helper;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// All users management pages inherit directly or indirectly from this page
    /// </summary>
    public abstract class UsersPage : TabbedBasePage
    {
        #region << CONSTANTS >>
        //Description: Tabs of the user management page
        public enum Tabs { Details, Addresses, NotificationProfiles, Memberships, Subscriptions, Callouts}
        protected string DefaultPassword { get { return "XSKDJFHSKHL"; } }
        private const string VS_ENTERED_PWD = "VS_ENTERED_PWD";
        #endregion

        #region << PRIVATE VARIABLES >>
        /// <summary>
        /// While the cached ID is 0 or below, each read asks the request's id parameter again. So
        /// setting 0 or a negative value makes the next get reload it from the request.
        /// </summary>
        protected override int CurrentID           //-1 if unknown
        {
            get
            {
                if (_nCurrentID <= 0) _nCurrentID = WebIOHelper.GetInstance().GetRequestParamInt(RequestParam.ReqParams.id);
                return _nCurrentID;
            }
            set
            {
                _nCurrentID = value;
            }
        }
        private int _nCurrentID = -1;
        /// <summary>
        /// Kept in ViewState so it survives the postbacks of tab navigation. Only this class can
        /// set it.
        /// </summary>
        protected string EnteredPassword
        {
            get { return ViewState[VS_ENTERED_PWD] as string; }
            private set { ViewState[VS_ENTERED_PWD] = value; }
        }
        #endregion

        #region << CONSTRUCTORS >>
        public UsersPage() : base()
        {
        }
        #endregion
        #region << METHODS >>

        /// <summary>
        /// Skips read-only entries. For every other entry whose selected position is not "0", the
        /// trimmed address of its media type must be non-empty, or the method returns false. An
        /// empty array returns true.
        /// </summary>
        protected virtual bool CheckMediaChainAddresses(MediaChainMediaTypeInfo[] mediaChainMediaInfos)
        {
            MediaChainManager mediaChainManager = new MediaChainManager();
            foreach (MediaChainMediaTypeInfo mediaChainInfo in mediaChainMediaInfos)
                if (!mediaChainInfo.Readonly)
                {
                    MediaChainPositionControl posCtrl = mediaChainInfo.MediaPositionControl;
                    string strPos = posCtrl.SelectedValue;
                    string strMediaType = posCtrl.MediaInfo.ContactMedia;
                    string strMediaTypeValue = mediaChainManager.GetMediaChainMediaTypeValue(strMediaType, mediaChainMediaInfos);
                    if (strMediaTypeValue != null) 
                        strMediaTypeValue = strMediaTypeValue.Trim();

                    // check for empty media chain addresses when position is selected
                    if (strPos != "0" && string.IsNullOrEmpty(strMediaTypeValue))
                        return false;
                }
            return true;
        }

        /// <summary>
        /// Order of precedence: the saved password first, then the textbox text when on tab 0 and
        /// not the placeholder, otherwise null. For example, on tab 2 with nothing saved the result
        /// is null.
        /// </summary>
        protected string GetPassword(int iSelectedTabIndex, TextBox txtPwd)
        {
            if (EnteredPassword != null) return EnteredPassword;
            if (iSelectedTabIndex == 0 && !txtPwd.Text.Equals(DEFAULT_PWD)) return txtPwd.Text;
            return null;
        }

        protected void SaveEnteredPassword(int iSelectedTabIndex, string strPwdText)
        {
            // Saves only on tab 0, for non-empty text that is not the placeholder. A null
            // strPwdText throws at the Length check.
            if (iSelectedTabIndex == 0 && strPwdText.Length > 0 && !strPwdText.Equals(DEFAULT_PWD)) EnteredPassword = strPwdText;
        }
        #endregion
    }
}
