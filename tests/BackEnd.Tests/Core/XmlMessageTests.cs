using System.Linq;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Common.EnterpriseAlert;
using Evtaria.Xml;
using Xunit;
using static Evtaria.Xml.Meta.EnterpriseAlert;

namespace BackEnd.Tests.Core
{
    public class XmlMessageTests
    {
        [Fact]
        public void UserMessageSurvivesTheWire()
        {
            var message = CXMLMessage.CreateUserMessage();
            message.PutNode("mm_message/mm_header/@service_to", "/Routing/Sms");
            message.PutNode("mm_message/mm_header/@to", "+49 170 1234567");
            message.PutNode("mm_message/mm_header/@userid_to", 42);
            message.PutNode("mm_message/mm_body", "Server <db1> is down & out");
            message.PutMetaItem("EAAlertSeverity", "2");

            var received = new CXMLMessage();
            Assert.True(received.LoadFromString(message.GetXml()));

            Assert.Equal("user", received.GetNodeValue("mm_message/mm_header/@type"));
            Assert.Equal("outbound", received.GetNodeValue("mm_message/mm_header/@subtype"));
            Assert.Equal("+49 170 1234567", received.GetNodeValue("mm_message/mm_header/@to"));
            Assert.Equal(42, received.GetNodeIntValue("mm_message/mm_header/@userid_to"));
            Assert.Equal("Server <db1> is down & out", received.GetNodeValue("mm_message/mm_body"));
            Assert.Equal("2", received.GetMetaItems()["EAAlertSeverity"]);
        }

        [Fact]
        public void MissingOrBadNumbersReadAsMinusOneAndMissingNodesAsNull()
        {
            var message = CXMLMessage.CreateUserMessage();
            message.PutNode("mm_message/mm_header/@userid_to", "abc");

            Assert.Equal(-1, message.GetNodeIntValue("mm_message/mm_header/@userid_to"));
            Assert.Equal(-1, message.GetNodeIntValue("mm_message/mm_header/@index"));
            Assert.Null(message.GetNodeValue("mm_message/mm_header/@index"));
            Assert.False(new CXMLMessage().LoadFromString("<mm_message>"));
        }

        [Fact]
        public void MetaItemsAreReplacedOnlyWhenAsked()
        {
            var message = CXMLMessage.CreateUserMessage();
            Assert.True(message.PutMetaItem("Key", "a&b"));
            Assert.False(message.PutMetaItem("Key", "other", false));
            Assert.Equal("a&amp;b", message.GetMetaItems()["Key"]);

            Assert.True(message.PutMetaItem("Key", "new"));
            Assert.Equal("new", message.GetMetaItems()["Key"]);
            Assert.False(message.PutMetaItem("", "x"));
        }

        [Fact]
        public void AlertRoundTripKeepsValuesAndMapsAbsentOnes()
        {
            var alert = new XmlAlert
            {
                ID = "7",
                Destination = "Ops",
                DestinationType = EADestinationTypes.Team,
                TeamProcedure = EATeamProcedures.Broadcast,
                BroadcastOptions = EABroadcastOptions.CreateConference,
                BroadcastMinAcknowledgements = 0,
                Severity = EAAlertSeverities.Critical,
                EscalateToManagers = true,
                Text = "Disk full",
            };
            var message = CXMLMessage.CreateUserMessage();
            Assert.True(message.PutAlert(alert, false));
            Assert.False(message.PutAlert(alert, false));

            var back = message.GetAlerts().Single();
            Assert.Equal("Ops", back.Destination);
            Assert.Equal(EADestinationTypes.Team, back.DestinationType);
            Assert.Equal(EATeamProcedures.Broadcast, back.TeamProcedure);
            Assert.Equal(EABroadcastOptions.CreateConference, back.BroadcastOptions);
            Assert.Equal(EAAlertSeverities.Critical, back.Severity);
            Assert.True(back.EscalateToManagers);
            Assert.Equal("Disk full", back.Text);
            // Absent values: -1 on the wire, read back per field.
            Assert.Null(back.WorkflowAction);
            Assert.Equal(0, back.BroadcastMinAcknowledgements);
            Assert.Null(back.BroadcastMinDeliveries);
            Assert.Equal(-1, back.UserAckTimeout);
            Assert.Equal(0, back.ChannelTimeout);
            Assert.Null(back.RelatedAlertId);
        }

        [Theory]
        [InlineData("//q:EAQueue@host1/EA/Alerts/a/b", "EAQueue", "host1", "EA", "Alerts", 2)]
        [InlineData("//host1/EA", null, "host1", "EA", null, 0)]
        [InlineData("/EA/Alerts/", null, null, "EA", "Alerts", 0)]
        [InlineData("FF", null, "FF", null, null, 0)]
        public void ServiceAddressesParse(string strAddress, string strQueue, string strMachine, string strModule, string strService, int nParams)
        {
            var address = ModuleServiceAddress.FromString(strAddress);

            Assert.Equal(strQueue, address.QueueName);
            Assert.Equal(strMachine, address.MachineName);
            Assert.Equal(strModule, address.ModuleName);
            Assert.Equal(strService, address.ServiceName);
            Assert.Equal(nParams, address.AdditionalParams?.Length ?? 0);
        }

        [Fact]
        public void ServiceAddressPrintsBackAndTellsItsAddressingMode()
        {
            Assert.Equal("//q:EAQueue@host1/EA/Alerts/a/b", ModuleServiceAddress.FromString("//q:EAQueue@host1/EA/Alerts/a/b").ToString());
            Assert.Equal(AddressingModes.Anycast, ModuleServiceAddress.FromString("/EA").AddressingMode);
            Assert.Equal(AddressingModes.Broadcast, ModuleServiceAddress.FromString("//ALL/EA").AddressingMode);
            Assert.Equal(AddressingModes.Unicast, ModuleServiceAddress.FromString("//host1/EA").AddressingMode);
            Assert.Null(ModuleServiceAddress.FromString("/EA", "not-a-guid").ServiceGuid);
            Assert.Null(ModuleServiceAddress.FromString("EA/Alerts").ModuleName);
        }

        [Fact]
        public void AlertCreatingMessageCarriesDestinationAndOptions()
        {
            var info = new AlertCreatingMessageInfo
            {
                OriginatorModuleAddress = "/Portal",
                Recipient = "Ops",
                RecipientType = EADestinationTypes.Team,
                TeamProcedure = EATeamProcedures.Broadcast,
                BroadcastOptions = EABroadcastOptions.UseTotalNumbersForMinDeliveriesAndAcks,
                BroadcastMinDeliveries = 3,
                WorkflowAction = EAWorkflowActions.AutoCloseOnDelivery,
                MediaType = new MediaType(MediaType.MediaTypes.Sms, "Work"),
                AlertText = "Disk full",
            };

            var message = info.CreateAlertCreatingMessage();
            var meta = message.GetMetaItems();

            Assert.Equal((int)AlertTypes.Group, message.GetNodeIntValue("mm_message/mm_header/@usertype_to"));
            Assert.Equal("Sms/Work", message.GetNodeValue("mm_message/mm_header/@mediatype_to"));
            Assert.Equal("/Routing/Sms/Work", message.GetNodeValue("mm_message/mm_header/@service_to"));
            Assert.Equal((int)XMLMessageOptions.CREATEALERTTICKET, message.GetNodeIntValue("mm_message/mm_header/@msg_options"));
            Assert.Equal((int)EAWorkflowActions.AutoCloseOnDelivery, message.GetNodeIntValue("mm_message/mm_header/@priority"));
            Assert.Equal("3", meta["EABroadcastDelTotalNumber"]);
            Assert.Null(meta["EABroadcastDelPercent"]);
            Assert.Equal("Disk full", message.GetNodeValue("mm_message/mm_body"));
        }

        [Fact]
        public void AlertCreatingMessageWaitsForAckAndEscalatesToAllDestinations()
        {
            var info = new AlertCreatingMessageInfo
            {
                RecipientType = EADestinationTypes.Team,
                TeamProcedure = EATeamProcedures.Escalation,
                BroadcastMinAcknowledgements = 1,
                WorkflowAction = EAWorkflowActions.AutoCloseOnDelivery,
                MediaType = new MediaType(MediaType.MediaTypes.VTS, "FF"),
                CreateHiddenAlert = true,
            };

            var message = info.CreateAlertCreatingMessage();

            Assert.Equal((int)EAWorkflowActions.ManualAck, message.GetNodeIntValue("mm_message/mm_header/@priority"));
            Assert.Equal((int)AlertTypes.Team, message.GetNodeIntValue("mm_message/mm_header/@usertype_to"));
            Assert.Equal("FF", message.GetNodeValue("mm_message/mm_header/@service_to"));
            Assert.Equal((int)XMLMessageOptions.BASICMESSAGE, message.GetNodeIntValue("mm_message/mm_header/@msg_options"));
            Assert.Equal(((int)EAAlertingTimes.AllDestinations).ToString(), message.GetMetaItems()["EAAlertingTimes"]);
            Assert.Null(message.GetMetaItems()["EABroadcastOptions"]);
        }
    }
}
