using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// The message header of a page or tab: an optional icon and title, and the message text,
    /// styled by its type. A message saved in the session (under KeyLastHeaderInfo) survives a
    /// redirect and is shown by the next page's header.
    /// </summary>
    public class HeaderControl : WebControl
    {
        public const string SESSION_KEY_LAST_HEADER_INFO = "KeyLastHeaderInfo";

        private const string VIEWSTATE_KEY_TEXT = "Text";
        private const string VIEWSTATE_KEY_TITLE = "Title";
        private const string VIEWSTATE_KEY_INFO_TYPE = "InfoType";

        public HeaderControl()
            : base(HtmlTextWriterTag.Div)
        {
        }

        #region properties

        public string Text
        {
            get { return ViewState[VIEWSTATE_KEY_TEXT] as string ?? ""; }
            set { ViewState[VIEWSTATE_KEY_TEXT] = value; }
        }

        public string Title
        {
            get { return ViewState[VIEWSTATE_KEY_TITLE] as string; }
            set { ViewState[VIEWSTATE_KEY_TITLE] = value; }
        }

        public PageHeaderInfoType InfoType
        {
            get { return ViewState[VIEWSTATE_KEY_INFO_TYPE] == null ? PageHeaderInfoType.None : (PageHeaderInfoType)ViewState[VIEWSTATE_KEY_INFO_TYPE]; }
            set { ViewState[VIEWSTATE_KEY_INFO_TYPE] = value; }
        }

        public bool IsTextSet
        {
            get { return !String.IsNullOrEmpty(Text); }
        }

        /// <summary>
        /// Shows the information header (InformationControl) below the message.
        /// </summary>
        public bool InfoHeaderRequired { get; set; }

        public Control InformationControl { get; set; }

        public PageHeaderDisplayType DisplayType { get; set; }

        public Image PageIcon { get; set; }
        public string PageIconPath { get; set; }
        public string PageIconTooltip { get; set; }

        #endregion

        #region set header

        public void SetHeader(string strText)
        {
            SetHeader(strText, PageHeaderInfoType.Info, null);
        }

        public void SetHeader(string strText, HeaderTypes headerType)
        {
            SetHeader(strText, headerType, null);
        }

        public void SetHeader(string strText, HeaderTypes headerType, string strTitle)
        {
            SetHeader(strText, ToInfoType(headerType), strTitle);
        }

        public void SetHeader(string strText, PageHeaderInfoType infoType)
        {
            SetHeader(strText, infoType, null);
        }

        public void SetHeader(string strText, PageHeaderInfoType infoType, string strTitle)
        {
            Text = strText;
            InfoType = infoType;
            Title = strTitle;
        }

        public static PageHeaderInfoType ToInfoType(HeaderTypes headerType)
        {
            switch (headerType)
            {
                case HeaderTypes.OK:
                    return PageHeaderInfoType.StatusOK;
                case HeaderTypes.Warning:
                    return PageHeaderInfoType.Warning;
                case HeaderTypes.Error:
                    return PageHeaderInfoType.Error;
                default:
                    return PageHeaderInfoType.Info;
            }
        }

        #endregion

        #region messages of the page and the session

        /// <summary>
        /// Shows the message in the first header of the page; a page without one keeps it in
        /// the session for the next page. The key names the message's source.
        /// </summary>
        public static void ShowMessage(Page page, string strKey, string strMessage, string strTitle, HeaderTypes headerType)
        {
            HeaderControl header = page == null ? null : FindHeader(page);
            if (header != null)
                header.SetHeader(strMessage, headerType, strTitle);
            else
                SaveMessageInCurrentSession(strMessage, ToInfoType(headerType), strTitle, true);
        }

        /// <summary>
        /// Shows the message saved in the session in the page's header, and clears it.
        /// </summary>
        public static void ShowSessionMessage(Page page, string strKey)
        {
            SiteHeaderInfo info = GetSessionMessage();
            if (info == null)
                return;
            HeaderControl header = FindHeader(page);
            if (header == null)
                return;
            header.SetHeader(info.Text, info.InfoType, info.Title);
            ClearMessageInSession();
        }

        public static void SaveMessageInCurrentSession(string strMessage, PageHeaderInfoType infoType)
        {
            SaveMessageInCurrentSession(strMessage, infoType, null, true);
        }

        /// <summary>
        /// Without bOverwrite a message already saved stays.
        /// </summary>
        public static void SaveMessageInCurrentSession(string strMessage, PageHeaderInfoType infoType, string strTitle, bool bOverwrite)
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null)
                return;
            if (!bOverwrite && IsMessageInSession())
                return;
            HttpContext.Current.Session[SESSION_KEY_LAST_HEADER_INFO] = new SiteHeaderInfo(strMessage, infoType) { Title = strTitle };
        }

        public static SiteHeaderInfo GetSessionMessage()
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null)
                return null;
            return HttpContext.Current.Session[SESSION_KEY_LAST_HEADER_INFO] as SiteHeaderInfo;
        }

        public static void GetMessageFromSession(ref string strText, ref PageHeaderInfoType textType)
        {
            SiteHeaderInfo info = GetSessionMessage();
            if (info == null)
                return;
            strText = info.Text;
            textType = info.InfoType;
        }

        public static bool IsMessageInSession()
        {
            return GetSessionMessage() != null;
        }

        public static string GetMessageInSession()
        {
            SiteHeaderInfo info = GetSessionMessage();
            return info == null ? null : info.Text;
        }

        public static void ClearMessageInSession()
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
                HttpContext.Current.Session.Remove(SESSION_KEY_LAST_HEADER_INFO);
        }

        /// <summary>
        /// Puts a header into the place holder. With bLookInSession a message saved in the
        /// session takes the place of the text given, and is cleared.
        /// </summary>
        public static void DisplaySiteHeader(PlaceHolder phHeader, string strText, Control ctlInformation, PageHeaderInfoType textType, bool bLookInSession, PageHeaderDisplayType displayType, Image pageIcon, string strPageIconPath, string strPageIconTooltip, string strTitle)
        {
            if (phHeader == null)
                return;
            if (bLookInSession)
            {
                SiteHeaderInfo info = GetSessionMessage();
                if (info != null)
                {
                    strText = info.Text;
                    textType = info.InfoType;
                    strTitle = info.Title ?? strTitle;
                    ClearMessageInSession();
                }
            }

            HeaderControl header = new HeaderControl();
            header.ID = "m_siteHeader";
            header.SetHeader(strText, textType, strTitle);
            header.DisplayType = displayType;
            header.InformationControl = ctlInformation;
            header.InfoHeaderRequired = ctlInformation != null;
            header.PageIcon = pageIcon;
            header.PageIconPath = strPageIconPath;
            header.PageIconTooltip = strPageIconTooltip;
            phHeader.Controls.Clear();
            phHeader.Controls.Add(header);
        }

        private static HeaderControl FindHeader(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                if (control is HeaderControl)
                    return (HeaderControl)control;
                HeaderControl header = FindHeader(control);
                if (header != null)
                    return header;
            }
            return null;
        }

        #endregion

        #region rendering

        protected override void CreateChildControls()
        {
            Controls.Clear();
            if (InformationControl != null)
                Controls.Add(InformationControl);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The class tells the type; a CssClass set on the control is added to it.
            string strCssClass = CssClass;
            CssClass = "";
            base.AddAttributesToRender(writer);
            CssClass = strCssClass;
            writer.AddAttribute(HtmlTextWriterAttribute.Class, ("pageHeader pageHeader" + InfoType + " pageHeader" + DisplayType + " " + strCssClass).Trim());
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            string strIconUrl = PageIcon != null ? PageIcon.ImageUrl : PageIconPath;
            if (!String.IsNullOrEmpty(strIconUrl))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveClientUrl(strIconUrl));
                writer.AddAttribute(HtmlTextWriterAttribute.Alt, PageIconTooltip ?? "");
                writer.AddAttribute(HtmlTextWriterAttribute.Title, PageIconTooltip ?? "");
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "pageHeaderIcon");
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
            }
            if (!String.IsNullOrEmpty(Title))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "pageHeaderTitle");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.WriteEncodedText(Title);
                writer.RenderEndTag();
            }
            // The messages carry their own markup (links, line breaks), so the text is written
            // as it is.
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "pageHeaderText");
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.Write(Text);
            writer.RenderEndTag();
            if (InfoHeaderRequired)
                RenderChildren(writer);
        }

        #endregion
    }
}
