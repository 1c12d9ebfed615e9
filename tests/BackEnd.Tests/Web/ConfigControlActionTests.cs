using System;
using System.IO;
using System.Reflection;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;
using System.Web.UI;
using System.Xml;
using Evtaria.Common.Definitions;
using Evtaria.Configuration.Items;
using Evtaria.Web.Security;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Controls.ConfigurationControl.ScriptingHost;
using Evtaria.Web.UI.Controls.MessageMasterTable;
using Xunit;

namespace BackEnd.Tests.Web
{
    /// <summary>
    /// The configuration control's actions ask the user's rights on the page's items before they
    /// change a member, and what they write into the page shows the values as they are.
    /// </summary>
    public class ConfigControlActionTests
    {
        /// <summary>
        /// A signed-in user who may read all items and, as the rights say, add or edit them.
        /// </summary>
        private class User : IIdentity, ISecurityIdentity, ISecurityPermission
        {
            public string Rights = "";

            public string Name { get { return "tester"; } }
            public string AuthenticationType { get { return "test"; } }
            public bool IsAuthenticated { get { return true; } }
            public ISecurityPermission DefaultItemPermissions { get { return this; } }
            public ISecurityPermission GetPermissionsForWebItem(string strWebItemName) { return this; }
            public bool IsPermissionSet(Permissions permissionsToCheck) { return false; }
            public bool IsPermissionSet(Permissions permissionsToCheck, out Permissions permissionsReallySet) { return IsPermissionSet(permissionsToCheck, out permissionsReallySet, true); }
            public bool IsPermissionSet(Permissions permissionsToCheck, out Permissions permissionsReallySet, bool bMustHaveAllPermissions) { permissionsReallySet = 0; return false; }
            public bool IsReadPermissionGranted() { return true; }
            public bool IsEditPermissionGranted() { return Rights.Contains("edit"); }
            public bool IsAddPermissionGranted() { return Rights.Contains("add"); }
            public bool IsDeletePermissionGranted() { return false; }
        }

        private class ActionPage : Page
        {
            public Func<ConfigControl> Control;
            public Func<ConfigControl, string> Job;
            public string Result;

            protected override void OnLoad(EventArgs e)
            {
                base.OnLoad(e);
                ConfigControl control = Control();
                control.Page = this;
                try
                {
                    Result = Job(control);
                }
                catch (TargetInvocationException ex)
                {
                    Result = ex.InnerException.GetType().Name;
                }
            }

            protected override void Render(HtmlTextWriter writer)
            {
                writer.Write("[" + Result + "]");
            }
        }

        private static object Call(ConfigControl control, string strMethod, params object[] aArgs)
        {
            return typeof(ConfigControl).GetMethod(strMethod, BindingFlags.Instance | BindingFlags.NonPublic, null, Array.ConvertAll(aArgs, arg => arg.GetType()), null).Invoke(control, aArgs);
        }

        private static string Run(Func<ConfigControl> control, string strRights, string strQuery, string strForm, Func<ConfigControl, string> job)
        {
            ActionPage page = new ActionPage() { Control = control, Job = job };
            StringWriter output = new StringWriter();
            HttpContext context = new HttpContext(strForm == null ? new SimpleWorkerRequest("config.aspx", strQuery, output) : new FormPostRequest("config.aspx", strQuery, strForm, output));
            context.User = new GenericPrincipal(new User() { Rights = strRights }, null);
            HttpContext.Current = context;
            context.Handler = page;
            page.ProcessRequest(context);
            context.Response.Flush();
            return output.ToString();
        }

        /// <summary>
        /// args: the user's rights, the query and the posted form of the scripting host's page.
        /// Gives the type of what the save action built, or of what it threw.
        /// </summary>
        private static string Save(string[] args)
        {
            return Run(() => new ConfigControlScriptingHost(), args[0], args[1], args[2], c => Call(c, "GetConfigControl", "").GetType().Name);
        }

        [Fact]
        public void SavingAMemberNeedsTheEditRightWhateverTheActionSays()
        {
            Assert.Contains("[SecurityException]", AspNetDomain.Run(Save, "", "action=show", "saveItem=saveItem&id=5"));
        }

        /// <summary>
        /// args: the application name of a script. Gives the overview's name link as it is written.
        /// </summary>
        private static string OverviewLink(string[] args)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<param name=\"Scripts\" type=\"list\"><value><list_descriptor><param name=\"ApplicationName\" webshow=\"ShowOnSummaryPage\"><display>Name</display></param></list_descriptor></value></param>");
            ConfigItemList list = new ConfigItemList();
            list.Parse(doc.DocumentElement);
            ConfigItemListMember member = new ConfigItemListMember(list);
            member.SetValue("ApplicationName", args[0]);

            return Run(() => new ConfigControlScriptingHost(), "edit", "", null, control =>
            {
                ((ConfigControlScriptingHost)control).Init(control.Page, m => "script.aspx");
                MMTable table = new MMTable();
                Call(control, "AddRowToListTable", table, list, member);
                StringWriter writer = new StringWriter();
                table.Rows[0].Cells[1].Controls[1].RenderControl(new HtmlTextWriter(writer));
                return writer.ToString();
            });
        }

        /// <summary>
        /// args: the application name asked for. Gives the log view's select-all handler.
        /// </summary>
        private static string LogsSelectAll(string[] args)
        {
            return Run(() => new ConfigControlScriptingHost(), "", "action=viewLogs&component=&name=" + Uri.EscapeDataString(args[0]), null, control =>
            {
                typeof(ConfigControl).GetField("m_ConfigManager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(control, new ConfigManager());
                Call(control, "GetConfigControl", "viewLogs");
                return ((ConfigControlScriptingHost)control).CurrentTable.SelectAllOnClickHandler;
            });
        }

        [Fact]
        public void ApplicationNameIsShownAsTextInTheOverviewAndTheLogView()
        {
            Assert.Contains(">&lt;b&gt;Build&lt;/b&gt;</a>", AspNetDomain.Run(OverviewLink, "<b>Build</b>"));

            string strHandler = AspNetDomain.Run(LogsSelectAll, "Build's");
            Assert.Contains("_Build\\u0027s'", strHandler);
            Assert.DoesNotContain("Build's", strHandler);
        }
    }
}
