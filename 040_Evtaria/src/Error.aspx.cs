/*
 * Renders an error page whose title and message come from the first source that has one: a known
 * error code in the request, an error or warning message stored in session, an exception stored in
 * session, or the application's last exception. Page_Init runs LoadError before copying Title and
 * Message into the labels, and LoadError falls back to resource texts when a source leaves either
 * of them empty. A request without a signed-in user gets an extra CSS class on the content
 * element.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Evtaria.Web.UI;
using Evtaria.Web.Helper;
using Evtaria.Models.Common;
using Evtaria.Models.Profiles;

public partial class pages_Error : System.Web.UI.Page
    {
        /// <summary>
        /// Codes the error request parameter can carry; GetErrorFromQuery maps only AadLoginError
        /// to texts.
        /// </summary>
        public enum ErrorTypes
        {
            AadLoginError = 1                        
        }

        protected HtmlForm form1;
        protected HtmlGenericControl pageContent;
        protected Label m_lblHeader;
        protected Label m_lblMessage;

        public string JS { get { return ApplicationSettings.JS; } }
        public string JSnoMin { get { return ApplicationSettings.JSnoMin; } }
        public string CSS { get { return ApplicationSettings.CSS; } }
        public string CSSnoMin { get { return ApplicationSettings.CSSnoMin; } }
        public string Message { get; private set; }
        public bool IsErrorMessage { get; private set; }
        public bool IsWarningMessage { get; private set; }
        public string Title { get; private set; }
        public bool IsCompileError { get; private set; }

        protected void Page_Init(object sender, EventArgs e)
        {
            // LoadError must run first, because it sets the Title and Message that the labels
            // show.
            LoadError();

            m_lblMessage.Text = Message;
            m_lblHeader.Text = Title;
            
            var authCtx = Evtaria.Web.Security.EnterpriseAlert.MMIdentity.RestoreUserContextFromSession(true);

            // No restored context, or one with ID 0, counts as no signed-in user. The class is
            // appended with a leading space so that any classes already set in the markup are
            // kept.
            if (authCtx == null || authCtx.ID == 0)
            {
                pageContent.Attributes["class"] += " pageContentNoMenu";
            }
        }

        private void LoadError()
        {
            string title, msg;
            // A recognised query error overrides every session or application source and leaves
            // those sources untouched.
            if (GetErrorFromQuery(out title, out msg))
            {
                Title = title;
                Message = msg;
                return;
            }

            // The stored exception is read here but only used in the branch without a session
            // message. When a session error or warning wins, LAST_EXCEPTION stays in session for a
            // later request.
            Exception lastEx = Session["LAST_EXCEPTION"] as Exception;
            var sessionMsg = HeaderControl.GetSessionMessage();

            // Info and other message types are not used here, so they stay in session and the
            // exception sources are tried instead.
            if (sessionMsg != null && (sessionMsg.InfoType == PageHeaderInfoType.Error || sessionMsg.InfoType == PageHeaderInfoType.Warning))
            {
                Message = sessionMsg.Text;
                IsErrorMessage = (sessionMsg.InfoType == PageHeaderInfoType.Error);
                IsWarningMessage = (sessionMsg.InfoType == PageHeaderInfoType.Warning);               
                Title = sessionMsg.Title;
                
                // Clearing the message stops it from being shown again by the next page that reads
                // it.
                HeaderControl.ClearMessageInSession();
            }
            else
            {
                if (lastEx != null)
                {
                    if (lastEx is WebPortalException)
                    {
                        var wpEx = lastEx as WebPortalException;
                        // The exception's title is used only when it is non-empty; otherwise the
                        // default title is set further down.
                        if (!string.IsNullOrEmpty(wpEx.Title)) Title = wpEx.Title;
                    }

                    Message = lastEx.Message;
                    IsErrorMessage = true;
                    Session["LAST_EXCEPTION"] = null;
                }
                else
                {
                    // Reached only when neither session source supplied anything.
                    Exception appEx = WebDiagnostics.GetLastApplicationException();

                    if (appEx != null && appEx is HttpCompileException)
                    {
                        // With ThrowCompileError equal to 1 in the request, the compile exception
                        // is rethrown instead of shown. The stored application exception is not
                        // cleared on either compile path.
                        if (Request["ThrowCompileError"] == "1")
                        {
                            throw appEx;
                        }

                        IsCompileError = true;
                    }
                    else if (appEx != null && appEx is HttpException && (appEx as HttpException).GetHttpCode() == 404)
                    {
                        // A 404 gets the page-not-found title and keeps the exception's message.
                        // Every case other than a compile error clears the stored application
                        // exception.
                        Title = Resources.StringTable.ERROR_PAGE_TITLE_PAGE_NOT_FOUND;
                        Message = appEx.Message;
                        WebDiagnostics.ClearLastApplicationException();
                    }
                    else
                    {
                        WebDiagnostics.ClearLastApplicationException();
                    }
                }
            }

            // These defaults cover every path that set no text, such as the compile-error case or
            // a cleared non-404 exception.
            if (string.IsNullOrEmpty(Message))
                Message = Resources.UserMessages.ERROR_INTERNAL_ERROR;

            if (string.IsNullOrEmpty(Title))
                Title = Resources.StringTable.ERROR_PAGE_TITLE_OOPS;
        }

        /// <summary>
        /// Both outputs start as null, so a caller receives null texts whenever false is returned.
        /// </summary>
        public static bool GetErrorFromQuery(out string title, out string message)
        {
            title = null;
            message = null;

            var nErrorType = WebIOHelper.GetInstance().GetRequestParamEnum<ErrorTypes>(RequestParam.ReqParams.error);

            if (nErrorType != null && nErrorType.HasValue && nErrorType.Value == ErrorTypes.AadLoginError)
            {
                title = Resources.UserMessages.LOGIN_ACCESS_DENIED_TITLE;
                message = Resources.UserMessages.LOGIN_AAD_FAILED;
                return true;
            }

            return false;
        }
    }
