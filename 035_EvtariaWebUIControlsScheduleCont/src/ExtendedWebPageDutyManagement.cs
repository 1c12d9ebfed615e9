using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.Web.UI.Controls.DropDownMenu;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
  /// <summary>
  /// Duty management page of the extended schedule control. Its week view is an
  /// ExtendedDutyWebControl, which places the account selection itself, and its page menu takes
  /// the place of the bottom menu. The client scripts on account cells and duties name their
  /// elements by server ID; once the page is built they are given the client IDs, which differ
  /// inside naming containers such as master pages.
  /// </summary>
  public class ExtendedWebPageDutyManagement : WebPageDutyManagement
  {
    #region private fields
    private DDMenuControl m_ExtendedPageMenu = null;
    private string m_strMenuDropDownImageUrl = "";
    private string m_strCssAccountSelectionColumn = "";
    private string m_strCssMenuDropDownColumn = "";
    private string m_strCssMenuDropDown = "";
    private Control m_AccountControl = null;
    #endregion

    #region ctor
    public ExtendedWebPageDutyManagement(string strImageUrlHeaderBackground, string strCalendarSkinId, Color colorLinkColorCalendar)
      : base(strImageUrlHeaderBackground, strCalendarSkinId, colorLinkColorCalendar)
    {
      m_DutyControl = new ExtendedDutyWebControl(strImageUrlHeaderBackground, strCalendarSkinId, colorLinkColorCalendar);
      m_DutyControl.TimeZoneDatabase = TimeZoneDatabase;
      m_DutyControl.TimeZoneDisplay = TimeZoneDisplay;
      m_DutyControl.PageDutyManagement = this;
    }
    #endregion

    #region properties
    public DDMenuControl ExtendedPageMenu
    {
      get { return m_ExtendedPageMenu; }
      set { m_ExtendedPageMenu = value; }
    }

    public string MenuDropDownImageUrl
    {
      get { return m_strMenuDropDownImageUrl; }
      set { m_strMenuDropDownImageUrl = value; }
    }

    public string CssAccountSelectionColumn
    {
      get { return m_strCssAccountSelectionColumn; }
      set { m_strCssAccountSelectionColumn = value; }
    }

    public string CssMenuDropDownColumn
    {
      get { return m_strCssMenuDropDownColumn; }
      set { m_strCssMenuDropDownColumn = value; }
    }

    public string CssMenuDropDown
    {
      get { return m_strCssMenuDropDown; }
      set { m_strCssMenuDropDown = value; }
    }

    /// <summary>
    /// The account selection last built; set to null to have the next call build it anew.
    /// </summary>
    public Control AccountControl
    {
      get { return m_AccountControl; }
      set { m_AccountControl = value; }
    }
    #endregion

    #region public methods
    public Control DoGetAccountControl()
    {
      if (m_AccountControl == null)
      {
        m_AccountControl = GetAccountControl();
        if (!string.IsNullOrEmpty(m_strCssAccountSelectionColumn) && m_AccountControl is WebControl)
          (m_AccountControl as WebControl).CssClass = m_strCssAccountSelectionColumn;
      }
      return m_AccountControl;
    }

    public override Control ToWebControl()
    {
      Table tablePage = (Table)base.ToWebControl();

      if (m_ExtendedPageMenu != null)
      {
        // The last row holds the bottom menu.
        TableCell cellMenu = tablePage.Rows[tablePage.Rows.Count - 1].Cells[0];
        cellMenu.Controls.Clear();
        if (!string.IsNullOrEmpty(m_strCssMenuDropDownColumn))
          cellMenu.CssClass = m_strCssMenuDropDownColumn;
        if (!string.IsNullOrEmpty(m_strMenuDropDownImageUrl))
          m_ExtendedPageMenu.SubmenuExpandIcon = m_strMenuDropDownImageUrl;

        Panel panelMenu = new Panel();
        panelMenu.CssClass = m_strCssMenuDropDown;
        panelMenu.Controls.Add(m_ExtendedPageMenu);
        cellMenu.Controls.Add(panelMenu);
      }

      return tablePage;
    }

    /// <summary>
    /// Called once the schedule control's tree is complete.
    /// </summary>
    public void ProcessAccountCellAttributes()
    {
      if (m_AccountControl != null)
        ProcessAttributes(m_AccountControl, "onmousedown");
    }

    /// <summary>
    /// Called for each duty block while the week view is pre-rendered.
    /// </summary>
    public void PreRenderDuty(DutyAccountWebCrtlInfo dutyInfo)
    {
      if (dutyInfo.WebControl != null)
        ReplaceIDs(dutyInfo.WebControl, "onmouseover", "onmouseout");
    }
    #endregion

    #region private methods
    private static void ProcessAttributes(Control control, string strAttribute)
    {
      if (control is WebControl)
        ReplaceIDs(control as WebControl, strAttribute);
      foreach (Control child in control.Controls)
        ProcessAttributes(child, strAttribute);
    }

    /// <summary>
    /// Each quoted name in the attributes that is the ID of a control of the same naming
    /// container is replaced by that control's client ID.
    /// </summary>
    private static void ReplaceIDs(WebControl control, params string[] astrAttributes)
    {
      Control container = control.NamingContainer;
      if (container == null)
        return;
      foreach (string strAttribute in astrAttributes)
      {
        string strScript = control.Attributes[strAttribute];
        if (string.IsNullOrEmpty(strScript))
          continue;
        control.Attributes[strAttribute] = Regex.Replace(strScript, "'([A-Za-z_][A-Za-z0-9_]*)'", match =>
        {
          Control target = match.Groups[1].Value == control.ID ? control : container.FindControl(match.Groups[1].Value);
          return target == null ? match.Value : "'" + target.ClientID + "'";
        });
      }
    }
    #endregion
  }
}
