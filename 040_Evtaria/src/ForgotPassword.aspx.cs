/*
 * Serves the password-reset flow for users who are not signed in: asking who the user is, mailing
 * a reset link, and setting a new password from that link. OnPagePreRender chooses the first view
 * from the settings and the query string and writes it, with status texts, into a startup script.
 * The static page methods SendActivationLink and ResetPassword are called from the client and wrap
 * OnSendActivationLink and OnResetPassword. The link a user receives is later looked up by its ID
 * in LinkError and in OnResetPassword, and both reject links older than an age limit.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Xml;
using Evtaria.Web.UI;
using Evtaria.Web.UI.License;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Models.Profiles;
using Evtaria.Common.Helper;
using System.Threading;
using Evtaria.Web.UI.Controls.ConfigurationControl;

/// <summary>
/// Code behind class for page ForgotPassword.aspx.
/// </summary>
public partial class pages_ForgotPassword : BasePageSlim
{
    /// <summary>
    /// View numbers written into the startup script as m_initialView, in declaration order from
    /// None as 0 to NoEmailOnProfile as 5.
    /// </summary>
    public enum Views
    {
        None,
        WhoAreYou,
        EmailSent,
        ResetPassword,
        PasswordReset,
        NoEmailOnProfile
    }

    /// <summary>
    /// Codes placed in the error results of OnResetPassword, so the client can tell the failure
    /// cases apart.
    /// </summary>
    public enum ResetPasswordResults
    {
        None = 0,
        LinkNotFound = 1,
        LinkExpired = 2,
        PasswordEmpty = 3,
        PasswordInvalidForPolicy = 4,
        ProfileDeleted = 5,
        OK = 6
    }
    /// <summary>
    /// Result codes of the send flow: PasswordResetSuccessResult uses OK and
    /// PasswordResetErrorResult uses SendError.
    /// </summary>
    public enum SendActivationLinkResultTypes
    {
        None = 0,
        NoMatch = 1,
        EmptyEmail = 2,
        SendError = 3,
        OK = 4
    }

    protected HtmlGenericControl Span1;
    protected Label m_lblName;
    protected Label m_lblEmailOrUserName;
    protected HtmlGenericControl Span2;
    protected HtmlGenericControl Span3;
    protected Label Label1;
    protected Label Label2;
    protected HtmlGenericControl Span4;
    protected HtmlGenericControl Span5;

    #region Properties

    /// <summary>
    /// Each of these properties returns its value passed through JavascriptManager.Escape.
    /// </summary>
    public string ForgotPasswordDisabled { get { return JavascriptManager.Escape(ApplicationSettings.ForgotPasswordDisabled); } }

    /// <summary>
    /// The lookup in LinkError uses this escaped form of the id query value.
    /// </summary>
    public string LinkID { get { return JavascriptManager.Escape(Request.QueryString["id"]); } }

    /// <summary>
    /// Returns an empty string when there is no id or the link is still valid; otherwise it returns
    /// the not-found text or the expired text.
    /// </summary>
    public string LinkError
    {
        get
        {
            if (!String.IsNullOrEmpty(LinkID))
            {
                ForgotPasswordActivationLink link = Evtaria.DataAccess.EA.ForgotPasswordDataManager.GetLink(LinkID);

                if (link == null)
                {
                    return Resources.StringTable.FORGOT_PWD_RESET_ERROR_LINK_NA;
                }

                // Links older than 30 minutes count as expired. A link created 31 minutes ago is
                // rejected here, and one created 29 minutes ago is accepted.
                DateTime dtCompareDate = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow.AddMinutes(-30));

                if (link.CreatedOn < dtCompareDate)
                {
                    return Resources.StringTable.FORGOT_PWD_RESET_ERROR_LINK_EXPIRED;
                }
            }

            return "";
        }
    }
    public string IsPasswordStrengthValidationEnabled
    {
        get { return JavascriptManager.Escape(PasswordManager.IsPasswordStrengthValidationEnabled()); }
    }
    public string PasswordStrengthRegex
    {
        get { return JavascriptManager.Escape(PasswordManager.GetPasswordStrengthRegex()); }
    }
    public string UsernameParam
    {
        get { return JavascriptManager.Escape(Request.QueryString["Username"]); }
    }

    #endregion

    /// <summary>
    /// Disables the authentication check for the ForgotPassword page.
    /// </summary>
    protected override bool AuthenticationDisabled
    {
        get { return true; }
    }


    protected override void OnPageInit(EventArgs e)
    {
    }


    protected override void OnPageLoad(object sender, EventArgs e)
    {
    }


    protected override void OnPagePreRender(EventArgs e)
    {
        int nProfileId = 0;
        string strName = "";
        string strStatusTitle = "";
        string strStatusDescription = "";

        MMIdentity authCtx = this.MMIdentity;
        // Tells the client script whether the user is a synchronized directory account. It is
        // false whenever no user info is available, as on an anonymous visit.
        bool bEntraDomain = authCtx != null && authCtx.UserInfo != null && authCtx.UserInfo.IsSynchronized;

        Views nInitialView;

        // With the feature disabled, the None view (0) is used whatever the query string holds.
        if (ApplicationSettings.ForgotPasswordDisabled)
        {
            nInitialView = Views.None;
        }
        else
        {
            // ADInit sends a mail only when the session already has a synchronized user. The name
            // sent is that user's name, not a value from the request, and the send includes the
            // 500 ms delay of OnSendActivationLink.
            if (Request.QueryString["View"] == "ADInit" 
                && authCtx != null && authCtx.UserInfo != null && authCtx.UserInfo.IsSynchronized)
            {
                PageMethodResult result = OnSendActivationLink(((UserBasicInfo)authCtx.UserInfo).Name, false);

                strStatusTitle = result.StatusTitle;
                strStatusDescription = result.StatusDescription;
                nProfileId = authCtx.ID;
                strName = ((UserBasicInfo)authCtx.UserInfo).Name;

                // OnSendActivationLink reports success even when no user or email address is
                // found. So NoEmailOnProfile is chosen only when the template is missing or the
                // send fails.
                if (result.Status != PAGE_METHOD_STATUS_OK)
                {
                    nInitialView = Views.NoEmailOnProfile;
                }
                else
                {
                    nInitialView = Views.EmailSent;
                }
            }
            else if (!String.IsNullOrEmpty(Request.QueryString["id"]))
            {
                // The reset mail's link carries Id=, which this lookup still finds because query
                // keys are read case-insensitively. The link itself is checked later, by LinkError
                // and OnResetPassword.
                nInitialView = Views.ResetPassword;
            }
            else
            {
                nInitialView = Views.WhoAreYou;
            }
        }

        // Values are inserted inside single quotes in script. Status texts and the name come from
        // resources and profile data and are escaped for JavaScript here.
        string strStartupScript = String.Format("m_initialView={0};m_bADUser={1};m_strStatusTitle='{2}';m_strStatusDescription='{3}';m_strUsername='{4}';m_nProfileId={5};", 
            (int)nInitialView,
            bEntraDomain.ToString().ToLower(),
            System.Web.HttpUtility.JavaScriptStringEncode(strStatusTitle),
            System.Web.HttpUtility.JavaScriptStringEncode(strStatusDescription),
            System.Web.HttpUtility.JavaScriptStringEncode(strName),
            nProfileId);

        // For a plain visit the script reads
        // m_initialView=1;m_bADUser=false;m_strStatusTitle='';m_strStatusDescription='';m_strUsername='';m_nProfileId=0;
        // and it is registered under the key ForgotPassword.
        JavascriptManager.RegisterStartupScript(this, "ForgotPassword", strStartupScript);
    }
    
    /// <summary>
    /// Changes the user password with the given password after the user clicked the LINK from the mail
    /// and the link is valid
    /// </summary>
    /// <param name="strLinkGuid">given guid from the link</param>
    /// <param name="strPassword">new password</param>
    /// <returns>Returns the result of the password change</returns>
    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult ResetPassword(string strLinkGuid, string strPassword) 
    {
        return PerformWebMethodAction(delegate () {
            return OnResetPassword(strLinkGuid, strPassword);
        }, false);
    }

    public static PageMethodResult OnResetPassword(string strLinkGuid, string strPassword)
    {
        //safe it a bit from dictionary attacks
        System.Threading.Thread.Sleep(500);
        // The checks run in this order: empty password, password policy, link lookup, link age,
        // then the update. A weak password on an expired link therefore reports the policy error.
        if (String.IsNullOrEmpty(strPassword))
        {
            return new PageMethodResult(PageMethodStatusTypes.Error, Resources.StringTable.ERROR_LOGIN_TITLE_FIELDS_REQUIRED, Resources.StringTable.FORGOT_PWD_RESET_ERROR_REQUIRED, ResetPasswordResults.PasswordEmpty);
        }

        string passwordErrorMessage;
        if (!PasswordManager.ValidatePWD(strPassword, out passwordErrorMessage)) 
        {
            return new PageMethodResult(PageMethodStatusTypes.Error, Resources.StringTable.FORGOT_PWD_RESET_ERROR_TITLE_PWD_STRENGTH, passwordErrorMessage, ResetPasswordResults.PasswordInvalidForPolicy); 
        }

        using (MMEADataContext mmea = BaseDataManager.GetDataContext())
        {
            // The link lookup and the password update share one data context, which is disposed
            // when the using block ends.
            ForgotPasswordActivationLink link = Evtaria.DataAccess.EA.ForgotPasswordDataManager.GetLink(mmea, strLinkGuid);

            if (link == null)
            {
                return new PageMethodResult(PageMethodStatusTypes.Error, Resources.StringTable.FORGOT_PWD_RESET_ERROR_LINK_TITLE, Resources.StringTable.FORGOT_PWD_RESET_ERROR_LINK_NA, ResetPasswordResults.LinkNotFound);
            }

            // The reset accepts links up to 40 minutes old. A link 35 minutes old is therefore
            // shown as expired by LinkError but still accepted here.
            DateTime dtCompareDate = DateTimeHelper.RemoveMilliseconds(DateTime.UtcNow.AddMinutes(-40));

            if (link.CreatedOn < dtCompareDate)
            {
                return new PageMethodResult(PageMethodStatusTypes.Error, Resources.StringTable.FORGOT_PWD_RESET_ERROR_LINK_TITLE, Resources.StringTable.FORGOT_PWD_RESET_ERROR_LINK_EXPIRED, ResetPasswordResults.LinkExpired);
            }

            // UpdatePassword receives the link's ID, not a user ID, and its result decides which
            // error, if any, is returned.
            ForgotPasswordDataManager.ResultUpdatePWD nResult = Evtaria.DataAccess.EA.ForgotPasswordDataManager.UpdatePassword(mmea, link.ID, strPassword);

            // Both EntityDeleted and EntityNotFound are reported to the user as a deleted profile.
            if (nResult == ForgotPasswordDataManager.ResultUpdatePWD.EntityDeleted)
            {
                return new PageMethodResult(PageMethodStatusTypes.Error, Resources.StringTable.FORGOT_PWD_RESET_ERROR_LINK_TITLE, Resources.StringTable.FORGOT_PWD_RESET_ERROR_PROFILE_NOT_AVAILABLE, ResetPasswordResults.ProfileDeleted);
            }
            if (nResult == ForgotPasswordDataManager.ResultUpdatePWD.EntityNotFound)
            {
                return new PageMethodResult(PageMethodStatusTypes.Error, Resources.StringTable.FORGOT_PWD_RESET_ERROR_LINK_TITLE, Resources.StringTable.FORGOT_PWD_RESET_ERROR_PROFILE_NOT_AVAILABLE, ResetPasswordResults.ProfileDeleted);
            }
            else if(nResult == ForgotPasswordDataManager.ResultUpdatePWD.LinkNotFound)
            {
                // The update's LinkNotFound result maps to the same texts as a failed lookup
                // above.
                return new PageMethodResult(PageMethodStatusTypes.Error, Resources.StringTable.FORGOT_PWD_RESET_ERROR_LINK_TITLE, Resources.StringTable.FORGOT_PWD_RESET_ERROR_LINK_NA, ResetPasswordResults.LinkNotFound);
            }

            // Any other update result, including values not checked above, counts as success.
            return new PageMethodResult()
            {
                Status = PAGE_METHOD_STATUS_OK
            };
        }
    }

    /// <summary>
    /// Sends the activation link per mail to the given email address
    /// </summary>
    /// <param name="strUserNameOrEmail">email address or username of the user</param>
    /// <returns>Returns the result of sending the link</returns>
    [System.Web.Services.WebMethod(EnableSession = true)]
    [System.Web.Script.Services.ScriptMethod(UseHttpGet = false)]
    public static PageMethodResult SendActivationLink(string strUserNameOrEmail, bool bResend)
    {
        return PerformWebMethodAction(delegate () {
            return OnSendActivationLink(strUserNameOrEmail, bResend);
        }, false);
    }

    public static PageMethodResult OnSendActivationLink(string strUserNameOrEmail, bool bResend)
    {
        //safe it a bit from dictionary attacks
        System.Threading.Thread.Sleep(500);

        // NewLink receives the user name or email exactly as given. Its result supplies the entity
        // ID, names, address and LinkID used below.
        ForgotPasswordDataManager.ResultNewLink result = ForgotPasswordDataManager.NewLink(strUserNameOrEmail);

        // No match and no email address are only logged. Both return the same success result as a
        // sent mail, so the response is identical in all three cases.
        if (!result.EntityID.HasValue || String.IsNullOrEmpty(result.Username))
        {
            Logger.LogErrorFormat("Could not send password reset mail to user '{0}'. No matching user found.", strUserNameOrEmail);

            return PasswordResetSuccessResult(bResend);
        }

        if (String.IsNullOrEmpty(result.EmailAddress))
        {
            Logger.LogErrorFormat("Could not send password reset mail to user '{0}'. No valid email address configured for this user.", strUserNameOrEmail);

            return PasswordResetSuccessResult(bResend);
        }

        // The mail template is read from the custom settings under the key forgotPwd; without it,
        // the generic send error is returned.
        EmailTemplate TemplateForgotPwd = ApplicationSettings.CustomSettings.Emails["forgotPwd"];

        if (TemplateForgotPwd == null)
        {
            Logger.LogError("Error sending forgot password message: No email template found.");
            return PasswordResetErrorResult();
        }

        //set up message container object to send email
        CXMLMessage objEMessage = CXMLMessage.CreateUserMessage();

        // The header fields come from the template, except the recipient, which is the user's
        // stored address.
        objEMessage.SetNodeValue("mm_message/mm_header/@subtype", "outbound");
        objEMessage.PutNode("mm_message/mm_header/@service_from", string.Format("/{0}", "WebPortal"));
        objEMessage.PutNode("mm_message/mm_header/@service_to", TemplateForgotPwd.ServiceTo);
        objEMessage.PutNode("mm_message/mm_header/@from", TemplateForgotPwd.From);
        objEMessage.PutNode("mm_message/mm_header/@to", result.EmailAddress);
        objEMessage.PutNode("mm_message/mm_header/@priority", Convert.ToString(1));
        objEMessage.PutNode("mm_message/mm_header/@subject", TemplateForgotPwd.Subject);
        objEMessage.PutNode("mm_message/mm_header/@msg_options", Convert.ToString(0));
        objEMessage.PutNode("mm_message/mm_header/@confidential", "1");
                
        // The greeting uses the full name when one is set, otherwise the user name.
        string strUsername = !String.IsNullOrEmpty(result.Fullname) ? result.Fullname : result.Username;

        string strLinkURL = PublicDNSManager.EnsureWebAppUrl();

        try
        {
            Uri u = new Uri(strLinkURL);
            if (!String.IsNullOrEmpty(u.Host))
            {
                string strDNPostfix = null;

                // When the web app URL names this machine, the configured DNPostfix is appended to
                // the host, so host M becomes M followed by the postfix. Without a postfix, the
                // URL is left as it is.
                if (u.Host.Equals(Environment.MachineName, StringComparison.InvariantCultureIgnoreCase))
                {
                    strDNPostfix = KeyValueCollectionManager.GetValueString("MMEA", "DNPostfix", (string)null);

                    if (!String.IsNullOrEmpty(strDNPostfix))
                    {
                        string strReplace = Environment.MachineName + strDNPostfix;
                        // Only the first case-insensitive occurrence of the host in the URL is
                        // replaced.
                        int nStart = strLinkURL.IndexOf(u.Host, StringComparison.InvariantCultureIgnoreCase);

                        if (nStart != -1)
                        {
                            strLinkURL = strLinkURL.Remove(nStart, u.Host.Length);
                            strLinkURL = strLinkURL.Insert(nStart, strReplace);
                        }
                    }
                }
            }
        }
        catch { }


        // An exception while parsing or rewriting the URL is swallowed, and the URL then continues
        // as it was. The trailing slash is added so that the page path appends cleanly.
        if (!strLinkURL.EndsWith("/"))
        {
            strLinkURL += "/";
        }

        // The link ends in Pages/ForgotPassword.aspx?Id= followed by the LinkID, which the page
        // reads back as its id query value.
        strLinkURL = strLinkURL + "Pages/ForgotPassword.aspx?Id=" + result.LinkID;

        // Template placeholders: {0} is the greeting name, {1} the link and {2} the user name.
        string strBody = string.Format(TemplateForgotPwd.MessageText, strUsername, strLinkURL, result.Username);
        objEMessage.PutNode("mm_message/mm_body", strBody);

        //Send text or email
        ConfigManager mgr = new ConfigManager();
        // The message is sent through a configuration manager initialised with mmserver-cfg. A
        // false return is logged together with LastError and answered with the send error.
        mgr.Init("mmserver-cfg", false);

        if (!mgr.SendMessage(objEMessage))
        {
            Logger.LogErrorFormat("Error sending forgot password message: {0}", mgr.LastError);
            
            return PasswordResetErrorResult();
        }

        return PasswordResetSuccessResult(bResend);
    }

    /// <summary>
    /// Success results carry Result OK, and their status text differs only when bResend is true.
    /// </summary>
    private static PageMethodResult PasswordResetSuccessResult(bool resent)
    {
        return new PageMethodResult()
        {
            Result = SendActivationLinkResultTypes.OK,
            Status = PAGE_METHOD_STATUS_OK,
            StatusTitle = Resources.StringTable.FORGOT_PWD_SENT_TITLE,
            StatusDescription = resent ? Resources.StringTable.FORGOT_PWD_RESENT_TEXT : Resources.StringTable.FORGOT_PWD_SENT_TEXT
        };
    }

    /// <summary>
    /// Error results carry the literal status ERROR with the general send-error texts.
    /// </summary>
    private static PageMethodResult PasswordResetErrorResult()
    {
        return new PageMethodResult()
        {
            Result = SendActivationLinkResultTypes.SendError,
            Status = "ERROR",
            StatusTitle = Resources.StringTable.FORGOT_PWD_WHO_ERROR_TITLE,
            StatusDescription = Resources.StringTable.FORGOT_PWD_WHO_ERROR_GENERAL
        };
    }
}
