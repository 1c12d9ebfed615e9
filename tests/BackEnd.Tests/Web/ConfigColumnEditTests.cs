using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;
using BackEnd.Tests.Web;
using Evtaria.Configuration.Items;
using Evtaria.Web.UI.Controls.ConfigurationControl.GridViewColumns;
using Xunit;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// The configuration grid edits each item with the control its type and web show format call
    /// for, and reads the edited value back out of it.
    /// </summary>
    public class ConfigColumnEditTests
    {
        private static ConfigItemGlobal Item(string strParam)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strParam);
            ConfigItemGlobal item = new ConfigItemGlobal();
            item.Parse(doc.DocumentElement);
            return item;
        }

        private class GridPage : Page
        {
            public string Param;
            public string Value;
            public bool Labelled;
            public string Result = "";

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                Controls.Add(new HtmlHead());
                HtmlForm form = new HtmlForm();
                Controls.Add(form);
                GridView grid = new GridView() { ID = "grid", AutoGenerateColumns = false };
                ConfigColumnControl column = new ConfigColumnControl() { DisplayType = ConfigurationFIeldDisplayTypeEnum.EditControl };
                if (Labelled)
                {
                    grid.Columns.Add(new ConfigurationField() { DisplayType = ConfigurationFIeldDisplayTypeEnum.Label });
                    grid.Columns.Add(new ConfigurationField() { DisplayType = ConfigurationFIeldDisplayTypeEnum.EditControl });
                    grid.Columns.Add(new ConfigColumnControl() { DisplayType = ConfigurationFIeldDisplayTypeEnum.Label });
                }
                grid.Columns.Add(column);
                form.Controls.Add(grid);
                ConfigItemGlobal item = Item(Param);
                if (Value != null)
                    item.Value = Value;
                grid.DataSource = new[] { item };
                grid.DataBind();
                m_grid = grid;
                m_column = column;
            }

            private GridView m_grid;
            private ConfigColumnControl m_column;

            protected override void OnLoadComplete(EventArgs e)
            {
                base.OnLoadComplete(e);
                if (IsPostBack)
                {
                    OrderedDictionary values = new OrderedDictionary();
                    m_column.ExtractValuesFromCell(values, (DataControlFieldCell)m_grid.Rows[0].Cells[0], DataControlRowState.Edit, true);
                    Result = "[value=" + ((ConfigItemGlobal)values[0]).Value + "]";
                }
            }

            protected override void Render(HtmlTextWriter writer)
            {
                base.Render(writer);
                writer.Write(Result);
            }
        }

        private static string Edit(string[] args)
        {
            return AspNetDomain.ProcessPage(new GridPage() { Param = args[0], Value = args.Length > 2 ? args[2] : null }, "config.aspx", "", args.Length > 1 ? args[1] : null);
        }

        private static string EditLabelled(string[] args)
        {
            return AspNetDomain.ProcessPage(new GridPage() { Param = args[0], Labelled = true }, "config.aspx", "");
        }

        [Fact]
        public void MandatoryReadonlyItem_ShowsItsValueBesideItsLabel()
        {
            string strHtml = AspNetDomain.Run(EditLabelled, "<param name=\"Host\" webshow=\"ReadOnly\"><display>Host *</display><value>db01</value></param>");
            Assert.Equal(2, Regex.Matches(strHtml, ">db01<").Count);
        }

        [Fact]
        public void Flags_AreChosenInAMultipleSelectAndStoredAsTheirSum()
        {
            const string RIGHTS = "<param name=\"Rights\" type=\"flags\" values=\"1 - Read;2 - Write;4 - Delete\"><display>Rights</display><value>5</value></param>";

            string strHtml = AspNetDomain.Run(Edit, RIGHTS);
            Assert.Contains("multiple=\"multiple\"", strHtml);
            Assert.Contains("<option value=\"1\" selected=\"selected\">", strHtml);
            Assert.Contains("<option value=\"2\">", strHtml);
            Assert.Contains("<option value=\"4\" selected=\"selected\">", strHtml);

            string strName = Regex.Match(strHtml, "<select name=\"([^\"]+)\"").Groups[1].Value;
            Assert.Contains("[value=3]", AspNetDomain.Run(Edit, RIGHTS, "__EVENTTARGET=&" + strName + "=1&" + strName + "=2"));
        }

        [Fact]
        public void ListOnlyItem_IsASelectKeepingAnUnlistedValue_OtherwiseAComboFallingBackToTheDefault()
        {
            string strHtml = AspNetDomain.Run(Edit, "<param name=\"Mode\" webshow=\"OnlyValuesFromListAreAllowed\" values=\"a - Alpha;b - Beta\" default=\"a\"><display>Mode</display><value>x</value></param>");
            Assert.Contains("<select name=", strHtml);
            Assert.Contains("<option value=\"x\" selected=\"selected\">", strHtml);

            strHtml = AspNetDomain.Run(Edit, "<param name=\"Mode\" values=\"a - Alpha;b - Beta\" default=\"a\"><display>Mode</display><value>x</value></param>");
            Assert.DoesNotContain("<select", strHtml);
            Assert.Contains("<datalist", strHtml);
            Assert.Contains("value=\"a - Alpha\"", strHtml);
        }

        [Fact]
        public void ChangedPassword_PostedBackAsItsPlaceholder_KeepsTheChange()
        {
            const string SECRET = "<param name=\"Secret\" webshow=\"Password\"><display>Secret</display><value>old</value></param>";

            string strHtml = AspNetDomain.Run(Edit, SECRET, null, "new");
            string strName = Regex.Match(strHtml, "type=\"password\"[^>]* name=\"([^\"]+)\"").Groups[1].Value;
            string strValidation = Regex.Match(strHtml, "id=\"__EVENTVALIDATION\" value=\"([^\"]+)\"").Groups[1].Value;
            Assert.Contains("[value=new]", AspNetDomain.Run(Edit, SECRET, "__EVENTTARGET=&__EVENTVALIDATION=" + Uri.EscapeDataString(strValidation) + "&" + strName + "=" + Uri.EscapeDataString(Evtaria.Web.Helpers.PasswordHelper.BlankPassword), "new"));
        }
    }
}
