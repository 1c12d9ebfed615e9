using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Web.UI.Controls.MessageMasterTable;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// The title bar above an overview table: its title, the paging information ("x - y of z"),
    /// the choice of records per page, a tag filter and a search box. The choices come back with
    /// the post; a changed number of records per page raises NumRecordsPerPageChanged.
    /// </summary>
    public class TableTitleControl : WebControl, IPostBackDataHandler, IPostBackEventHandler
    {
        public const int DEFAULT_RECORDS_PER_PAGE = 20;
        public static readonly int[] RECORDS_PER_PAGE_CHOICES = new int[] { 10, 20, 50, 100 };

        private const string VIEWSTATE_KEY_TEXT = "Text";
        private const string VIEWSTATE_KEY_RECORDS = "NumRecordsPerPage";
        private const string VIEWSTATE_KEY_TAG = "SelectedTag";
        private const string VIEWSTATE_KEY_TAGS = "TagList";
        private const string VIEWSTATE_KEY_SEARCH = "SearchText";
        private const string VIEWSTATE_KEY_TOTAL = "TotalCount";
        private const string VIEWSTATE_KEY_PAGE_INDEX = "PageIndex";
        private const string VIEWSTATE_KEY_SHOW_PAGING = "ShowPagingInformation";

        private bool m_bNumRecordsChanged = false;
        private bool m_bShowFadingNotification = false;

        public event EventHandler NumRecordsPerPageChanged;
        public event EventHandler AutoRefreshTriggered;

        public TableTitleControl()
            : base(HtmlTextWriterTag.Div)
        {
        }

        #region properties

        public string Text
        {
            get { return ViewState[VIEWSTATE_KEY_TEXT] as string ?? ""; }
            set { ViewState[VIEWSTATE_KEY_TEXT] = value; }
        }

        /// <summary>
        /// Whether the table shows its further rows, set by the page that owns it.
        /// </summary>
        public bool ShowingMore
        {
            get { return ViewState["ShowingMore"] as bool? ?? false; }
            set { ViewState["ShowingMore"] = value; }
        }

        public int NumRecordsPerPage
        {
            get { return ViewState[VIEWSTATE_KEY_RECORDS] == null ? DEFAULT_RECORDS_PER_PAGE : (int)ViewState[VIEWSTATE_KEY_RECORDS]; }
            set { ViewState[VIEWSTATE_KEY_RECORDS] = value; }
        }

        /// <summary>
        /// The tag chosen in the tag filter; empty when all are shown.
        /// </summary>
        public string SelectedTag
        {
            get { return ViewState[VIEWSTATE_KEY_TAG] as string ?? ""; }
            set { ViewState[VIEWSTATE_KEY_TAG] = value; }
        }

        /// <summary>
        /// The tags offered by the tag filter; no tags, no filter.
        /// </summary>
        public string[] TagList
        {
            get { return ViewState[VIEWSTATE_KEY_TAGS] as string[] ?? new string[0]; }
            set { ViewState[VIEWSTATE_KEY_TAGS] = value; }
        }

        public string SearchText
        {
            get { return ViewState[VIEWSTATE_KEY_SEARCH] as string ?? ""; }
            set { ViewState[VIEWSTATE_KEY_SEARCH] = value; }
        }

        public bool ShowPagingInformation
        {
            get { return ViewState[VIEWSTATE_KEY_SHOW_PAGING] == null || (bool)ViewState[VIEWSTATE_KEY_SHOW_PAGING]; }
            set { ViewState[VIEWSTATE_KEY_SHOW_PAGING] = value; }
        }

        public long TotalCount
        {
            get { return ViewState[VIEWSTATE_KEY_TOTAL] == null ? 0 : (long)ViewState[VIEWSTATE_KEY_TOTAL]; }
            private set { ViewState[VIEWSTATE_KEY_TOTAL] = value; }
        }

        public int PageIndex
        {
            get { return ViewState[VIEWSTATE_KEY_PAGE_INDEX] == null ? 0 : (int)ViewState[VIEWSTATE_KEY_PAGE_INDEX]; }
            private set { ViewState[VIEWSTATE_KEY_PAGE_INDEX] = value; }
        }

        #endregion

        #region paging

        public void SetPageSize(GridView gridView)
        {
            gridView.PageSize = NumRecordsPerPage;
        }

        public void SetPageSize(MMTable table)
        {
            table.Paging.MaxRecordsPerPage = NumRecordsPerPage;
        }

        public void UpdatePagingInformation(long lTotalCount, int nPageIndex)
        {
            TotalCount = lTotalCount;
            PageIndex = nPageIndex;
        }

        public void UpdatePagingInformation(int nPageSize, long lTotalCount, int nPageIndex)
        {
            NumRecordsPerPage = nPageSize;
            UpdatePagingInformation(lTotalCount, nPageIndex);
        }

        /// <summary>
        /// Applies the chosen number of records per page and shows the first page again; the
        /// grid is bound to dataSource where one is given.
        /// </summary>
        public void OnChangeNumberOfRecords(GridView gridView, object dataSource)
        {
            SetPageSize(gridView);
            gridView.PageIndex = 0;
            if (dataSource != null && String.IsNullOrEmpty(gridView.DataSourceID))
                gridView.DataSource = dataSource;
            gridView.DataBind();
        }

        public void OnChangeNumberOfRecords(MMTable table)
        {
            SetPageSize(table);
            table.Paging.PageIndex = 0;
        }

        #endregion

        #region post back

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null)
                Page.RegisterRequiresPostBack(this);
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string strRecords = postCollection[UniqueID + "$records"];
            int nRecords;
            if (strRecords != null && int.TryParse(strRecords, out nRecords) && nRecords != NumRecordsPerPage)
            {
                NumRecordsPerPage = nRecords;
                m_bNumRecordsChanged = true;
            }
            string strTag = postCollection[UniqueID + "$tag"];
            if (strTag != null && strTag != (SelectedTag ?? ""))
                m_bTagChanged = true;
            if (strTag != null)
                SelectedTag = strTag;
            if (postCollection[UniqueID + "$search"] != null)
                SearchText = postCollection[UniqueID + "$search"];
            return m_bNumRecordsChanged || m_bTagChanged;
        }

        public void RaisePostDataChangedEvent()
        {
            if (m_bNumRecordsChanged && NumRecordsPerPageChanged != null)
                NumRecordsPerPageChanged(this, EventArgs.Empty);
            if (m_bTagChanged && TagSelected != null)
                TagSelected(SelectedTag);
        }

        private bool m_bTagChanged;

        /// <summary>
        /// A post chose another tag in the tag list (ConfigGallery's OnTagSelected="Overview_TagSelected").
        /// </summary>
        public event Action<string> TagSelected;

        /// <summary>
        /// The page's refresh timer posts back with the argument "refresh".
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument == "refresh" && AutoRefreshTriggered != null)
                AutoRefreshTriggered(this, EventArgs.Empty);
        }

        /// <summary>
        /// A note that the title shows once, on the answer in which ShowFadingNotification was called.
        /// </summary>
        public string FadingNotificationText { get; set; }

        public void ShowFadingNotification()
        {
            m_bShowFadingNotification = true;
        }

        #endregion

        #region rendering

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (String.IsNullOrEmpty(CssClass))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "tableTitle");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "tableTitleText");
            writer.RenderBeginTag(HtmlTextWriterTag.Span);
            writer.Write(Text);
            writer.RenderEndTag();

            if (m_bShowFadingNotification && !String.IsNullOrEmpty(FadingNotificationText))
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "tableTitleNotification");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.WriteEncodedText(FadingNotificationText);
                writer.RenderEndTag();
            }

            if (ShowPagingInformation)
            {
                long lFrom = TotalCount == 0 ? 0 : (long)PageIndex * NumRecordsPerPage + 1;
                long lTo = Math.Min(TotalCount, (long)(PageIndex + 1) * NumRecordsPerPage);
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "tableTitlePaging");
                writer.RenderBeginTag(HtmlTextWriterTag.Span);
                writer.WriteEncodedText(String.Format("{0} - {1} / {2}", lFrom, lTo, TotalCount));
                writer.RenderEndTag();
            }

            string strSubmit = Page == null ? "" : Page.ClientScript.GetPostBackEventReference(this, "");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$records");
            writer.AddAttribute("onchange", strSubmit);
            writer.RenderBeginTag(HtmlTextWriterTag.Select);
            foreach (int nChoice in RECORDS_PER_PAGE_CHOICES)
                RenderOption(writer, nChoice.ToString(), nChoice.ToString(), nChoice == NumRecordsPerPage);
            writer.RenderEndTag();

            if (TagList.Length > 0)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$tag");
                writer.AddAttribute("onchange", strSubmit);
                writer.RenderBeginTag(HtmlTextWriterTag.Select);
                RenderOption(writer, "", "", String.IsNullOrEmpty(SelectedTag));
                foreach (string strTag in TagList)
                    RenderOption(writer, strTag, strTag, strTag == SelectedTag);
                writer.RenderEndTag();
            }

            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID + "$search");
            writer.AddAttribute(HtmlTextWriterAttribute.Value, SearchText);
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }

        private static void RenderOption(HtmlTextWriter writer, string strValue, string strText, bool bSelected)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Value, strValue);
            if (bSelected)
                writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
            writer.RenderBeginTag(HtmlTextWriterTag.Option);
            writer.WriteEncodedText(strText);
            writer.RenderEndTag();
        }

        #endregion
    }
}
