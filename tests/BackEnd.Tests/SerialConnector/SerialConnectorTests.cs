using System;
using System.Collections.Specialized;
using Evtaria.Modules.SerialConnector;
using Xunit;

namespace BackEnd.Tests.SerialConnector
{
    /// <summary>
    /// The serial connector's service settings as the configuration stores them: each one reads
    /// back in the form it was written, and an incomplete set is refused.
    /// </summary>
    public class SerialConnectorTests
    {
        private sealed class Probe : SerialConnectorSubService
        {
            public NameValueCollection Get() { return GetProperties(); }
            public bool Set(NameValueCollection config) { return SetProperties(config); }
        }

        private static NameValueCollection Settings(string strPort)
        {
            return new NameValueCollection
            {
                { "Port", strPort }, { "ConnectionSpeed", "19200" }, { "DataBits", "7" }, { "StopBits", "1.5" },
                { "Parity", "Even" }, { "FlowControl", "2" }, { "EnableDTR", "0" },
                { "EnduringReadActive", "0" }, { "EnduringReadInterval", "250" }, { "EnduringReadTimeout", "120" },
                { "EnduringReturnReadData", "0" }, { "EnduringReadConversionType", "2" },
                { "EnduringSendEventIfNothingRead", "1" }, { "EnduringEventMessageText", "line silent" },
                { "HeartbeatActive", "1" }, { "HeartbeatData", "50494E470D0A" }, { "HeartbeatConversionType", "1" },
                { "HeartbeatInterval", "100" }, { "HeartbeatReplyReturn", "0" }, { "HeartbeatReplyTimeout", "300" },
            };
        }

        [Fact]
        public void SettingsReadBackAsTheConfigurationWroteThem()
        {
            var service = new Probe();
            NameValueCollection config = Settings("/dev/ttyS7");

            Assert.True(service.Set(config));

            NameValueCollection stored = service.Get();
            foreach (string strKey in config.AllKeys)
                Assert.True(config[strKey] == stored[strKey], strKey + ": " + config[strKey] + " != " + stored[strKey]);

            // two stop bits too
            config["StopBits"] = "2";
            Assert.True(service.Set(config));
            Assert.Equal("2", service.Get()["StopBits"]);
        }

        [Fact]
        public void SettingsWithAMissingKeyAreRefused()
        {
            var service = new Probe();
            NameValueCollection config = Settings("/dev/ttyS7");
            config.Remove("HeartbeatInterval");

            Assert.False(service.Set(config));
        }
    }
}
