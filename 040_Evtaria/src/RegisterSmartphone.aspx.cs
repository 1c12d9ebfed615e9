/*
 * Lets the signed-in user request a smartphone app registration by email. Page_Init builds the
 * device list from the push media channels and prefills the email address. It shows the password
 * rows only while the account's stored password is empty. Save, whether it comes from the action
 * bar postback or the page menu, runs SendRegistrationEmail. That method validates the form, may
 * store a password hash, and sends the filled-in email template through the message server via a
 * ConfigManager created on first use. BackUrl keeps the first referrer in view state, and
 * PreRender re-registers the action bar scripts on every request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using AjaxControlToolkit;
using DataAccessEA = Evtaria.DataAccess.EA;
using Evtaria.Common;
using static Evtaria.Common.Definitions.MediaType;
using Evtaria.Common.Security;
using Evtaria.Models.Profiles;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.DropDownMenu;
using Evtaria.Web.UI.Controls.SearchControl;
using Evtaria.Web.UI.Controls.Validators;
using Evtaria.Xml;
using Evtaria.Xml.UserMessages;
using EAPortal.Data;
using EAPortal.Data.MMEATableAdapters;
using EAPortal.Old_App_Code;
using Evtaria.Models.Mobile;
using Resources;
using Evtaria.DataAccess.Mobile;
using Evtaria.Web.UI.Controls.MessageMasterTable;

public partial class pages_RegisterSmartphone : BasePage, IPostBackEventHandler
{

    #region
    /// <summary>
    /// The action bar's only button; its name is sent to the page script as 'Save'.
    /// </summary>
    protected enum ActionBarButtons
    {
        Save
    } ;

    #endregion

    #region members
    protected PlaceHolder m_phPageHeader;
    protected MMTable m_mmTablePropsHeader;
    protected Label Label5;
    protected Label Label8;
    protected HtmlTableRow m_trName;
    protected Label m_lblEmail;
    protected GroupedFieldValidator m_validatorRequiredEmail;
    protected TextBox m_txtEmail;
    protected HtmlTableRow Tr1;
    protected Label m_lblDeviceType;
    protected GroupedFieldValidator m_validatorRequiredDeviceType;
    protected DropDownList m_drpDeviceType;
    protected HtmlTableRow m_trPassword;
    protected Label m_lblPassword;
    protected CustomValidator m_validatePWDStrength;
    protected TextBox m_txtPassword;
    protected HtmlTableRow m_trPasswordConfirm;
    protected Label m_lblPasswordConfirm;
    protected CompareValidator m_CompareValidatorPasswords;
    protected TextBox m_txtPasswordConfirm;
    protected PlaceHolder m_phContent;
    protected Button m_btnSubmit;
    protected PlaceHolder m_phDetailedView;

    /// <summary>
    /// Created on first read of the ConfigManager property. The same instance serves both Init and
    /// SendMessage in SendRegistrationEmail.
    /// </summary>
    private ConfigManager m_ConfigManager;
    #endregion

    #region properties

    private ConfigManager ConfigManager
    {
        get
        {
            if (m_ConfigManager == null)
                m_ConfigManager = new ConfigManager();
            return m_ConfigManager;
        }
    }

    /// <summary>
    /// Kept in view state; GetBool makes it read false until it has been set.
    /// </summary>
    private bool PasswordWasEmpty
    {
        get { return GetBool(PWD_WAS_EMPTY); }
        set { ViewState[PWD_WAS_EMPTY] = value; }
    }

    /// <summary>
    /// Not persisted. It is worked out again on every request in Page_Init and InitPassword.
    /// </summary>
    private bool PasswordVisible { get; set; }

    private const string PWD_WAS_EMPTY = "PasswordWasEmpty";
    private const string BACK_URL = "BackUrl";

    /// <summary>
    /// Kept in view state across postbacks. Page_Load sets it only on the first request.
    /// </summary>
    private string BackUrl
    {
        get { return ViewState[BACK_URL] as string; }
        set { ViewState[BACK_URL] = value; }
    }

    /// <summary>
    /// A missing key reads as false; a stored value that is not a bool would fail the cast.
    /// </summary>
    private bool GetBool(string strKey)
    {
        if (ViewState[strKey] == null)
            return false;
        return (bool)ViewState[strKey];
    }

    public override string HeadLine
    {
        get { return StringTable.REG_SMARTPHONE_TITLE; }
        set { base.HeadLine = value; }
    }
    #endregion

    protected override void Page_Init(object sender, EventArgs e)
    {
        PageIconPath = "../images/alarm/mobilephone3_32_checkbox_checked.png";

        m_mmTablePropsHeader.CssClass = CSS_CLASS_TABLE_OVERVIEW;
        m_mmTablePropsHeader.DescriptionHeader.IsActive = true;
        m_mmTablePropsHeader.DescriptionHeader.Title = StringTable.REG_SMARTPHONE_TITLE;
        m_mmTablePropsHeader.DescriptionHeader.PagingVisible = false;

        string REG_FIELD = "";
        m_lblEmail.Text = StringTable.REG_SMARTPHONE_EMAIL + REG_FIELD;
        m_lblDeviceType.Text = StringTable.REG_SMARTPHONE_DEVICE_TYPE + REG_FIELD;

        m_lblPassword.Text = StringTable.REG_SMARTPHONE_ENTER_PASSWORD + REG_FIELD;
        m_lblPasswordConfirm.Text = StringTable.REG_SMARTPHONE_CONFIRM_PASSWORD + REG_FIELD;

        m_lblPassword.ToolTip = PasswordManager.GetPasswordComplexityStringDescription("PWComplexityRuleUserDescriptionTooltipKey", "PWD_STRENGTH_TEXT_TOOLTIP");
        m_lblPasswordConfirm.ToolTip = PasswordManager.GetPasswordComplexityStringDescription("PWComplexityRuleUserDescriptionTooltipKey", "PWD_STRENGTH_TEXT_TOOLTIP");

        // Only devices with a push media channel are offered, iOS before Android. With neither
        // channel the list stays empty.
        List<MediaChannel> aMobileMediaChannels = MediaChannelManager.GetMediaChannelsForMediaType(MediaTypes.Push, false, false);

        bool IPhone = aMobileMediaChannels.Exists(m => m.Device.Equals("IOS"));

        bool Android = aMobileMediaChannels.Exists(m => m.Device.Equals("ANDROID"));

        if (IPhone)
            m_drpDeviceType.Items.Add(new ListItem(StringTable.REG_SMARTPHONE_DEVICE_TYPE_IPHONE, "IOS"));

        if(Android)
            m_drpDeviceType.Items.Add(new ListItem(StringTable.REG_SMARTPHONE_DEVICE_TYPE_ANDROID, "ANDROID"));

        // A device value in the query string preselects the matching entry. If nothing ends up
        // selected, the first entry is chosen.
        if (!string.IsNullOrEmpty(Request.QueryString["device"]))
        {
            m_drpDeviceType.SelectedValue = Request.QueryString["device"];

            if (m_drpDeviceType.SelectedIndex == -1)
                m_drpDeviceType.SelectedIndex = 0;
        }

        m_validatorRequiredEmail.ErrorMessage = string.Format(StringTable.ERROR_VALIDATION_FIELD, StringTable.REG_SMARTPHONE_EMAIL);
        m_validatorRequiredDeviceType.ErrorMessage = string.Format(StringTable.ERROR_VALIDATION_FIELD, StringTable.REG_SMARTPHONE_DEVICE_TYPE);

        // Set during init, before posted data is loaded, so on a postback the address the user
        // typed replaces this prefill.
        m_txtEmail.Text = MMIdentity.AddressEmail;

        MembershipProviderEA eaProvider = (MembershipProviderEA)Membership.Provider;
        // InitPassword sets PasswordVisible again from the empty-password check alone and shows or
        // hides both password rows. The intro warning below reads that value.
        PasswordVisible = eaProvider.PasswordEmpty(MMIdentity.ID) || IsPostBack;
        InitPassword();

        string strText;
        string strWarning = string.Empty;
        if (PasswordVisible)
            strWarning = "<br/>" + StringTable.WARNING_NO_AD_PASSWORD;
        strText = string.Format(StringTable.REG_SMARTPHONE_INTRO, strWarning);

        SetSiteHeader(m_phPageHeader, strText, PageHeaderInfoType.Info);
        // The instructions message is shown only on the first request, and only while a password
        // still has to be set.
        if (!IsPostBack && PasswordVisible)
            HeaderControl.ShowMessage(this, "RegSmartApp", StringTable.MENU_REGISTER_SMARTPHONE_INSTR, "", HeaderTypes.Warning);
    }

    /// <summary>
    /// Also called after a successful send, so the rows follow the stored password state from then
    /// on.
    /// </summary>
    private void InitPassword()
    {
        MembershipProviderEA eaProvider = (MembershipProviderEA)Membership.Provider;
        PasswordVisible = eaProvider.PasswordEmpty(MMIdentity.ID);
        m_trPassword.Visible = PasswordVisible;
        m_trPasswordConfirm.Visible = PasswordVisible;
    }

    #region Events

    #region web server

    private void SendRegistrationEmail()
    {
        // Only the "ValidateDetails" group is checked. On failure the header lists the errors, and
        // nothing is stored or sent.
        Page.Validate("ValidateDetails");
        if (!Page.IsValid)
        {
            string strMessage = BuildValidationErrorMessageString();
            SetSiteHeader(m_phPageHeader, strMessage, PageHeaderInfoType.Error, StringTable.ERROR_VALIDATION_HEADER_TITLE);
            return;
        }


        // A hash of the identity ID and the password is stored only when the password rows are
        // shown and the text is neither empty nor DEFAULT_PWD.
        if (this.PasswordVisible && !m_txtPassword.Text.Equals(DEFAULT_PWD) && m_txtPassword.Text.Length != 0)
        {
            using (var mmPROFILESTableAdapter = new MMPROFILESTableAdapter())
            {
                mmPROFILESTableAdapter.UpdatePassword(CryptHelper.ComputeHash(MMIdentity.ID, m_txtPassword.Text), MMIdentity.ID);
            }
        }
        // send registration email
        EmailTemplate eMail = null;
        // The email template is picked by device value. A value with no template leaves eMail
        // null, and the method returns at the next check without a message, even if the password
        // was already stored above.
        if (m_drpDeviceType.SelectedValue.Equals("BB"))
            eMail = ApplicationSettings.CustomSettings.Emails["smartphoneRegistrationBB"];
        else if (m_drpDeviceType.SelectedValue.Equals("WP"))
            eMail = ApplicationSettings.CustomSettings.Emails["smartphoneRegistrationWP"];
        else if (m_drpDeviceType.SelectedValue.Equals("IOS"))
            eMail = ApplicationSettings.CustomSettings.Emails["smartphoneRegistrationiOS"];
        else if (m_drpDeviceType.SelectedValue.Equals("ANDROID"))
            eMail = ApplicationSettings.CustomSettings.Emails["smartphoneRegistrationAndroid"];

        if(eMail == null)
            return;
        // The message header names this portal as sender, the template's service and sender, and
        // the trimmed email field as recipient, at normal priority.
        var xmlMessage = CXMLMessage.CreateUserMessage();
        xmlMessage.SetNodeValue("mm_message/mm_header/@subtype", "outbound");
        xmlMessage.PutNode("mm_message/mm_header/@service_from", string.Format("/{0}", "WebPortal"));
        xmlMessage.PutNode("mm_message/mm_header/@service_to", eMail.ServiceTo);
        xmlMessage.PutNode("mm_message/mm_header/@from", eMail.From);
        xmlMessage.PutNode("mm_message/mm_header/@to", m_txtEmail.Text.Trim());
        xmlMessage.PutNode("mm_message/mm_header/@username", User.MMIdentity.Name);
        xmlMessage.PutNode("mm_message/mm_header/@priority", Convert.ToString((int)XMLMessagePriorities.MessagePriority.Normal));
        xmlMessage.PutNode("mm_message/mm_header/@subject", eMail.Subject);
        xmlMessage.PutNode("mm_message/mm_header/@msg_options", Convert.ToString((int)XMLMessageOptions.NONE));

        string strUserName;
        // The greeting uses the account's full name and falls back to the login name when the full
        // name is empty.
        if (string.IsNullOrEmpty(((UserBasicInfo)MMIdentity.UserInfo).FullName))
            strUserName = MMIdentity.Name;
        else
            strUserName = ((UserBasicInfo)MMIdentity.UserInfo).FullName;
        // BB gets the BlackBerry service URL, ANDROID gets the Android one, and every other device
        // gets the mobile API URL.
        string strDNS = m_drpDeviceType.SelectedValue.Equals("BB") ? PublicDNSManager.GetBlackBerryWebServiceURL() 
            : (m_drpDeviceType.SelectedValue.Equals("ANDROID") ? PublicDNSManager.GetAndroidWebServiceURL() : PublicDNSManager.GetEAMobileAPIURL());
        string tempMessageText = eMail.MessageText;
        string strDownloadLink = ApplicationSettings.SmartphoneAppDownloadLink;
        if (strDownloadLink == null)
            strDownloadLink = string.Empty;

        // Remove optional parameter fields
        int iIndex1 = tempMessageText.IndexOf("<download>");
        int iIndex2 = tempMessageText.IndexOf("</download>");
        // The optional download block depends on the link. For "A<download>Get {3}</download>B"
        // with no link, the text becomes "AB". With a link set, it becomes "AGet {3}B". Removal
        // cuts from the first opening tag to the first closing tag, while Replace drops every tag.
        if (iIndex1 != -1 && iIndex2 != -1)
        {
            // Replace them if the url is set, just remove them otherwise
            if (string.IsNullOrEmpty(strDownloadLink))
                tempMessageText = tempMessageText.Substring(0, iIndex1) + tempMessageText.Substring(iIndex2 + "</download>".Length); 
            else
            {
                tempMessageText = tempMessageText.Replace("<download>", "");
                tempMessageText = tempMessageText.Replace("</download>", "");
            }
        }
        // Placeholders: {0} is the display name, {1} the login name, {2} the service URL and {3}
        // the download link. A template with other braces makes String.Format throw.
        string strMessageText = String.Format(tempMessageText, strUserName, MMIdentity.Name, strDNS, strDownloadLink);
        xmlMessage.PutNode("mm_message/mm_body", strMessageText);

        // If either Init or SendMessage fails, a WebUIException carrying LastError is thrown, so
        // the success header is never set.
        if (ConfigManager.Init("mmserver-cfg", false) == false)
            throw new WebUIException(WebUIException.MMErrors.MessageMasterNotResponding, new Exception(ConfigManager.LastError));
        if (ConfigManager.SendMessage(xmlMessage) == false)
            throw new WebUIException(WebUIException.MMErrors.MessageMasterNotResponding, 
            new Exception(ConfigManager.LastError));

        SetSiteHeader(m_phPageHeader, StringTable.REG_SMARTPHONE_SUCCESS, PageHeaderInfoType.StatusOK);
        InitPassword();
    }

    protected override void Page_Load(object sender, EventArgs e)
    {
        base.Page_Load(sender, e);

        if (!IsPostBack)
        {
            // The referrer is kept unless it is this page itself (compared in lower case), so Back
            // leads to the page the user came from.
            if (Request.UrlReferrer != null && !Request.UrlReferrer.OriginalString.ToLower().Contains("registersmartphone.aspx"))
                BackUrl = Request.UrlReferrer.OriginalString;
        }
    }

    protected override void Page_PreRender(object sender, EventArgs e)
    {
        base.Page_PreRender(sender, e);

        // Each PreRender runs these in this order: register init, rebuild CurrentButtons, then
        // send the button list to the script.
        InitActionBar();
        SetActions();
        UpdateActionBar();
    }

    /// <summary>
    /// Builds a right-aligned menu with Back and Save items, adds it to m_phDetailedView and hooks
    /// pageMenu_MenuItemClicked.
    /// </summary>
    private void InitCustomPageMenu()
    {
        var pageMenu = new DDMenuControl(this, false);
        pageMenu.ID = "m_pageActions";
        pageMenu.Align = DDMenuControl.MenuAlign.Right;
        pageMenu.CssID = FundamentalBasePage.CSS_ID_ADDITIONAL_MENU2;
        pageMenu.SkinID = FundamentalBasePage.SKINID_MENU_MAIN2;
        pageMenu.ApplyStyleSheetSkin(Page);

        DDMenuItem itemMenu = null;

        pageMenu.MenuItems.Add(GetBackButton());

        itemMenu = GetSaveButton(); 
        itemMenu.Name = StringTable.REG_SMARTPHONE_SUBMIT;
        itemMenu.ImageUrl = "../images/Menu/mail_forward.png";
        pageMenu.MenuItems.Add(itemMenu);

        m_phDetailedView.Controls.Add(pageMenu);

        pageMenu.MenuItemClicked += new DDMenuControl.MenuItemClickedDelegate(pageMenu_MenuItemClicked);
    }

    protected void pageMenu_MenuItemClicked(DDMenuControl sender, DDMenuControl.MenuItemClickedEventArgs e)
    {
        // Menu IDs are compared ignoring case. Back goes to BackUrl if it is set, otherwise to the
        // home page.
        if (e.MenuID.Equals(ID_BUTTON_SAVE, StringComparison.InvariantCultureIgnoreCase))
        {
            SendRegistrationEmail();
        }
        else if (e.MenuID.Equals(ID_BUTTON_BACK, StringComparison.InvariantCultureIgnoreCase))
        {
            if (!string.IsNullOrEmpty(BackUrl))
            {
                UrlManager.Redirect(BackUrl);
            }
            else
            {
                UrlManager.RedirectToHomePage();
            }
        }
    }

    protected void m_validatePWDStrength_ServerValidate(object source, ServerValidateEventArgs args)
    {
        // An empty password returns here and leaves args as it came, which is valid by default.
        // Any other text goes to the complexity check.
        if (string.IsNullOrEmpty(m_txtPassword.Text))
            return;

        PasswordManager.ValidatePWD(source, args, m_txtPassword.Text);
    }
    #endregion

    #endregion Events

    #region ActionBar
    protected List<ActionBarButtons> CurrentButtons
    {
        get;
        set;
    }


    /// <summary>
    /// Configures action bar buttons based on form submission progress.
    /// </summary>
    private void SetActions()
    {
        List<ActionBarButtons> aButtons = new List<ActionBarButtons>();
        aButtons.Add(ActionBarButtons.Save);
        SetActionBar(aButtons, true);
    }

    // Responds to the ActionBar buttons.
    public void RaisePostBackEvent(string strButtonId)
    {
        // Every postback to this handler sends the registration, whatever its argument.
        SendRegistrationEmail();
    }
   
    /// <summary>
    /// Wraps one button in a list for the list overload.
    /// </summary>
    private void SetActionBar(ActionBarButtons button, bool bHideOtherButtons)
    {
        SetActionBar(new List<ActionBarButtons>() { button }, bHideOtherButtons);
    }

    private void SetActionBar(List<ActionBarButtons> buttons, bool bHideOtherButtons)
    {
        if (CurrentButtons == null)
            CurrentButtons = new List<ActionBarButtons>();

        // With bHideOtherButtons the list is replaced; otherwise the buttons are appended.
        // SetActions always replaces it.
        if (bHideOtherButtons)
            CurrentButtons.Clear();

        CurrentButtons.AddRange(buttons);
    }

    private void InitActionBar()
    {
        //Show action bar on pages postback
        ClientScript.RegisterStartupScript(GetType(), "initActionBar", ";initActionBar();", true);
    }

    private void UpdateActionBar()
    {
        string strButtons = string.Empty;
        if (CurrentButtons != null)
        {
            // For the Save button the script call becomes updateActionBar(['Save']).
            strButtons = string.Join(", ", CurrentButtons.Select(s => string.Format("'{0}'", s.ToString())).ToArray());
        }

        JavascriptManager.RegisterStartupScript(this, "updateActionBar", string.Format(";updateActionBar([{0}]);", strButtons));
    }
    #endregion

    #region HeadLine
    /// <summary>
    /// Does nothing unless the master page is a MasterLayout.
    /// </summary>
    protected void SetPageHeadline(string strHeadline)
    {
        if (Master == null)
            return;
        if (Master is MasterLayout)
            ((MasterLayout)Master).SetPageHeadline(strHeadline);    }
    #endregion
}
