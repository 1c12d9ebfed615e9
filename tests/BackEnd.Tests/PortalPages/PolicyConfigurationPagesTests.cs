using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using BackEnd.Tests.Portal;
using EAPortal.WebRoot.controls.policy;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.ServiceModel.BMCBPPM;
using Evtaria.ServiceModel.OMS;
using Evtaria.Web.UI.Controls.DropDownAccountSelector;
using Evtaria.Web.UI.Policies;
using Evtaria.Xml.Xsl;
using Xunit;

namespace BackEnd.Tests.PortalPages
{
    /// <summary>
    /// The portal's policy, configuration, module and licence pages, used by a signed-in
    /// administrator of the site as the README hosts it (see PortalSite), over rows of their own
    /// in MMEA: an e-mail event source with its parameters and a module. The server's stand-in
    /// sends no licence and no component information, so what needs them is refused.
    /// </summary>
    public class PolicyConfigurationPagesTests : IClassFixture<PortalSite>, IDisposable
    {
        private const string CONTENT = "ctl00$ContentPlaceHolder_Content$";

        private readonly PortalSite m_site;

        private readonly HttpClient m_client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { Timeout = TimeSpan.FromMinutes(5) };

        /// <summary>
        /// One for the class: the site reads the modules once, on the first request after the
        /// first test has written its rows, and keeps that list.
        /// </summary>
        private static readonly int m_nId = new Random().Next(100000000, 2000000000);

        private readonly int m_nProfileId;

        private readonly int m_nProviderId;

        private readonly string m_strPolicy;

        private string m_strLastPage = "";

        private string m_strLastUrl = "";

        public PolicyConfigurationPagesTests(PortalSite site)
        {
            m_site = site;
            m_strPolicy = "Mail from ops " + m_nId;
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                m_nProfileId = dc.ExecuteQuery<int>("SELECT [ID] FROM [MMPROFILES] WHERE [PROFNAME] = {0}", site.UserName).Single();
                // An event source as the e-mail module registers it, with the sender and the text
                // as its parameters, and a module for the module list the pages read.
                dc.ExecuteCommand("INSERT INTO [EventProviders] ([ID], [ProviderType], [Name], [ProviderOptions], [DisplayName], [ProviderDisplayName], [DateCreated], [RelatedMediaType], [Options]) VALUES ({0}, 0, {1}, 0, {1}, {1}, UTC_TIMESTAMP(3), 0, 0)",
                    m_nId, "E-mailModule" + m_nId);
                m_nProviderId = m_nId;
                dc.ExecuteCommand("INSERT INTO [EventParameters] ([DisplayName], [ParameterXPath], [XPath], [Name], [ParameterDisplayName], [ForbiddenEvaluations], [ProviderID], [ParameterOptions], [ParameterForbiddenEvaluations], [UseableForDuplicateSuppression], [Options]) " +
                    "VALUES ('From', 'mm_message/mm_header/@from', 'mm_message/mm_header/@from', 'From', 'From', 0, {0}, 0, 0, 1, 0), ('Text', 'mm_message/mm_body', 'mm_message/mm_body', 'Text', 'Text', 0, {0}, 0, 0, 1, 0)", m_nProviderId);
                dc.ExecuteCommand("INSERT INTO [Modules] ([ID], [QueueName], [ModuleName], [QueueServerSide], [ConfigurationUpdateInterval], [ConfigurationUpdateMode], [Status], [ConfigurationType]) VALUES ({0}, {1}, {2}, 1, 0, 0, 0, 2)",
                    m_nId, "mmtest" + m_nId, "TestConnector" + m_nId);
            }

            Send("Login.aspx", null);
            Assert.Contains("\"Status\":\"OK\"", Send("Login.aspx/CompleteLogin", string.Format("{{\"strUsername\":\"{0}\",\"strPassword\":\"{1}\"}}", site.UserName, PortalSite.PASSWORD)));
        }

        public void Dispose()
        {
            m_client.Dispose();
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
            {
                dc.ExecuteCommand("DELETE FROM [Policies] WHERE [Name] = {0}", m_strPolicy);
                foreach (string strTable in new[] { "[EventParameters] WHERE [ProviderID] = {0}", "[EventProviders] WHERE [ID] = {0}", "[ModuleWCFEndpoints] WHERE [ServerID] = {0}",
                    "[Modules] WHERE [ID] = {0} OR [QueueName] IN ('mmomsconnector', 'mmbmcbppmconnector') AND [Status] = {0}", "[Instances] WHERE [ID] = {0}" })
                    dc.ExecuteCommand("DELETE FROM " + strTable, m_nId);
            }
        }

        /// <summary>
        /// A GET, a POST of a form (form fields) or a page method's call (JSON); the cookies are
        /// kept, a redirect is not followed: it is answered as "302 " and its location.
        /// </summary>
        private string Send(string strPage, string strBody, bool bForm = false)
        {
            m_strLastUrl = strPage;
            HttpResponseMessage response = strBody == null ? m_client.GetAsync(m_site.BaseUrl + strPage).Result
                : m_client.PostAsync(m_site.BaseUrl + strPage, new StringContent(strBody, Encoding.UTF8, bForm ? "application/x-www-form-urlencoded" : "application/json")).Result;
            m_strLastPage = response.Content.ReadAsStringAsync().Result;
            return response.StatusCode == HttpStatusCode.Found ? "302 " + response.Headers.Location : m_strLastPage;
        }

        /// <summary>
        /// The fields the last page's form posts as a browser would: inputs (ticked check boxes
        /// only), the chosen option of each list, the text areas.
        /// </summary>
        private Dictionary<string, string> Fields()
        {
            var fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(m_strLastPage, "<input([^>]*)>"))
            {
                string strAttributes = input.Groups[1].Value;
                Match name = Regex.Match(strAttributes, "name=\"([^\"]*)\"");
                string strType = Regex.Match(strAttributes, "type=\"([^\"]*)\"").Groups[1].Value;
                if (!name.Success || strAttributes.Contains("disabled=\"disabled\"") || strType == "submit" || strType == "image" || strType == "button")
                    continue;
                if ((strType == "checkbox" || strType == "radio") && !strAttributes.Contains("checked=\"checked\""))
                    continue;
                Match value = Regex.Match(strAttributes, "value=\"([^\"]*)\"");
                fields[WebUtility.HtmlDecode(name.Groups[1].Value)] = value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : (strType == "checkbox" ? "on" : "");
            }
            foreach (Match select in Regex.Matches(m_strLastPage, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                Match name = Regex.Match(select.Groups[1].Value, "name=\"([^\"]*)\"");
                Match chosen = Regex.Match(select.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"|<option value=\"([^\"]*)\" selected=\"selected\"");
                if (name.Success && chosen.Success)
                    fields[WebUtility.HtmlDecode(name.Groups[1].Value)] = WebUtility.HtmlDecode(chosen.Groups[1].Success ? chosen.Groups[1].Value : chosen.Groups[2].Value);
            }
            foreach (Match area in Regex.Matches(m_strLastPage, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                fields[WebUtility.HtmlDecode(area.Groups[1].Value)] = WebUtility.HtmlDecode(area.Groups[2].Value);
            return fields;
        }

        /// <summary>
        /// Posts the last page's form back with the event and the given fields (a null value
        /// leaves the field out, as an unticked check box).
        /// </summary>
        private string PostBack(string strTarget, string strArgument, params string[] astrFieldsAndValues)
        {
            Dictionary<string, string> fields = Fields();
            fields["__EVENTTARGET"] = strTarget;
            fields["__EVENTARGUMENT"] = strArgument;
            for (int i = 0; i + 1 < astrFieldsAndValues.Length; i += 2)
            {
                if (astrFieldsAndValues[i + 1] == null)
                    fields.Remove(astrFieldsAndValues[i]);
                else
                    fields[astrFieldsAndValues[i]] = astrFieldsAndValues[i + 1];
            }
            string strPage = m_strLastUrl.Split('?')[0];
            Match action = Regex.Match(m_strLastPage, "<form[^>]*action=\"(?:\\./)?([^\"]*)\"");
            if (action.Success)
                strPage = WebUtility.HtmlDecode(action.Groups[1].Value);
            return Send(strPage, string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))), true);
        }

        private static T Scalar<T>(string strQuery, params object[] parameters)
        {
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
                return dc.ExecuteQuery<T>(strQuery, parameters).Single();
        }

        [Fact]
        public void APolicyIsCreatedWithAConditionAndAlertOptionsEditedRefusedUnderItsNameAgainAndDeleted()
        {
            const string DIALOG = CONTENT + "m_editConditionDialog$";
            const string OPTIONS = CONTENT + "m_policyAlertEditDialog$m_policyAlertOptionsEdit$";

            // Create: the wizard's general tab, a condition from the condition dialog, the user as
            // destination with two alert options (priority and severity), then save.
            Send("PolicyAlertsEdit.aspx", null);
            PostBack("", "", CONTENT + "m_txtName", m_strPolicy, CONTENT + "m_popupSelectionEventProviders", m_nProviderId.ToString());
            PostBack("__Page", "Next");
            PostBack(CONTENT + "m_conditionControl$m_btAddCondition", "");
            PostBack("", "", DIALOG + "m_popupParameter", "From");
            Assert.Contains("ops@example.com", PostBack("", "", DIALOG + "m_popupType", "equals", DIALOG + "m_txtValue", "ops@example.com", DIALOG + "m_btSave", "OK"));
            PostBack("__Page", "Next");
            PostBack(CONTENT + "m_alertDestinationSelectionControl", string.Format("user;{0};{1};{1}", m_nProfileId, m_site.UserName));
            Match options = Regex.Match(m_strLastPage, "__doPostBack\\(&#39;([^&]*m_lnkPolicies)&#39;");
            Assert.True(options.Success);
            PostBack(options.Groups[1].Value, "");
            PostBack("", "", OPTIONS + "m_prioritySelectionControl", "2", OPTIONS + "m_severitySelectionControl", "2", CONTENT + "m_policyAlertEditDialog$m_btSave", "OK");
            PostBack("__Page", "Next");
            Assert.Equal("302 /pages/PolicyAlerts.aspx", PostBack("__Page", "SaveClose"));

            int nPolicyId = Scalar<int>("SELECT [ID] FROM [Policies] WHERE [Name] = {0}", m_strPolicy);
            Assert.Contains("(string(mm_message/mm_header/@from)='ops@example.com')", Scalar<string>("SELECT [Condition] FROM [Policies] WHERE [ID] = {0}", nPolicyId));
            string strTransform = Scalar<string>("SELECT [Transform] FROM [Policies] WHERE [ID] = {0}", nPolicyId);
            Assert.Contains("<xsl:attribute name=\"userid_to\">" + m_nProfileId + "</xsl:attribute>", strTransform);
            Assert.Contains("<item name=\"EANotificationPriority\"><value>2</value></item>", strTransform);
            Assert.Contains("<item name=\"EAAlertSeverity\"><value>2</value></item>", strTransform);
            string strList = Send("PolicyAlerts.aspx", null);
            Assert.Contains("The data has been added.", strList);
            Assert.Contains(m_strPolicy, strList);

            // Edit: on the conditions tab a recovery time and "trigger after" from their dialogs,
            // then a description, and the policy made inactive.
            const string RECOVERY = CONTENT + "m_recoveryTimeDialog$";
            const string TRIGGER = CONTENT + "m_policyTriggerAfterDialog$";
            Send("PolicyAlertsEdit.aspx?id=" + nPolicyId, null);
            PostBack(CONTENT + "m_tabHeader", "1");
            PostBack("", "", CONTENT + "m_chkRecoveryTime", "on", RECOVERY + "m_periodRecovery$txtValue", "10", RECOVERY + "DuplicateSuppression_ButtonOK", "OK");
            PostBack("", "", CONTENT + "m_chkTriggerAfter", "on", TRIGGER + "m_txtNumberOfOccurrences", "3", TRIGGER + "m_periodWithin$txtValue", "5", TRIGGER + "PolicyTrigger_ButtonOK", "OK");
            PostBack(CONTENT + "m_tabHeader", "0");
            PostBack("", "", CONTENT + "m_txtDescription", "Mails the operators send", CONTENT + "m_chkActive", null);
            Assert.Contains("The data has been saved.", PostBack("__Page", "Save"));
            Assert.Equal(0, Scalar<int>("SELECT [Active] FROM [Policies] WHERE [ID] = {0}", nPolicyId));
            Assert.Contains("Mails the operators send", Scalar<string>("SELECT [Description] FROM [Policies] WHERE [ID] = {0}", nPolicyId));
            strTransform = Scalar<string>("SELECT [Transform] FROM [Policies] WHERE [ID] = {0}", nPolicyId);
            Assert.Contains("<item name=\"EAWaitForRecovery\"><value>10</value></item>", strTransform);
            Assert.Contains("<item name=\"EAMinPolicyMatches\"><value>3</value></item>", strTransform);
            Assert.Contains("<item name=\"EAMinPolicyMatchesInterval\"><value>5</value></item>", strTransform);

            // A count of one occurrence is taken and saved as well.
            PostBack(CONTENT + "m_tabHeader", "1");
            PostBack("", "", CONTENT + "m_chkTriggerAfter", "on", TRIGGER + "m_txtNumberOfOccurrences", "1", TRIGGER + "PolicyTrigger_ButtonOK", "OK");
            Assert.Contains("The data has been saved.", PostBack("__Page", "Save"));
            Assert.Contains("<item name=\"EAMinPolicyMatches\"><value>1</value></item>", Scalar<string>("SELECT [Transform] FROM [Policies] WHERE [ID] = {0}", nPolicyId));

            // A second policy of the same name is refused with the page's own message.
            Send("PolicyAlertsEdit.aspx", null);
            PostBack("", "", CONTENT + "m_txtName", m_strPolicy, CONTENT + "m_popupSelectionEventProviders", m_nProviderId.ToString());
            Assert.Contains("This name already exists.", PostBack("__Page", "Next"));
            Assert.Equal(1, Scalar<int>("SELECT COUNT(*) FROM [Policies] WHERE [Name] = {0}", m_strPolicy));

            // Delete: the policy's row ticked in the list.
            Match row = Regex.Match(Send("PolicyAlerts.aspx", null), "name=\"([^\"]*CheckboxRowSelector)\"(?:(?!</tr>).)*" + m_strPolicy, RegexOptions.Singleline);
            Assert.True(row.Success);
            Assert.Contains("Policies: the selected entries have been deleted.", PostBack("__Page", "Delete", row.Groups[1].Value, "on"));
            Assert.Equal(0, Scalar<int>("SELECT COUNT(*) FROM [Policies] WHERE [Name] = {0}", m_strPolicy));
        }

        [Fact]
        public void AStoredOriginatorIsShownAgainSoThatSavingThePolicyKeepsIt()
        {
            DropDownAccountSelector originator = new DropDownAccountSelector();
            PolicyUIManager.FromXsl_SetOriginator(originator, new PolicyXSLMetaData { Originator = "ops@example.com" });
            Assert.Equal("ops@example.com", originator.SelectedValue);
        }

        [Fact]
        public void ASourceAddressOfAnApiModuleWithoutAServiceResolvesToThatModulesProvider()
        {
            using (MMEADataContext dc = BaseDataManager.GetDataContext())
                dc.ExecuteCommand("INSERT INTO [EventProviders] ([ID], [ProviderType], [Name], [ProviderOptions], [DateCreated], [RelatedMediaType]) VALUES ({0}, 0, 'RestAPI', 0, UTC_TIMESTAMP(3), 0), ({1}, 0, 'EventProviderAPI', 0, UTC_TIMESTAMP(3), 0)", m_nId + 1, m_nId + 2);
            try
            {
                EventProviderManager.GetEventProviders(true);
                foreach (string strModule in new[] { "RestAPI", "EventProviderAPI" })
                {
                    XslConditionsBuilder builder = XslConditionsBuilder.ParseXslString("<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"><xsl:template match=\"/\"><xsl:choose><xsl:when test=\"(string(mm_message/mm_body)='x')\"/></xsl:choose></xsl:template></xsl:stylesheet>", 0);
                    builder.XslConditions.Clear();
                    builder.XslConditions.Add(new XslCondition { Type = XslCondition.ConditionType.Equals, Element1 = "mm_message/mm_header/@type", Element2 = "event" });
                    builder.XslConditions.Add(new XslCondition { Type = XslCondition.ConditionType.StartsWith, Element1 = "mm_message/mm_header/@service_from", Element2 = "//q:mmwebservice/" + strModule + "/" });
                    Assert.Equal(strModule, builder.Provider?.Name);
                }
            }
            finally
            {
                using (MMEADataContext dc = BaseDataManager.GetDataContext())
                    dc.ExecuteCommand("DELETE FROM [EventProviders] WHERE [ID] IN ({0}, {1})", m_nId + 1, m_nId + 2);
            }
        }

        [Fact]
        public void TheConfigurationPagesShowTheirDataAndAnUnlicensedModuleIsRefused()
        {
            // The event source overview hands its items and actions to the page's script.
            string strOverview = Send("Config.aspx?ConfigType=2", null);
            Assert.Contains("m_configOverview.init({\"ConfigItems\":{", strOverview);
            Assert.Contains("m_configOverview.redirect(\\u0027ConfigGallery.aspx?ConfigType=2\\u0027);", strOverview);
            Assert.Contains("<table class=\"ConfigGallery\">", Send("ConfigGallery.aspx?ConfigType=2", null));
            Assert.Contains("ctl00_ContentPlaceHolder_Content_m_txtName", Send("configrouting.aspx?action=add", null));
            Assert.Contains("Internal Profile Manager is not licensed.", Send("ConfigTicketManager.aspx", null));

            // The server sends no licence, so no module counts as licensed: the module's form is
            // refused with its own message, and the gallery offers no module.
            Assert.Equal("302 /pages/Error.aspx", Send("ConfigDetails.aspx?ConfigType=2&ModuleId=" + m_nId, null));
            Assert.Contains(" is not initialized yet.", Send("Error.aspx", null));
            Assert.DoesNotContain("TestConnector" + m_nId, Send("ConfigGallery.aspx?ConfigType=2", null));
        }

        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class ConnectorStandIn : IOMSConnector, IBMCBPPMConnector
        {
            public Evtaria.Models.OMS.ConnectionSettings OmsSettings;

            public Evtaria.Models.BMCBPPM.ConnectionSettings BppmSettings;

            public Evtaria.Models.OMS.CallResult<List<Evtaria.Models.OMS.SavedQueryInfo>> ValidateConnectionAndGetSavedQueries(Evtaria.Models.OMS.ConnectionSettings connectionSettings)
            {
                OmsSettings = connectionSettings;
                return new Evtaria.Models.OMS.CallResult<List<Evtaria.Models.OMS.SavedQueryInfo>>
                {
                    Status = Evtaria.Models.OMS.CallStatuses.OK,
                    Data = new List<Evtaria.Models.OMS.SavedQueryInfo> { new Evtaria.Models.OMS.SavedQueryInfo { QueryId = "q1", QueryDisplayName = "Failed logons", Query = "SecurityEvent | where EventID == 4625" } }
                };
            }

            public Evtaria.Models.BMCBPPM.CallResult<List<Evtaria.Models.BMCBPPM.EventManagerInfo>> ValidateConnectionAndGetEventManager(Evtaria.Models.BMCBPPM.ConnectionSettings connectionSettings)
            {
                BppmSettings = connectionSettings;
                return new Evtaria.Models.BMCBPPM.CallResult<List<Evtaria.Models.BMCBPPM.EventManagerInfo>>
                {
                    Status = Evtaria.Models.BMCBPPM.CallStatuses.Error,
                    StatusCode = 5,
                    StatusDescriptions = new List<Evtaria.Models.BMCBPPM.StatusDescription>()
                };
            }
        }

        [Fact]
        public void TheModulesConnectionChecksGoThroughTheConnectorsWcfServices()
        {
            // The connectors' WCF services as a stand-in, registered as the connectors register
            // their endpoints.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int nPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var standIn = new ConnectorStandIn();
            var host = new ServiceHost(standIn);
            host.AddServiceEndpoint(typeof(IOMSConnector), new BasicHttpBinding(), string.Format("http://127.0.0.1:{0}/OMSConnector", nPort));
            host.AddServiceEndpoint(typeof(IBMCBPPMConnector), new BasicHttpBinding(), string.Format("http://127.0.0.1:{0}/BMCBPPMConnector", nPort));
            host.Open();
            try
            {
                using (MMEADataContext dc = BaseDataManager.GetDataContext())
                {
                    dc.ExecuteCommand("INSERT INTO [Instances] ([ID], [HostName], [Status], [LastAliveTimestamp], [StatusInt]) VALUES ({0}, {1}, 'Running', UTC_TIMESTAMP(3), 0)", m_nId, "host" + m_nId);
                    foreach (var connector in new[] { new[] { "mmomsconnector", "OMSConnector" }, new[] { "mmbmcbppmconnector", "BMCBPPMConnector" } })
                    {
                        if (dc.ExecuteQuery<int>("SELECT COUNT(*) FROM [Modules] WHERE [QueueName] = {0} AND [ModuleName] = {1}", connector[0], connector[1]).Single() == 0)
                            dc.ExecuteCommand("INSERT INTO [Modules] ([QueueName], [ModuleName], [QueueServerSide], [ConfigurationUpdateInterval], [ConfigurationUpdateMode], [Status]) VALUES ({0}, {1}, 1, 0, 0, {2})", connector[0], connector[1], m_nId);
                        dc.ExecuteCommand("INSERT INTO [ModuleWCFEndpoints] ([ServerID], [ModuleID], [WCFEndpoint], [Options]) SELECT {0}, [ID], {1}, 0 FROM [Modules] WHERE [QueueName] = {2} AND [ModuleName] = {3}",
                            m_nId, string.Format("http://127.0.0.1:{0}/{1}", nPort, connector[1]), connector[0], connector[1]);
                    }
                }

                string strQueries = Send("ConfigHandler.aspx/ValidateConnectionAndGetSavedQueries", "{\"connection\":{\"SubServiceId\":\"\",\"SubscriptionId\":\"s1\",\"TenantDomain\":\"example.com\",\"ClientId\":\"c1\",\"Username\":\"ops\",\"Password\":\"secret\"}}");
                Assert.Contains("\"Status\":\"OK\"", strQueries);
                Assert.Contains("\"QueryDisplayName\":\"Failed logons\"", strQueries);
                Assert.Equal("example.com", standIn.OmsSettings.TenantDomain);

                // The connector's answer that it could not check the address becomes the page's
                // own message.
                string strManagers = Send("ConfigHandler.aspx/ValidateConnectionAndGetEventManager", "{\"connection\":{\"SubServiceId\":\"\",\"ServiceUrl\":\"http://127.0.0.1:18086/\",\"Username\":\"admin\",\"Password\":\"secret\"}}");
                Assert.Contains("\"Status\":\"ERROR\",\"StatusDescription\":\"Unknown validation error", strManagers);
                Assert.Equal("http://127.0.0.1:18086/", standIn.BppmSettings.ServiceUrl);
            }
            finally
            {
                host.Close();
            }
        }

        [Fact]
        public void TheLicenceCheckRefusesTheRedundancyPageAndAFileThatIsNoKeyIsNotInstalled()
        {
            Assert.Equal("302 /pages/Error.aspx", Send("ConfigRedundancy.aspx", null));
            Assert.Contains("This component is not licensed.", Send("Error.aspx", null));

            // The kernel decodes a key; the stand-in never answers, so the upload ends with the
            // timeout's message and nothing is installed.
            var form = new MultipartFormDataContent();
            form.Add(new ByteArrayContent(Encoding.ASCII.GetBytes("NOT A KEY")), "file", "fake.lic");
            string strAnswer = m_client.PostAsync(m_site.BaseUrl + "License.ashx", form).Result.Content.ReadAsStringAsync().Result;
            Assert.Equal("{\"mMessage\":\"Request for license update timed out.\",\"mMessageType\":3}", strAnswer);
        }
    }
}
