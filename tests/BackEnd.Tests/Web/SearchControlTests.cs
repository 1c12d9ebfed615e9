using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Controls.SearchControl;
using Xunit;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// The search bar hands the page the values of its fields: those posted with a click on
    /// search, none after a click on clear.
    /// </summary>
    public class SearchControlTests
    {
        private class SearchPage : Page
        {
            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                Controls.Add(new HtmlHead());
                HtmlForm form = new HtmlForm();
                Controls.Add(form);
                CSearchControl search = new CSearchControl() { ID = "search" };
                form.Controls.Add(search);
                TableRow row = search.AddSearchRow();
                search.AddSearchField(row, new SearchField() { ValueField = new TextBox() { ID = "name", Text = "Miller" } });
                search.AddSearchField(row, new SearchField() { ValueField = new CheckBox() { ID = "active" } });

                var fields = search.SearchFieldsBeforeRender;

                Controls.Add(new LiteralControl(String.Format("[name={0} active={1}]", fields["name"].Value, fields["active"].Value)));
            }
        }

        private static string Post(string[] args)
        {
            return AspNetDomain.ProcessPage(new SearchPage(), "users.aspx", "", args[0]);
        }

        [Fact]
        public void SearchTakesThePostedValues()
        {
            Assert.Contains("[name=Smith active=1]", AspNetDomain.Run(Post, "search_buttonSearch=search_buttonSearch&name=Smith&active=on"));
        }

        [Fact]
        public void ClearEmptiesTheValues()
        {
            Assert.Contains("[name= active=0]", AspNetDomain.Run(Post, "search_buttonClear=search_buttonClear&name=Smith&active=on"));
        }

        [Fact]
        public void OtherPostKeepsTheValues()
        {
            Assert.Contains("[name=Miller active=0]", AspNetDomain.Run(Post, "name=Smith&active=on"));
        }
    }
}
