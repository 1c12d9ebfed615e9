using System;
using System.Collections.Generic;
using System.IO;
using BackEnd.Tests.HP;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Modules.ITMConnector;
using Evtaria.Modules.ITMConnector.Core;
using Evtaria.Modules.ITMConnector.Core.Definitions;
using Evtaria.Modules.ITMConnector.Core.Exceptions;
using Evtaria.Xml;
using Xunit;
using ServiceStatuses = Evtaria.Modules.ITMConnector.ITMConnectorSubService.ServiceStatuses;

namespace BackEnd.Tests.ITM
{
    /// <summary>
    /// The rules the ITM connector's polling rests on: how the parameter mapping shapes the queries
    /// and turns an answer's rows into an alert, how situation severities and statuses convert,
    /// and how the SOAP service's refusals become service statuses.
    /// </summary>
    public class ITMConnectorTests
    {
        private static ITMConfig LoadMapping()
        {
            var itmConfig = new ITMConfig(null);
            itmConfig.LoadConfig(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "parametermapping.xml"));
            return itmConfig;
        }

        [Fact]
        public void TheParameterMappingShapesTheQueriesAndTheAlert()
        {
            ITMConfig itmConfig = LoadMapping();

            Assert.Equal("<table>O4SRV.TSITSTSH</table><sql><![CDATA[SELECT SITNAME,ORIGINNODE,ATOMIZE,GBLTMSTMP,NODE,DELTASTAT FROM O4SRV.TSITSTSH WHERE (DELTASTAT = 'Y')",
                ITMHelper.SQL.GetRaisedEventsQueryHeader(itmConfig, 1));
            // status check 2 also asks for expired and reopened situations
            Assert.EndsWith("WHERE (DELTASTAT = 'Y' OR DELTASTAT = 'E' OR DELTASTAT = 'F')", ITMHelper.SQL.GetRaisedEventsQueryHeader(itmConfig, 2));

            // an answer's row is read by the mapped element names; elements the mapping doesn't name are left out
            List<Dictionary<string, string>> rows = ITMEventController.ParseRows(itmConfig,
                "<Envelope><Body><Success><TABLE><DATA><ROW><Name>NT_Disk_Full</Name><Origin_Node>Primary:SRV01:NT</Origin_Node><Atomize>C:</Atomize>"
                + "<Global_Timestamp>1261213103000000</Global_Timestamp><Status>Y</Status><Other>x</Other></ROW><ROW><Text>Disk full</Text>"
                + "<Situation_Info>SEV=Warning;CAT=1</Situation_Info></ROW></DATA></TABLE></Success></Body></Envelope>");
            Assert.Equal(2, rows.Count);
            Assert.Equal("Primary:SRV01:NT", rows[0]["SituationOriginnode"]);
            Assert.False(rows[0].ContainsKey("Other"));

            var values = new Dictionary<string, string>(rows[0]);
            foreach (var pair in rows[1]) values.Add(pair.Key, pair.Value);
            CXMLMessage xmlAlert = ITMEventController.CreateNewAlertMessage("id-1", values, "//q:mmitmconnector/ITM Connector/ITM");
            Assert.Equal("NewAlert", xmlAlert.GetNodeValue("mm_message/mm_event/@name"));
            Assert.Equal("id-1", xmlAlert.GetNodeValue("mm_message/mm_meta/item[@name='ExternalTicketID']/value"));
            Assert.Equal("Disk full", xmlAlert.GetNodeValue("mm_message/mm_event/param[@name='SituationText']/value"));
            Assert.Equal("C:", xmlAlert.GetNodeValue("mm_message/mm_event/param[@name='SituationAtomize']/value"));
            // SEV=Warning in the situation's definition is the Major alert severity
            Assert.Equal("1", xmlAlert.GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));
            Assert.Equal(new DateTime(2026, 12, 13, 10, 30, 0, DateTimeKind.Local).ToUniversalTime(), xmlAlert.GetTimestamp());

            // a definition without a severity sends none
            values["SituationInfo"] = "CAT=1";
            Assert.Null(ITMEventController.CreateNewAlertMessage("id-2", values, "").GetNodeValue("mm_message/mm_meta/item[@name='EAEventSeverity']/value"));
        }

        [Fact]
        public void SituationSeveritiesTimestampsAndStatusesConvert()
        {
            Assert.Equal(AlertSeverities.Critical, ITMHelper.SituationSeverityToEASeverity(Severity.Fatal));
            Assert.Equal(AlertSeverities.Critical, ITMHelper.SituationSeverityToEASeverity(Severity.Critical));
            Assert.Equal(AlertSeverities.Major, ITMHelper.SituationSeverityToEASeverity(Severity.Warning));
            Assert.Equal(AlertSeverities.Low, ITMHelper.SituationSeverityToEASeverity(Severity.Minor));
            Assert.Equal(AlertSeverities.Low, ITMHelper.SituationSeverityToEASeverity(Severity.Harmless));
            Assert.Equal(AlertSeverities.Low, ITMHelper.SituationSeverityToEASeverity(Severity.Informational));
            Assert.Null(ITMHelper.SituationSeverityToEASeverity(Severity.Unknown));

            // CYYMMDDHHMMSSmmm: century 1 is 20xx, 0 is 19xx
            Assert.Equal(new DateTime(2026, 12, 13, 23, 34, 9), ITMHelper.ConvertITMTimestamp("1261213233409873", DateTimeKind.Utc));
            Assert.Equal(1999, ITMHelper.ConvertITMTimestamp("0991231235959000", DateTimeKind.Utc).Year);

            // closing counts for the situation's own node and item; stopping, deleting or an error for every node
            ITMConfig itmConfig = LoadMapping();
            Assert.Equal(ITMEventController.StatusChange.Close, ITMEventController.ConvertStatus(itmConfig, "N", true));
            Assert.Equal(ITMEventController.StatusChange.None, ITMEventController.ConvertStatus(itmConfig, "N", false));
            Assert.Equal(ITMEventController.StatusChange.Close, ITMEventController.ConvertStatus(itmConfig, "P", false));
            Assert.Equal(ITMEventController.StatusChange.Close, ITMEventController.ConvertStatus(itmConfig, "D", false));
            Assert.Equal(ITMEventController.StatusChange.Acknowledged, ITMEventController.ConvertStatus(itmConfig, "A", true));
            Assert.Equal(ITMEventController.StatusChange.None, ITMEventController.ConvertStatus(itmConfig, "A", false));
            Assert.Equal(ITMEventController.StatusChange.Reopened, ITMEventController.ConvertStatus(itmConfig, "E", true));
            Assert.Equal(ITMEventController.StatusChange.None, ITMEventController.ConvertStatus(itmConfig, "Y", true));
        }

        private static ITMServiceException Refusal(int nStatus, string strBody)
        {
            using (var server = new FakeHttpServer(r => Tuple.Create(nStatus, strBody), "text/xml"))
            {
                var request = new ITMSoapRequest(new ITMEventController(new ITMConnectorSubService { ConnectionTimeout = 10000 }),
                    "http://127.0.0.1:" + server.Port + "///cms/soap", "sysadmin", "", "CT_Get");
                return Assert.Throws<ITMServiceException>(() => request.CTGet("", "<table>O4SRV.TSITSTSH</table><sql>SELECT SITNAME FROM O4SRV.TSITSTSH</sql>"));
            }
        }

        [Fact]
        public void TheSignInGoesIntoTheRequestAsXmlText()
        {
            using (var server = new FakeHttpServer(r => Tuple.Create(200, "<Envelope><Body></Body></Envelope>"), "text/xml"))
            {
                var request = new ITMSoapRequest(new ITMEventController(new ITMConnectorSubService { ConnectionTimeout = 10000 }),
                    "http://127.0.0.1:" + server.Port + "///cms/soap", "sysadmin", "p&ss<1", "CT_Get");
                request.CTGet("", "<table>O4SRV.TSITSTSH</table><sql>SELECT SITNAME FROM O4SRV.TSITSTSH</sql>");

                var xmlRequest = new System.Xml.XmlDocument();
                xmlRequest.LoadXml(server.Requests[0].Body);
                Assert.Equal("p&ss<1", xmlRequest.GetElementsByTagName("password")[0].InnerText);
            }
        }

        [Fact]
        public void RefusalsOfTheSoapServiceAndAMissingMappingBecomeServiceStatuses()
        {
            Assert.Equal(ServiceStatuses.AuthenticationError, Refusal(200, "<SOAP-ENV:Fault><faultstring>CMS logon validation failed.</faultstring></SOAP-ENV:Fault>").ServiceStatus);
            Assert.Equal(ServiceStatuses.ErrorHubAlias, Refusal(200, "<SOAP-ENV:Fault><faultstring>Invalid Hub Alias.</faultstring></SOAP-ENV:Fault>").ServiceStatus);
            ITMServiceException http = Refusal(503, "");
            Assert.Equal(ServiceStatuses.ErrorHttp, http.ServiceStatus);
            Assert.Equal(503, http.ServiceStatusArgs[0]);

            // any other fault of the service is its internal error
            Assert.Equal(ServiceStatuses.ErrorServerInternal, Assert.Throws<ITMServiceException>(() => ITMEventController.ParseRows(LoadMapping(),
                "<Envelope><Body><Fault><faultstring>SQL error</faultstring></Fault></Body></Envelope>")).ServiceStatus);

            var itmConfig = new ITMConfig(null);
            Assert.Equal(ServiceStatuses.ErrorXMLFile, Assert.Throws<ITMServiceException>(() => itmConfig.LoadConfig(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"))).ServiceStatus);
        }
    }
}
