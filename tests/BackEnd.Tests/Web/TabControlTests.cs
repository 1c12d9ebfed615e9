using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Evtaria.Web.UI.Controls.TabControl;
using Xunit;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// A click on a tab comes back as the control's ID followed by the tab's index; the tab control
    /// selects that tab and tells its page.
    /// </summary>
    public class TabControlTests
    {
        private class TabPage : Page
        {
            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                Controls.Add(new HtmlHead());
                TabControl tabs = new TabControl() { ID = "Tabs" };
                foreach (string strName in new string[] { "Alerts", "Users", "Teams" })
                    tabs.Tabs.Add(new Tab(strName, "", strName));
                tabs.SelectedTab = tabs.Tabs[0];
                Controls.Add(tabs);
                int nChanges = 0;
                tabs.SelectionChanged += (sender, tab) => nChanges++;

                tabs.FireEventHandlers();

                Controls.Add(new LiteralControl(String.Format("[selected={0} changes={1}]", tabs.SelectedTab.Name, nChanges)));
            }
        }

        private class TwoTabControlsPage : Page
        {
            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                Controls.Add(new HtmlHead());
                foreach (string strID in new string[] { "Tabs", "Menu" })
                {
                    TabControl tabs = new TabControl() { ID = strID };
                    tabs.Tabs.Add(new Tab(strID + "Tab", "", strID));
                    Controls.Add(tabs);
                }
            }
        }

        private static string RenderTwoTabControls(string[] args)
        {
            return AspNetDomain.ProcessPage(new TwoTabControlsPage(), "tabs.aspx", "");
        }

        [Fact]
        public void TwoTabControlsRenderOnOnePage()
        {
            string strHtml = AspNetDomain.Run(RenderTwoTabControls);

            Assert.Contains(">TabsTab<", strHtml);
            Assert.Contains(">MenuTab<", strHtml);
        }

        private static string Click(string[] args)
        {
            return AspNetDomain.ProcessPage(new TabPage(), "tabs.aspx", "TabControlSelectionChangedGET=" + args[0]);
        }

        [Fact]
        public void ClickedTabIsSelected()
        {
            Assert.Contains("[selected=Teams changes=1]", AspNetDomain.Run(Click, "Tabs2"));
        }

        private static string PostClick(string[] args)
        {
            return AspNetDomain.ProcessPage(new TabPage(), "tabs.aspx", "TabControlSelectionChangedGET=" + args[0], args[1]);
        }

        [Fact]
        public void PostedClickTellsThePageOnlyWithTheClickIndicator()
        {
            Assert.Contains("[selected=Users changes=1]", AspNetDomain.Run(PostClick, "Tabs1", "ID_HIDDEN_INPUT_SELECTION_CHANGED_INDICATOR=ID_HIDDEN_INPUT_SELECTION_CHANGED_INDICATOR"));
            Assert.Contains("[selected=Users changes=0]", AspNetDomain.Run(PostClick, "Tabs1", "other=1"));
        }

        [Fact]
        public void ClickOnAnotherControlIsIgnored()
        {
            Assert.Contains("[selected=Alerts changes=0]", AspNetDomain.Run(Click, "Menu2"));
        }

        [Fact]
        public void IndexBeyondTheTabsIsIgnored()
        {
            Assert.Contains("[selected=Alerts changes=0]", AspNetDomain.Run(Click, "Tabs7"));
        }
    }
}
