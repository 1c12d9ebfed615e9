using System;
using System.Linq;
using Evtaria.Modules;
using Evtaria.Modules.Manifest;
using Evtaria.Modules.Manifest.Configuration;
using Evtaria.Modules.SnmpConnector;
using Evtaria.Xml;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.Modules
{
    /// <summary>
    /// How a module's configuration reaches the [ConfigurationParam] properties of its services.
    /// </summary>
    public class ModuleConfigurationTests
    {
        private const string DESCRIPTOR =
            "<list_descriptor>" +
            "<param name='Name' type='STRING' /><param name='InterfaceIP' type='STRING' />" +
            "<param name='Port' type='INTEGER' default='162' /><param name='MaxMessagesWithinInterval' type='INTEGER' />" +
            "<param name='CoherenceMessagesInterval' type='INTEGER' /><param name='ThirdPartyPollingInterval' type='INTEGER' />" +
            "<param name='ThirdPartyConnectivityCheckInterval' type='INTEGER' />" +
            "</list_descriptor>";

        private const string INTERVALS =
            "<param name='MaxMessagesWithinInterval'><value>20</value></param>" +
            "<param name='CoherenceMessagesInterval'><value>250</value></param>" +
            "<param name='ThirdPartyPollingInterval'><value>5000</value></param>" +
            "<param name='ThirdPartyConnectivityCheckInterval'><value>60000</value></param>";

        private static ModuleConfiguration ServiceConfiguration(string strMemberParams)
        {
            var xmlConfig = new CXMLMessage();
            Assert.True(xmlConfig.SetXml(
                "<mm_message><mm_header type='config' /><mm_config group='SnmpConnector'>" +
                "<param name='Services' type='LIST'><value>" + DESCRIPTOR +
                "<list_member id='1'><param name='Name'><value>SNMP Traps</value></param>" + strMemberParams + "</list_member>" +
                "</value></param></mm_config></mm_message>"));
            var moduleConfig = new ModuleConfiguration();
            moduleConfig.FromConfigMessage(xmlConfig);
            return moduleConfig;
        }

        [Fact]
        public void ServiceParametersArriveTypedWithDefaultsAndInsideConfigurationObjects()
        {
            ModuleConfiguration moduleConfig = ServiceConfiguration(
                "<param name='InterfaceIP'><value>127.0.0.1</value></param><param name='Port'><value></value></param>" + INTERVALS);
            var service = new SnmpConnectorSubService();

            moduleConfig.WriteObjectPropertiesFromListMember(service, "Services", 1);

            Assert.Equal("127.0.0.1", service.InterfaceIP);
            // an empty value takes the descriptor's default
            Assert.Equal(162, service.Port);
            Assert.Equal(20, service.MaxMessagesWithinInterval);
            Assert.Equal(250, service.IntervalsAndDelays.CoherenceMessagesInterval);
            Assert.Equal(60000, service.IntervalsAndDelays.ThirdPartyConnectivityCheckInterval);
        }

        [Fact]
        public void AParameterTheServiceDeclaresButTheConfigurationLacksIsRefused()
        {
            ModuleConfiguration moduleConfig = ServiceConfiguration("<param name='InterfaceIP'><value>127.0.0.1</value></param>" + INTERVALS);

            var ex = Assert.Throws<MissingConfigParamException>(() => moduleConfig.WriteObjectPropertiesFromListMember(new SnmpConnectorSubService(), "Services", 1));
            Assert.Contains("Port", ex.Message);
        }

        private class ScheduledDay { [ConfigurationParam] public DayOfWeek Day { get; set; } }
        private class NamedDay { [ConfigurationParam] public string Day { get; set; } }

        [Fact]
        public void AnEnumParameterWrittenToATextPropertyArrivesAsItsName()
        {
            var moduleConfig = new ModuleConfiguration();
            moduleConfig.ReadObjectProperties(new ScheduledDay { Day = DayOfWeek.Friday });
            var named = new NamedDay();

            moduleConfig.WriteObjectProperties(named);

            Assert.Equal("Friday", named.Day);
        }

        [Fact]
        public void AManifestsDropdownIsStoredAsItsDefaultsNumberTypeAndAParameterMayLackADefault()
        {
            var configMeta = ConfigurationMetaData.FromJObject(JObject.Parse(
                "{ 'Level': { 'type': 7, 'defaultValue': '3' }, 'Ratio': { 'type': 7, 'defaultValue': '0.5' }, 'Mode': { 'type': 7, 'defaultValue': 'fast' }, 'Note': { 'type': 0 } }"));

            Assert.Equal(new[] { "INTEGER", "DOUBLE", "STRING", "STRING" }, configMeta.Parameters.Select(p => p.GetXmlConfigType()));
            Assert.Equal(new[] { typeof(long), typeof(double), typeof(string), typeof(string) }, configMeta.Parameters.Select(p => p.GetParamType()));
            Assert.Equal("3", configMeta.ToJObject()["Level"]["defaultValue"]);
        }
    }
}
