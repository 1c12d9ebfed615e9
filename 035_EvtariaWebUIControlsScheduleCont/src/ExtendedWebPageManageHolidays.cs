/*
 * Replaces the holiday page's save menu with one whose Close item runs LeavePopUpWindowExt in the
 * browser. On a first request it also restores the calendar to the last date kept in the session.
 */
using System;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
  public class ExtendedWebPageManageHolidays : WebPageManageHolidays
  {
    #region ctor
    public ExtendedWebPageManageHolidays()
      : base()
    {
    }
    #endregion

    #region protected methods
    /// <summary>
    /// Builds a new menu on each call with two items: Save, identified by ID_SAVE_BUTTON, and
    /// Close, which runs the leave-popup script.
    /// </summary>
    protected override void InitSaveMenu()
    {
      string strCancelScript = "JavaScript:LeavePopUpWindowExt();";
      m_SaveMenu = new Evtaria.Web.UI.Controls.DropDownMenu.DDMenuControl(false);
      m_SaveMenu.CssID = "menuMessagebox";
      m_SaveMenu.StyleSheetMain =
        "../styles/ddmenuMessagebox.css";
      m_SaveMenu.StyleSheetIE =
        "../styles/ddmenuPageIE.css";
      m_SaveMenu.StyleSheetNonIE =
        "../styles/ddmenuPageNonIE.css";
      m_SaveMenu.MenuItems.Add(new Evtaria.Web.UI.Controls.DropDownMenu.DDMenuItem(Properties.Resources.BUTTON_TEXT_SAVE, ImageUrlSave, ID_SAVE_BUTTON, true));
      m_SaveMenu.MenuItems.Add(new Evtaria.Web.UI.Controls.DropDownMenu.DDMenuItem(Properties.Resources.BUTTON_TEXT_CLOSE, strCancelScript, ImageUrlClose));
      m_SaveMenu.Align = Evtaria.Web.UI.Controls.DropDownMenu.DDMenuControl.MenuAlign.Left;

      // A skin is applied only when MenuSkinID is set. With a null or empty value, the menu keeps
      // the style sheets assigned above.
      if (!string.IsNullOrEmpty(MenuSkinID))
      {
        m_SaveMenu.SkinID = MenuSkinID;
        m_SaveMenu.ApplyStyleSheetSkin(this.Page);
      }
    }

    /// <summary>
    /// Same first-request restore of the calendar month from the session value as the other
    /// extended pages.
    /// </summary>
    protected override void InitCalendarControl()
    {
      base.InitCalendarControl();
      // Remember the last used date
      if (!this.Page.IsPostBack && System.Web.HttpContext.Current.Session["VIEWSTATE_KEY_LAST_DATE"] != null)
        m_Calendar.VisibleDate = (DateTime)System.Web.HttpContext.Current.Session["VIEWSTATE_KEY_LAST_DATE"];
    }
    #endregion
  }
}
