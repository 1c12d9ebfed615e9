using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// The tabs of a details page, its TabHeaderItems written inside it. A click on a tab posts
    /// back its index: NavigateToEvent is raised first (it may cancel), then the tab changes and
    /// NavigatedEvent follows. Below the tabs the current tab's header is shown.
    /// </summary>
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class TabHeader : WebControl, IPostBackEventHandler
    {
        public class NavigateToEventArgs : CancelEventArgs
        {
            public NavigateToEventArgs(int nCurrentIndex, int nNavigationIndex)
            {
                CurrentIndex = nCurrentIndex;
                NavigationIndex = nNavigationIndex;
            }

            public int CurrentIndex { get; private set; }
            public int NavigationIndex { get; private set; }
        }

        public class NavigationEventArgs : EventArgs
        {
            public NavigationEventArgs(int nPreviousIndex, int nNavigationIndex)
            {
                PreviousIndex = nPreviousIndex;
                NavigationIndex = nNavigationIndex;
            }

            public int PreviousIndex { get; private set; }
            public int NavigationIndex { get; private set; }
        }

        public event EventHandler<NavigateToEventArgs> NavigateToEvent;
        public event EventHandler<NavigationEventArgs> NavigatedEvent;

        public TabHeader()
            : base(HtmlTextWriterTag.Div)
        {
        }

        public List<TabHeaderItem> TabHeaderItems
        {
            get { return Controls.OfType<TabHeaderItem>().ToList(); }
        }

        public int SelectedIndex
        {
            get { return ViewState["SelectedIndex"] == null ? 0 : (int)ViewState["SelectedIndex"]; }
            set { ViewState["SelectedIndex"] = value; }
        }

        /// <summary>
        /// The message header of the current tab.
        /// </summary>
        public HeaderControl CurrentHeader
        {
            get
            {
                List<TabHeaderItem> listItems = TabHeaderItems;
                return SelectedIndex < listItems.Count ? listItems[SelectedIndex].Header : null;
            }
        }

        /// <summary>
        /// The IDs (comma separated) of the multi views whose active view follows the selected tab.
        /// </summary>
        public string MultiViewID { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The multi views that follow the tab may come after it in the page.
            Page.InitComplete += (sender, args) => ShowSelectedViews();
        }

        private void ShowSelectedViews()
        {
            foreach (string strID in (MultiViewID ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                MultiView multiView = NamingContainer.FindControl(strID.Trim()) as MultiView;
                if (multiView != null && SelectedIndex < multiView.Views.Count)
                    multiView.ActiveViewIndex = SelectedIndex;
            }
        }

        #region navigation

        /// <summary>
        /// Goes to the tab; false when a NavigateToEvent handler cancelled or the index is out of
        /// range.
        /// </summary>
        public bool NavigateTo(int nIndex)
        {
            if (nIndex < 0 || nIndex >= TabHeaderItems.Count)
                return false;
            int nPrevious = SelectedIndex;
            NavigateToEventArgs args = new NavigateToEventArgs(nPrevious, nIndex);
            if (NavigateToEvent != null)
                NavigateToEvent(this, args);
            if (args.Cancel)
                return false;
            SelectedIndex = nIndex;
            ShowSelectedViews();
            if (NavigatedEvent != null)
                NavigatedEvent(this, new NavigationEventArgs(nPrevious, nIndex));
            return true;
        }

        public bool NavigateNext()
        {
            return NavigateStep(1);
        }

        public bool NavigatePrevious()
        {
            return NavigateStep(-1);
        }

        /// <summary>
        /// Goes to the next shown and enabled tab in the direction.
        /// </summary>
        private bool NavigateStep(int nStep)
        {
            List<TabHeaderItem> listItems = TabHeaderItems;
            for (int i = SelectedIndex + nStep; i >= 0 && i < listItems.Count; i += nStep)
            {
                if (listItems[i].Visible && listItems[i].Enabled)
                    return NavigateTo(i);
            }
            return false;
        }

        public void HideTab(int nIndex)
        {
            SetHeaderVisibility(nIndex, false);
        }

        public void SetHeaderVisibility(int nIndex, bool bVisible)
        {
            TabHeaderItems[nIndex].Visible = bVisible;
        }

        public void DisableTab(int nIndex)
        {
            TabHeaderItems[nIndex].Enabled = false;
        }

        public void DisableAllTabsExceptFirst()
        {
            List<TabHeaderItem> listItems = TabHeaderItems;
            for (int i = 1; i < listItems.Count; i++)
                listItems[i].Enabled = false;
        }

        public void EnableAllTabs()
        {
            foreach (TabHeaderItem item in TabHeaderItems)
                item.Enabled = true;
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int nIndex;
            if (int.TryParse(eventArgument, out nIndex) && nIndex != SelectedIndex)
                NavigateTo(nIndex);
        }

        #endregion

        #region rendering

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (String.IsNullOrEmpty(CssClass))
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "tabHeader");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            List<TabHeaderItem> listItems = TabHeaderItems;
            writer.RenderBeginTag(HtmlTextWriterTag.Ul);
            for (int i = 0; i < listItems.Count; i++)
            {
                TabHeaderItem item = listItems[i];
                if (!item.Visible)
                    continue;
                string strClass = i == SelectedIndex ? "selected" : (item.Enabled ? "" : "disabled");
                if (strClass.Length > 0)
                    writer.AddAttribute(HtmlTextWriterAttribute.Class, strClass);
                writer.AddAttribute(HtmlTextWriterAttribute.Id, item.ClientID);
                writer.RenderBeginTag(HtmlTextWriterTag.Li);
                if (item.Enabled && i != SelectedIndex && Page != null)
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString()));
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                    writer.WriteEncodedText(item.Text);
                    writer.RenderEndTag();
                }
                else
                {
                    writer.WriteEncodedText(item.Text);
                }
                writer.RenderEndTag();
            }
            writer.RenderEndTag();

            HeaderControl header = CurrentHeader;
            if (header != null && header.IsTextSet)
                header.RenderControl(writer);
        }

        #endregion
    }
}
