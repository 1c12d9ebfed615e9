/*
 * A schedule web control that swaps in extended versions of its page objects and passes extra
 * styling and menu settings through to them. Each page object is built lazily on first use and
 * linked back to this control. When child controls are built, the current page is given the
 * schedule type and ID, handles the web request, and renders into a single child control. Most
 * pass-through properties reach the duty management page, and some reach its duty control, so
 * those objects must be the extended types for the casts to work.
 */
using System;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    public class ExtendedScheduleControl : ScheduleControl
    {
         /*overridden classes*/
        private ExtendedWebPageDutyManagement m_WebPageDutyManagement;
        /// <summary>
        /// Built once on first access, and the constructor reads ImageUrlHeaderBackground,
        /// CalendarSkinId and LinkColorCalendar at that moment. Changing those values after the
        /// first get has no effect on the cached page.
        /// </summary>
        public override WebPageDutyManagement WebPageDutyManagement
        {/*new class relies on an other constructor*/
            get
            {
                if (m_WebPageDutyManagement == null)
                {
                    m_WebPageDutyManagement = new ExtendedWebPageDutyManagement(this.ImageUrlHeaderBackground, this.CalendarSkinId, this.LinkColorCalendar);
                    m_WebPageDutyManagement.ParentScheduleControl = this;

                }
                return m_WebPageDutyManagement;
            }
        }

        /// <summary>
        /// Like the other page getters below, this creates the extended page on first access, sets
        /// its parent to this control, and returns the same instance on every later call.
        /// </summary>
        protected override WebPageScheduleTimespan WebPageScheduleTimespan
        {
            get
            {
                if (m_WebPageScheduleTimespan == null)
                {
                    m_WebPageScheduleTimespan = new ExtendedWebPageScheduleTimespan();
                    m_WebPageScheduleTimespan.ParentScheduleControl = this;
                }
                return m_WebPageScheduleTimespan;
            }
        }

        protected override WebPageScheduleTimeblock WebPageScheduleTimeblock
        {
            get
            {
                if (m_WebPageScheduleTimeblock == null)
                {
                    m_WebPageScheduleTimeblock = new ExtendedWebPageScheduleTimeblock();
                    m_WebPageScheduleTimeblock.ParentScheduleControl = this;
                }
                return m_WebPageScheduleTimeblock;
            }

        }

        protected override WebPageScheduleShiftWork WebPageScheduleShiftWork
        {
            get
            {
                if (m_WebPageScheduleShiftWork == null)
                {
                    m_WebPageScheduleShiftWork = new ExtendedWebPageScheduleShiftWork();
                    m_WebPageScheduleShiftWork.ParentScheduleControl = this;
                }
                return m_WebPageScheduleShiftWork;
            }

        }

        protected override WebPageCopyFill WebPageCopyFill
        {
            get
            {
                if (m_WebPageCopyFill == null)
                {
                    m_WebPageCopyFill = new ExtendedWebPageCopyFill();
                    m_WebPageCopyFill.ParentScheduleControl = this;
                }
                return m_WebPageCopyFill;
            }

        }

        protected override WebPageManageHolidays WebPageManageHolidays
        {
            get
            {
                if (m_WebPageManageHolidays == null)
                {
                    m_WebPageManageHolidays = new ExtendedWebPageManageHolidays();
                    m_WebPageManageHolidays.ParentScheduleControl = this;
                }
                return m_WebPageManageHolidays;
            }

        }

        /*propertyPasser*/
        public Evtaria.Web.UI.Controls.DropDownMenu.DDMenuControl ExtendedPageMenu
        {
            get
            {
                return (this.WebPageDutyManagement as ExtendedWebPageDutyManagement).ExtendedPageMenu;
            }

            set
            {
                (this.WebPageDutyManagement as ExtendedWebPageDutyManagement).ExtendedPageMenu = value;
            }
        }
        public string MenuDropDownImageUrl
        {
            get
            {
                return (this.WebPageDutyManagement as ExtendedWebPageDutyManagement).MenuDropDownImageUrl;
            }

            set
            {
                (this.WebPageDutyManagement as ExtendedWebPageDutyManagement).MenuDropDownImageUrl = value;
            }

        }
        public string CssAccountSelectionColumn
        {
            get
            {
                return (this.WebPageDutyManagement as ExtendedWebPageDutyManagement).CssAccountSelectionColumn;
            }

            set
            {
                (this.WebPageDutyManagement as ExtendedWebPageDutyManagement).CssAccountSelectionColumn = value;
            }

        }

        public string CssMenuDropDownColumn
        {
            get
            {
                return (this.WebPageDutyManagement as ExtendedWebPageDutyManagement).CssMenuDropDownColumn;
            }

            set
            {
                (this.WebPageDutyManagement as ExtendedWebPageDutyManagement).CssMenuDropDownColumn = value;
            }

        }

        public string CssMenuDropDown
        {
            get
            {
                return (this.WebPageDutyManagement as ExtendedWebPageDutyManagement).CssMenuDropDown;
            }

            set
            {
                (this.WebPageDutyManagement as ExtendedWebPageDutyManagement).CssMenuDropDown = value;
            }

        }

        /// <summary>
        /// This property and the others down to CssScheduleContainer need DutyControl to be an
        /// ExtendedDutyWebControl. Otherwise the as-cast gives null and the member access throws
        /// NullReferenceException.
        /// </summary>
        public string CssDateTimePickerCell
        {
            get
            {
                return ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).CssDateTimePickerCell;
            }

            set
            {
                ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).CssDateTimePickerCell = value;
            }

        }

        public string CssAccountSelectionCell
        {
            get
            {
                return ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).CssAccountSelectionCell;
            }

            set
            {
                ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).CssAccountSelectionCell = value;
            }

        }

        public string CssWeekViewCell
        {
            get
            {
                return ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).CssWeekViewCell;
            }

            set
            {
                ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).CssWeekViewCell = value;
            }

        }

        public string CssLeftScheduleColumn
        {
            get
            {
                return ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).CssLeftScheduleColumn;
            }

            set
            {
                ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).CssLeftScheduleColumn = value;
            }

        }

        public string CssRightScheduleColumn
        {
            get
            {
                return ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).CssRightScheduleColumn;
            }

            set
            {
                ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).CssRightScheduleColumn = value;
            }

        }

        public int DutyTimeFrameCellHeight
        {
            get
            {
                return ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).DutyTimeFrameCellHeight;
            }

            set
            {
                ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).DutyTimeFrameCellHeight = value;
            }

        }

        public string CssScheduleContainer
        {
            get
            {
                return ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).CssScheduleContainer;
            }

            set
            {
                ((this.WebPageDutyManagement as ExtendedWebPageDutyManagement).DutyControl as ExtendedDutyWebControl).CssScheduleContainer = value;
            }

        }

        /// <summary>
        /// Passes every argument straight to the base constructor and adds no setup of its own.
        /// </summary>
        public ExtendedScheduleControl(string strConnectionString, int nScheduleID, ScheduleTypes scheduleType) : base(strConnectionString, nScheduleID, scheduleType)
        {
        }

        public ExtendedScheduleControl(string strConnectionString, int nScheduleID, ScheduleTypes scheduleType, string strImageUrlBackground, bool bIncludeDefaultStyleSheet, string strCalendarSkinId, Color colorLinkColorCalendar) : base(strConnectionString, nScheduleID, scheduleType, strImageUrlBackground, bIncludeDefaultStyleSheet, strCalendarSkinId, colorLinkColorCalendar)
        {
        }

        /// <summary>
        /// The body is empty and base.OnLoad is not called, so the base class's load handling does
        /// not run for this control.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
        }

        /// <summary>
        /// The body is empty and base.OnPreRender is not called, so the base class's pre-render
        /// step is skipped.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
        }

        /// <summary>
        /// The body is empty, so the base class's schedule rendering does not run for this control.
        /// </summary>
        protected override void OnScheduleRender(HtmlTextWriter writer)
        {
        }

        /// <summary>
        /// Clearing m_currentControl first makes CreateChildControls call ToWebControl again
        /// instead of reusing the old control. CreateChildControls is called directly rather than
        /// through EnsureChildControls, so the rebuild runs even when child controls were already
        /// created.
        /// </summary>
        public void RecreateChildControls()
        {
            m_currentControl = null;
            CreateChildControls();
        }

        /// <summary>
        /// Builds the page's web control only if none exists yet, so repeated calls keep the first
        /// result.
        /// </summary>
        public override void SetCurrentControl()
        {
            if (m_currentControl == null)
            {
                m_currentControl = this.PageToRender.ToWebControl();
            }
        }

        /// <summary>
        /// Makes the protected EnsureChildControls callable from outside the control.
        /// </summary>
        public void DoEnsureChildControls()
        {
            this.EnsureChildControls();
        }

        /// <summary>
        /// This override is empty, so CreateChildControls calls base.OnChildControlsCreated
        /// directly at its end.
        /// </summary>
        protected override void OnChildControlsCreated()
        {
        }
         
        protected override void CreateChildControls()
        {
            // Clearing the controls first stops a second build, as in RecreateChildControls, from
            // adding a duplicate child control.
            this.Controls.Clear();
            base.CreateChildControls();

            if (this.LeftClickOnly)
            {
                // The script key joins CONTROL_NAME with this instance's hash code, so each
                // instance registers its script at most once per page. The last argument tells
                // ASP.NET to wrap the text in script tags.
                Page.ClientScript.RegisterStartupScript(this.GetType(), CONTROL_NAME + this.GetHashCode().ToString(), "m_bDutyLeftClickOnly = true;", true);
            }

            // Reading .Value throws InvalidOperationException if m_ScheduleType has no value. The
            // type and ID must be set before HandleWebRequest uses them.
            this.PageToRender.ScheduleType = this.m_ScheduleType.Value;
            this.PageToRender.ScheduleID = this.m_nScheduleID;

            if (this.PageToRender is WebPageDutyManagement)
            {
                // The context menu IDs are copied before HandleWebRequest so that request handling
                // and rendering can use them.
                this.WebPageDutyManagement.ContextMenuIDAccounts = m_strContextMenuIDAccounts;
                this.WebPageDutyManagement.ContextMenuIDMultipleAccounts = m_strContextMenuIDMultipleAccounts;
            }
           
            // Request handling may already build m_currentControl, for example through
            // SetCurrentControl. The null check below then skips a second ToWebControl call.
            this.PageToRender.HandleWebRequest();

            if (m_currentControl == null)
            {//otherwise it has already been done during the handling of the webrequest
                this.m_currentControl = this.PageToRender.ToWebControl();

            }

            // ToWebControl may return null, and in that case no child control is added.
            if (this.m_currentControl != null)
            {
                this.Controls.Add(this.m_currentControl);
            }

            if (this.PageToRender is WebPageDutyManagement)
            {
                (this.WebPageDutyManagement as ExtendedWebPageDutyManagement).ProcessAccountCellAttributes();
            }            
       
            // Calls the base class's version directly because this class's own override is empty.
            base.OnChildControlsCreated();
        }
    }
}
