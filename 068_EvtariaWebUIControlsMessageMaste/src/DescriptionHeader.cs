/*
 * Builds the header block that sits above a message table: a title, an optional auto-refresh
 * checkbox area, optional tag filter links, an optional show-more/show-less button and a paging
 * summary. ToWebControl is the entry point. It fills a nested left-hand table and then appends
 * cells to a single main row, calling GetWebControlShowDetailsToggleButton and
 * GetWebControlPagingInfos for the cells on the right. Properties set before that call decide
 * which parts appear, and the RederCustomInfos event lets a caller add one control under the
 * paging figures. The checkbox state comes from the posted form and, when
 * UseAutoRefreshFromSession is on, from the session.
 */
using Evtaria.Web.Helper;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.MessageMasterTable
{
  public class DescriptionHeader
  {
    #region Delegates

    /// <summary>
    /// A handler returns the control to show below the paging lines, or null to add no row.
    /// </summary>
    public delegate Control CustomInformationRenderHandler();

    public delegate Control AddAutoRefreshDelegate(CheckBox chkAutoRefresh);

    /// <summary>
    /// Raised once per GetWebControlPagingInfos call, so only when PagingVisible is true. With
    /// several subscribers, the multicast call returns only the last handler's control.
    /// </summary>
    public event CustomInformationRenderHandler RederCustomInfos;

    #endregion

    #region Enums

    /// <summary>
    /// Flag values are powers of two so they can be combined with |. For example, ItemCount |
    /// PageRange = 6 shows the total count and the page line but not the item range. None yields an
    /// empty paging table, which still receives any custom info row.
    /// </summary>
    public enum PagingInformations
    {
      None = 0,
      ItemRange = 1,
      ItemCount = 2,
      PageRange = 4,
    }

    #endregion

    #region Constants

    private const string CSS_CLASS_TABLE = "TitleTable";
    private const string CSS_CLASS_TITLE = "TitleCell";
    private const string CSS_CLASS_TITLE_TAGS = "TitleTagCell";
    private const string CSS_CLASS_TITLE_TAGS_LINK = "TitleTagLink";
    private const string CSS_CLASS_TITLE_TAGS_LINK_SELECTED = "TitleSelectedTagLink";
    private const string CSS_CLASS_REFRESH_TABLE = "AutoRefreshTable";
    private const string CSS_CLASS_REFRESH_CELL = "RefreshCell";
    private const string CSS_CLASS_LEFT_CELL = "LeftCell";
    private const string CSS_CLASS_PAGING_INFO_CELL = "PagingInfoCell";
    private const string CSS_CLASS_REFRESH_CHECKBOX_CELL = "RefreshCheckboxCell";
    private const string CSS_CLASS_REFRESH_PROGRESS_TABLE = "RefreshProgressTable";
    private const string CSS_CLASS_REFRESH_PROGRESS_IMAGE = "RefreshProgressImage";
    private const string CSS_CLASS_REFRESH_CONTROL_INFO_TABLE = "RefreshControlInfoTable";
    private const string CSS_CLASS_TABLE_PAGING_INFOS = "PagingInfoTable";

    /// <summary>
    /// Default client IDs. ToWebControl appends the table ID to the content, progress and
    /// control-info IDs; the checkbox and counter IDs are used as they stand.
    /// </summary>
    private const string ID_REFRESH_PROGRESS = "ID_REFRESH_PROGRESS";
    private const string ID_REFRESH_CONTROLINFORMATION = "ID_REFRESH_CONTROLINFORMATION";
    private const string ID_REFRESH_COUNTER = "ID_REFRESH_COUNTER";
    private const string ID_REFRESH_CONTENT = "ID_REFRESH_CONTENT";
    private const string ID_AUTOREFRESH_CHECKBOX = "ID_AUTOREFRESH_CHECKBOX";

    private const string REQUEST_PARAM_TAG = "Tag";

    #endregion

    #region Private Members

    private bool m_bPagingVisible = true;
    private string m_strTitle = "";
    private string m_strTooltip = "";
    private string m_strTooltipHeader = "";
    private bool m_bIsActive = false;
    /// <summary>
    /// The default is 2 | 1 | 4 = 7, which shows all three paging lines.
    /// </summary>
    private PagingInformations m_PagingInfos = PagingInformations.ItemCount | PagingInformations.ItemRange | PagingInformations.PageRange;
    private string m_strCssClass = CSS_CLASS_TABLE;
    private string m_strCssClassTitle = CSS_CLASS_TITLE;
    private string m_strAutoRefreshContentID = ID_REFRESH_CONTENT;
    private string m_strAutoRefreshProgressID = ID_REFRESH_PROGRESS;
    private string m_strAutoRefreshControlInfoID = ID_REFRESH_CONTROLINFORMATION;
    private string m_strAutoRefreshCheckboxID = ID_AUTOREFRESH_CHECKBOX;
    private string m_strAutoRefreshCounterID = ID_REFRESH_COUNTER;
    private bool m_bRenderAutoRefresh = false;
    private string m_strTitleID = "";
    /// <summary>
    /// Resolved for each new instance from an embedded web resource through WebResourceHelper;
    /// AutoRefreshCounterImageUrl can replace it before rendering.
    /// </summary>
    private string m_strAutoRefreshCounterImageUrl = WebResourceHelper.GetInstance().GetWebResourceUrl("images.refresh_animated.gif");

    public bool UseAutoRefreshFromSession { get; set; }
    /// <summary>
    /// When non-empty, this forms the session key instead of the table ID. For example, "Inbox"
    /// gives "AUTOREFRESH_Inbox", so headers that set the same value share one stored checkbox
    /// state.
    /// </summary>
    public string AutoRefreshID { get; set; }

    #endregion

    #region Properties

    public bool PagingVisible { set { this.m_bPagingVisible = value; } get { return this.m_bPagingVisible; } }
    public string Title { set { this.m_strTitle = value; } get { return this.m_strTitle; } }
    public string Tooltip { set { this.m_strTooltip = value; } get { return this.m_strTooltip; } }
    public string TooltipHeader { set { this.m_strTooltipHeader = value; } get { return this.m_strTooltipHeader; } }
    public bool IsActive { set { this.m_bIsActive = value; } get { return this.m_bIsActive; } }
    public PagingInformations PagingInfos { set { this.m_PagingInfos = value; } get { return this.m_PagingInfos; } }
    public string CssClass { set { this.m_strCssClass = value; } get { return this.m_strCssClass; } }
    public string CssClassTitle { set { this.m_strCssClassTitle = value; } get { return this.m_strCssClassTitle; } }
    /// <summary>
    /// These read-only IDs reflect the table-ID suffix only after ToWebControl has run.
    /// GetWebControlPagingInfos reads the content ID after that suffix is added.
    /// </summary>
    public string AutoRefreshContentID { get { return this.m_strAutoRefreshContentID; } }
    public string AutoRefreshProgressID { get { return this.m_strAutoRefreshProgressID; } }
    public string AutoRefreshControlInfoID { get { return this.m_strAutoRefreshControlInfoID; } }
    public string AutoRefreshCheckboxID { get { return this.m_strAutoRefreshCheckboxID; } }
    public string AutoRefreshCounterID { get { return this.m_strAutoRefreshCounterID; } }
    public bool RenderAutoRefresh { set { this.m_bRenderAutoRefresh = value; } get { return this.m_bRenderAutoRefresh; } }
    /// <summary>
    /// When true, the auto-refresh block is rendered even if RenderAutoRefresh is false.
    /// StandardPostbackAutoRefreshClientFunction is then filled with the page's postback script for
    /// the checkbox.
    /// </summary>
    public bool UseStandardPostbackAutoRefresh { set; get; }
    public string StandardPostbackAutoRefreshClientFunction { set; get; }
    public AddAutoRefreshDelegate AddAutoRefresh { set; get; }
    /// <summary>
    /// Set by ToWebControl to the checkbox it creates. It stays as it was when neither auto-refresh
    /// option is on.
    /// </summary>
    public CheckBox AutoRefreshCheckBox { get; set; }

    public string TitleID
    {
      get
      {
        return this.m_strTitleID;
      }
      set
      {
        this.m_strTitleID = value;
      }
    }

    public string AutoRefreshCounterImageUrl
    {
      get
      {
        return this.m_strAutoRefreshCounterImageUrl;
      }
      set
      {
        this.m_strAutoRefreshCounterImageUrl = value;
      }
    }

    #endregion

    /// <summary>
    /// Renders with no tag list and no selected tag. If TagsDictionary is set, its tags are still
    /// shown.
    /// </summary>
    public Control ToWebControl(Database.DataPaging pagingInformation, string strTableID, bool bAutoRefreshActive)
    {
      return this.ToWebControl(pagingInformation, strTableID, bAutoRefreshActive, null, null);
    }

    /// <summary>
    /// When non-null, this replaces the listTags argument as the tag source. A non-negative value
    /// renders the key as a link, and a negative value renders it as an orange label.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, int> TagsDictionary { set; get; }
    public bool HideTagAll { set; get; }
    public bool ShowDetailsToggleButton { set; get; }
    /// <summary>
    /// True only when the MMTaskMode request parameter equals "moreTicketDetails" exactly (ordinal,
    /// case-sensitive). A missing or empty parameter gives false.
    /// </summary>
    public bool IsShowingMore {
      get {
        string paramValue = WebIOHelper.GetInstance().GetRequestParamString(RequestParam.ReqParams.MMTaskMode);
        if (string.IsNullOrEmpty(paramValue) == false && paramValue.Equals(PARAMETER_TASK_VALUE_MORE_TICKET_DETAILS) == true)
          return true;
        return false;
      }
    }
    public string ShowMoreImageUrl { set; get; }
    public string ShowMoreText { set; get; }
    public string ShowLessImageUrl { set; get; }
    public string ShowLessText { set; get; }

    public const string PARAMETER_TASK_VALUE_MORE_TICKET_DETAILS = "moreTicketDetails";

    /// <summary>
    /// Returns a one-row table. The first cell holds the title, the auto-refresh area and the tags,
    /// stacked as rows of tableLeftMain. The optional toggle button comes next, and the last cell
    /// holds the paging information. The auto-refresh area appears before the tags, so changing the
    /// order of the blocks below changes the layout.
    /// </summary>
    public Control ToWebControl(Database.DataPaging pagingInformation, string strTableID, bool bAutoRefreshActive, System.Collections.Generic.List<string> listTags, string strSelectedTag)
    {
      // The suffix keeps these element IDs distinct when several tables render on one page. For
      // example, table ID "T1" gives "ID_REFRESH_PROGRESST1".
      this.m_strAutoRefreshContentID += strTableID;
      this.m_strAutoRefreshProgressID += strTableID;
      this.m_strAutoRefreshControlInfoID += strTableID;

      long lCurrentPage = pagingInformation.PageIndex;

      Table tableResult = new Table();
      tableResult.CellSpacing = 3;
      tableResult.CellPadding = 0;
      tableResult.CssClass = this.CssClass;

      TableRow rowMain = new TableRow();
      int iCount = 0;

      System.Web.UI.WebControls.Table tableLeftMain = new Table();
      tableLeftMain.CellSpacing = 0;
      tableLeftMain.CellPadding = 0;

      TableRow rowNew = null;

      rowNew = new TableRow();
      rowNew.Cells.Add(new TableCell());
      // Throughout the method, iCount is the index of the cell just added, so the following lines
      // configure that cell.
      iCount = rowNew.Cells.Count - 1;

      Label labelCaption = new Label();
      labelCaption.Text = this.Title;
      labelCaption.ToolTip = this.Tooltip;
      // TooltipHeader is not shown as text; it is emitted as the label's lang attribute next to
      // the tooltip.
      labelCaption.Attributes.Add("lang", this.TooltipHeader);
      rowNew.Cells[iCount].Controls.Add(labelCaption);
      rowNew.Cells[iCount].ID = this.TitleID;
      rowNew.Cells[iCount].CssClass = this.CssClassTitle;

      tableLeftMain.Rows.Add(rowNew);

      // The auto-refresh block has three stacked rows: the checkbox, a hidden progress indicator
      // and a hidden countdown line.
      if (this.RenderAutoRefresh == true || this.UseStandardPostbackAutoRefresh == true)
      {
        Table tableAutoRefresh = new Table();
        tableAutoRefresh.CssClass = CSS_CLASS_REFRESH_TABLE;
        tableAutoRefresh.CellSpacing = 0;
        tableAutoRefresh.CellPadding = 0;

        TableRow rowAutoRefresh = null;

        System.Web.UI.WebControls.CheckBox chkAutoRefresh = null;
        // Both branches build the same checkbox. The postback branch also stores the script from
        // GetPostBackEventReference, so client code can post back as if the checkbox had fired.
        if (this.RenderAutoRefresh == true)
        {
          CheckBox chk = new CheckBox();
          this.AutoRefreshCheckBox = chk;
          chkAutoRefresh = chk;
          chk.ID = this.AutoRefreshCheckboxID;
          chk.Text = StringTable.AUTOREFRESH_ENABLE;
          chk.Checked = bAutoRefreshActive;
        }
        else
        {
          CheckBox chk = new CheckBox();
          this.AutoRefreshCheckBox = chk;
          chkAutoRefresh = chk;
          chk.ID = this.AutoRefreshCheckboxID;
          chk.Text = StringTable.AUTOREFRESH_ENABLE;
          chk.Checked = bAutoRefreshActive;
          System.Web.UI.Page pageCurrent = HttpContext.Current.CurrentHandler as System.Web.UI.Page;
          this.StandardPostbackAutoRefreshClientFunction = pageCurrent.GetPostBackEventReference(chk, "");
          chkAutoRefresh = chk;
        }
        // This explicit cast throws InvalidCastException if the current handler is not a Page; a
        // null handler passes through and skips the postback and session steps.
        System.Web.UI.Page page = (System.Web.UI.Page)HttpContext.Current.Handler;
        if (page != null && page.IsPostBack == true)
        {
          // Browsers post "on" for a checked checkbox that has no value attribute and omit
          // unchecked boxes. A missing field therefore keeps the value taken from
          // bAutoRefreshActive.
          string strCheckState = page.Request.Form[this.AutoRefreshCheckboxID];
          if (strCheckState != null)
          {
            chkAutoRefresh.Checked = strCheckState.Equals("on");
          }
        }
        // The key is "AUTOREFRESH_" plus AutoRefreshID when that is set, otherwise plus the table
        // ID.
        string strSessionKey;
        if (string.IsNullOrEmpty(AutoRefreshID) == false)
        {
          strSessionKey = "AUTOREFRESH_" + AutoRefreshID;
        }
        else
        {
          strSessionKey = "AUTOREFRESH_" + strTableID;
        }
        bool bIsChecked = bAutoRefreshActive;
        // With session persistence on, a postback writes the checkbox state (absent means unchecked)
        // to the session, and a first load reads it back. So the setting survives across page visits for
        // the same session key.
        if (this.UseAutoRefreshFromSession == true && 
          page != null)
        {
          if (page.IsPostBack == true)
          {
            string strCheckState = page.Request.Form[this.AutoRefreshCheckboxID];
            bIsChecked = strCheckState != null && strCheckState.Equals("on");
            HttpContext.Current.Session[strSessionKey] = bIsChecked;
          }
          else
          {
            if (HttpContext.Current.Session[strSessionKey] != null)
            {
              // The cast assumes the session entry is a bool, which is what the postback branch
              // stores.
              bIsChecked = (bool)HttpContext.Current.Session[strSessionKey];
            }
          }
          // This runs after the form check above, so with session persistence on, it overrides
          // that result.
          chkAutoRefresh.Checked = bIsChecked;
        }

        rowAutoRefresh = new TableRow();
        rowAutoRefresh.Cells.Add(new TableCell());
        iCount = rowAutoRefresh.Cells.Count - 1;
        rowAutoRefresh.Cells[iCount].Controls.Add(chkAutoRefresh);
        rowAutoRefresh.Cells[iCount].CssClass = CSS_CLASS_REFRESH_CHECKBOX_CELL;
        tableAutoRefresh.Rows.Add(rowAutoRefresh);

        // The progress table is rendered with display:none and the suffixed progress ID, so it is
        // in the markup but hidden when the page loads.
        Table tableProcess = new Table();
        tableProcess.ID = this.AutoRefreshProgressID;
        tableProcess.Style.Add(HtmlTextWriterStyle.Display, "none");
        tableProcess.CssClass = CSS_CLASS_REFRESH_PROGRESS_TABLE;
        tableProcess.CellSpacing = 0;
        tableProcess.CellPadding = 0;
        TableRow rowProcessInfo = new TableRow();
        Image imgAnimation = new Image();
        imgAnimation.ImageUrl = this.AutoRefreshCounterImageUrl;
        imgAnimation.CssClass = CSS_CLASS_REFRESH_PROGRESS_IMAGE;
        rowProcessInfo.Cells.Add(new TableCell());
        iCount = rowProcessInfo.Cells.Count - 1;
        rowProcessInfo.Cells[iCount].Controls.Add(imgAnimation);
        rowProcessInfo.Cells.Add(new TableCell());
        iCount = rowProcessInfo.Cells.Count - 1;
        rowProcessInfo.Cells[iCount].Controls.Add(new System.Web.UI.LiteralControl(StringTable.AUTOREFRESH_REFRESHING));
        rowProcessInfo.Cells[iCount].Style.Add(HtmlTextWriterStyle.PaddingLeft, "3px");

        tableProcess.Rows.Add(rowProcessInfo);
        rowAutoRefresh = new TableRow();
        rowAutoRefresh.Cells.Add(new TableCell());
        iCount = rowAutoRefresh.Cells.Count - 1;
        rowAutoRefresh.Cells[iCount].Controls.Add(tableProcess);
        tableAutoRefresh.Rows.Add(rowAutoRefresh);

        // The countdown line reads as "refresh in", then an empty counter cell, then "seconds".
        // The counter cell carries AutoRefreshCounterID and holds no content at render time. The
        // whole table starts hidden under the suffixed control-info ID.
        Table tableControlInformation = new Table();
        tableControlInformation.CssClass = CSS_CLASS_REFRESH_CONTROL_INFO_TABLE;
        tableControlInformation.ID = this.AutoRefreshControlInfoID;
        tableControlInformation.Style.Add(HtmlTextWriterStyle.Display, "none");
        tableControlInformation.CellSpacing = 0;
        tableControlInformation.CellPadding = 0;
        TableRow rowControlInformation = new TableRow();
        rowControlInformation.Cells.Add(new TableCell());
        iCount = rowControlInformation.Cells.Count - 1;
        rowControlInformation.Cells[iCount].Controls.Add(new System.Web.UI.LiteralControl(StringTable.AUTOREFRESH_REFRESH_IN));
        rowControlInformation.Cells.Add(new TableCell());
        iCount = rowControlInformation.Cells.Count - 1;
        rowControlInformation.Cells[iCount].ID = this.AutoRefreshCounterID;
        rowControlInformation.Cells.Add(new TableCell());
        iCount = rowControlInformation.Cells.Count - 1;
        rowControlInformation.Cells[iCount].Controls.Add(new System.Web.UI.LiteralControl(StringTable.AUTOREFRESH_SECONDS));
        tableControlInformation.Rows.Add(rowControlInformation);
        rowAutoRefresh = new TableRow();
        rowAutoRefresh.Cells.Add(new TableCell());
        iCount = rowAutoRefresh.Cells.Count - 1;
        rowAutoRefresh.Cells[iCount].Controls.Add(tableControlInformation);
        tableAutoRefresh.Rows.Add(rowAutoRefresh);

        rowNew = new TableRow();
        rowNew.Cells.Add(new TableCell());
        iCount = rowNew.Cells.Count - 1;
        rowNew.Cells[iCount].Controls.Add(tableAutoRefresh);
        rowNew.Cells[iCount].CssClass = CSS_CLASS_REFRESH_CELL;

        tableLeftMain.Rows.Add(rowNew);
      }

      // There are two tag modes. Without TagsDictionary, every entry of listTags becomes a link.
      // With it, keys are shown and negative values turn a key into plain text. Both modes add the
      // left cell even when no tag row is built.
      if (this.TagsDictionary == null)
      {
        if (listTags != null && listTags.Count > 0)
        {
          rowNew = new TableRow();
          rowNew.Cells.Add(new TableCell());
          iCount = rowNew.Cells.Count - 1;
          
          if (HideTagAll == false)
          {
            System.Web.UI.WebControls.HyperLink linkAll = new System.Web.UI.WebControls.HyperLink();
            linkAll.Text = StringTable.TAGS_ALL;
            // The "All" link is the current URL with MMShadowedIDs removed. It is styled as
            // selected when strSelectedTag is null or empty.
            linkAll.NavigateUrl = WebIOHelper.GetInstance().RemoveRequestParamsFromActualUrl(new RequestParam.ReqParams[] { RequestParam.ReqParams.MMShadowedIDs });
            linkAll.CssClass = string.IsNullOrEmpty(strSelectedTag) ? CSS_CLASS_TITLE_TAGS_LINK_SELECTED : CSS_CLASS_TITLE_TAGS_LINK;
            rowNew.Cells[iCount].Controls.Add(linkAll);
          }
          rowNew.Cells[iCount].CssClass = CSS_CLASS_TITLE_TAGS;

          foreach (string strTag in listTags)
          {
            // A space literal precedes each tag so adjacent links do not run together.
            rowNew.Cells[iCount].Controls.Add(new System.Web.UI.LiteralControl(" "));

            System.Web.UI.WebControls.HyperLink linkTag = new System.Web.UI.WebControls.HyperLink();
            linkTag.Text = strTag;
            // Each link is the current URL with MMShadowedIDs set to the tag. It is marked
            // selected only on an exact, case-sensitive match with strSelectedTag.
            linkTag.NavigateUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.MMShadowedIDs, strTag);
            linkTag.CssClass = strTag.Equals(strSelectedTag) ? CSS_CLASS_TITLE_TAGS_LINK_SELECTED : CSS_CLASS_TITLE_TAGS_LINK;
          
            rowNew.Cells[iCount].Controls.Add(linkTag);
          }

          tableLeftMain.Rows.Add(rowNew);
        }
        rowMain.Cells.Add(new TableCell());
        iCount = rowMain.Cells.Count - 1;
        rowMain.Cells[iCount].Controls.Add(tableLeftMain);
        rowMain.Cells[iCount].CssClass = CSS_CLASS_LEFT_CELL;
      }
      else
      {
        // An empty dictionary produces no tag row, but the left cell is still added below.
        if (this.TagsDictionary.Keys.Count > 0)
        {
          rowNew = new TableRow();
          rowNew.Cells.Add(new TableCell()
          {
            CssClass = CSS_CLASS_TITLE_TAGS
          });
          iCount = rowNew.Cells.Count - 1;

          if (HideTagAll == false)
          {
            System.Web.UI.WebControls.HyperLink linkAll = new System.Web.UI.WebControls.HyperLink();
            linkAll.Text = StringTable.TAGS_ALL;
            linkAll.NavigateUrl = WebIOHelper.GetInstance().RemoveRequestParamsFromActualUrl(new RequestParam.ReqParams[] { RequestParam.ReqParams.MMShadowedIDs });
            linkAll.CssClass = string.IsNullOrEmpty(strSelectedTag) ? CSS_CLASS_TITLE_TAGS_LINK_SELECTED : CSS_CLASS_TITLE_TAGS_LINK;
            // In dictionary mode, each link URL is also passed through GetCompiledRequestUrl with
            // the "MMTablePost" key and the plain URL as its argument.
            linkAll.NavigateUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl("MMTablePost", new object[] { linkAll.NavigateUrl });
            rowNew.Cells[iCount].Controls.Add(linkAll);
          }
          foreach (string strTag in this.TagsDictionary.Keys)
          {
            rowNew.Cells[iCount].Controls.Add(new System.Web.UI.LiteralControl(" "));

            // For example, {"Open": 3, "Closed": -1} renders "Open" as a link and "Closed" as an
            // orange label. The keys appear in the dictionary's enumeration order.
            if (this.TagsDictionary[strTag] >= 0)
            {
              System.Web.UI.WebControls.HyperLink linkTag = new System.Web.UI.WebControls.HyperLink();
              linkTag.Text = strTag;
              linkTag.NavigateUrl = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.MMShadowedIDs, strTag);
              linkTag.CssClass = strTag.Equals(strSelectedTag) ? CSS_CLASS_TITLE_TAGS_LINK_SELECTED : CSS_CLASS_TITLE_TAGS_LINK;
              linkTag.NavigateUrl = WebIOHelper.GetInstance().GetCompiledRequestUrl("MMTablePost", new object[] { linkTag.NavigateUrl });

              linkTag.Style.Add(HtmlTextWriterStyle.MarginRight, "2px");

              rowNew.Cells[iCount].Controls.Add(linkTag);
            }
            else
            {
              System.Web.UI.WebControls.Label label = new System.Web.UI.WebControls.Label();
              label.Text = strTag;

              label.Style.Add(HtmlTextWriterStyle.Color, "orange");
              label.Style.Add(HtmlTextWriterStyle.MarginRight, "2px");
              rowNew.Cells[iCount].Controls.Add(label);
            }
          }
          tableLeftMain.Rows.Add(rowNew);
        }
        rowMain.Cells.Add(new TableCell());
        iCount = rowMain.Cells.Count - 1;
        rowMain.Cells[iCount].Controls.Add(tableLeftMain);
        rowMain.Cells[iCount].CssClass = CSS_CLASS_LEFT_CELL;
      }

      if (ShowDetailsToggleButton == true)
      {
        rowMain.Cells.Add(new TableCell());
        iCount = rowMain.Cells.Count - 1;
        rowMain.Cells[iCount].Controls.Add(GetWebControlShowDetailsToggleButton());
      }

      // The paging cell is always added, keeping its CSS class in the layout. When PagingVisible
      // is false, it is simply left empty.
      rowMain.Cells.Add(new TableCell());
      iCount = rowMain.Cells.Count - 1;
      if (this.PagingVisible == true)
      {
        rowMain.Cells[iCount].Controls.Add(GetWebControlPagingInfos(pagingInformation, strTableID));
      }
      rowMain.Cells[iCount].CssClass = CSS_CLASS_PAGING_INFO_CELL;

      tableResult.Rows.Add(rowMain);
      return tableResult;
    }

    /// <summary>
    /// Returns a div wrapping a link whose inner div shows either the "more" or the "less" text and
    /// image, depending on IsShowingMore. The link switches the mode: it adds
    /// MMTaskMode=moreTicketDetails to the current URL, or removes MMTaskMode to return. A null
    /// text is rendered as an empty string, and an empty image URL adds no background style.
    /// </summary>
    private Control GetWebControlShowDetailsToggleButton()
    {
      HtmlGenericControl divFooter = new HtmlGenericControl("div");
      divFooter.Attributes.Add("class", "DivFooterButtons_HyperLink");
      HyperLink toggleHyperLink = new HyperLink();
      HtmlGenericControl toggleButtonDiv = new HtmlGenericControl("div");
      toggleButtonDiv.Attributes.Add("class", "DivInnerButtonFormatReversed");
      if (!IsShowingMore)
      {
        toggleButtonDiv.Controls.Add(new LiteralControl(ShowMoreText ?? string.Empty));
        if (!string.IsNullOrEmpty(ShowMoreImageUrl))
        {
          toggleButtonDiv.Style.Add("background-image", string.Format("url('{0}')", ShowMoreImageUrl));
        }
        string url = WebIOHelper.GetInstance().AddRequestParamToExistingUrl(RequestParam.ReqParams.MMTaskMode, PARAMETER_TASK_VALUE_MORE_TICKET_DETAILS);
        toggleHyperLink.NavigateUrl = url;
      }
      else
      {
        toggleButtonDiv.Controls.Add(new LiteralControl(ShowLessText ?? string.Empty));
        if (!string.IsNullOrEmpty(ShowLessImageUrl))
        {
          toggleButtonDiv.Style.Add("background-image", string.Format("url('{0}')", ShowLessImageUrl));
        }
        string url = WebIOHelper.GetInstance().RemoveRequestParamsFromActualUrl(new RequestParam.ReqParams[] { RequestParam.ReqParams.MMTaskMode });
        toggleHyperLink.NavigateUrl = url;
      }
      toggleHyperLink.Controls.Add(toggleButtonDiv);
      divFooter.Controls.Add(toggleHyperLink);
      return divFooter;
    }

    /// <summary>
    /// Builds a table with the suffixed content ID, holding one row per enabled paging flag, in the
    /// order count, item range, page range, followed by the optional custom row. Each row's text
    /// comes from a StringTable format string filled with the paging values.
    /// </summary>
    private Control GetWebControlPagingInfos(Database.DataPaging pagingInformation, string strTableID)
    {
      Table tableResult = new Table();
      tableResult.ID = this.AutoRefreshContentID;
      tableResult.CssClass = CSS_CLASS_TABLE_PAGING_INFOS;
      tableResult.CellSpacing = 0;
      tableResult.CellPadding = 0;

      TableRow row = null;
      int iCount = 0;

      // Each flag is tested with a bitwise AND, so the other flags in the combination do not
      // affect this test.
      if ((this.PagingInfos & PagingInformations.ItemCount) == PagingInformations.ItemCount)
      {
        row = new TableRow();
        row.Cells.Add(new TableCell());
        iCount = row.Cells.Count - 1;
        row.Cells[iCount].Text = String.Format(StringTable.DESCRIPTION_HEADER_ITEM_COUNT, pagingInformation.TotalRecordCount.ToString());
        tableResult.Rows.Add(row);
      }

      if ((this.PagingInfos & PagingInformations.ItemRange) == PagingInformations.ItemRange)
      {
        // The range row is skipped when the start exceeds the end. For example, From 21 and To 40
        // gives a row, while From 1 and To 0 gives none.
        if (pagingInformation.RecordsFrom <= pagingInformation.RecordsTo)
        {
          row = new TableRow();
          row.Cells.Add(new TableCell());
          iCount = row.Cells.Count - 1;
          row.Cells[iCount].Text = String.Format(StringTable.DESCRIPTION_HEADER_ITEM_RANGE, pagingInformation.RecordsFrom.ToString(), pagingInformation.RecordsTo.ToString());
          tableResult.Rows.Add(row);
        }
      }

      if ((this.PagingInfos & PagingInformations.PageRange) == PagingInformations.PageRange)
      {
        // Page indexes are shown one-based. For example, PageIndex 2 with LastPageIndex 4 displays
        // "3" and "5". The row is omitted when the current index is past the last one.
        if (pagingInformation.PageIndex <= pagingInformation.LastPageIndex)
        {
          String sCurrentPage = Convert.ToString(pagingInformation.PageIndex + 1);
          String sLastPage = Convert.ToString(pagingInformation.LastPageIndex + 1);

          row = new TableRow();
          row.Cells.Add(new TableCell());
          iCount = row.Cells.Count - 1;
          row.Cells[iCount].Text = String.Format(StringTable.DESCRIPTION_HEADER_ITEM_PAGERANGE, sCurrentPage, sLastPage);
          tableResult.Rows.Add(row);
        }
      }

      //call event to render custom info
      if (this.RederCustomInfos != null)
      {
        // Invoked without arguments; a null result adds no row.
        Control customInfo = this.RederCustomInfos();
        if (customInfo != null)
        {
          row = new TableRow();
          row.Cells.Add(new TableCell());
          iCount = row.Cells.Count - 1;
          row.Cells[iCount].Controls.Add(customInfo);
          tableResult.Rows.Add(row);
        }
      }
      return tableResult;
    }
  }
}
