using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Evtaria.Modules;
using Evtaria.Modules.Communication;
using Evtaria.Modules.SnmpConnector;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Modules
{
    /// <summary>
    /// Keeps what a module hands on to its queues, in order.
    /// </summary>
    internal sealed class RecordingCommunicator : ModuleCommunicatorBase
    {
        private static readonly object s_lockInstall = new object();
        private readonly List<CXMLMessage> m_listSent = new List<CXMLMessage>();

        public RecordingCommunicator(MainModule mainModule) : base(mainModule) { }

        public override bool Init() { return true; }

        public override void Exit() { }

        /// <summary>
        /// Messages that match are refused, as a queue that can't be reached refuses them.
        /// </summary>
        public Func<CXMLMessage, bool> Refuse { get; set; }

        public override bool SendMessage(CXMLMessage xmlMessage)
        {
            if (Refuse != null && Refuse(xmlMessage))
                return false;
            lock (m_listSent)
            {
                m_listSent.Add(xmlMessage);
                Monitor.PulseAll(m_listSent);
            }
            return true;
        }

        public override bool PutMessageBackToInQueue(CXMLMessage xmlMessage) { return true; }

        /// <summary>
        /// Puts a recorder in the module's place of its queues, once per module.
        /// </summary>
        public static RecordingCommunicator InstallInto(MainModule mainModule)
        {
            PropertyInfo communicator = typeof(MainModule).GetProperty("ModuleCommunicator", BindingFlags.Instance | BindingFlags.NonPublic);
            lock (s_lockInstall)
            {
                if (communicator.GetValue(mainModule) is RecordingCommunicator installed)
                    return installed;
                var recorder = new RecordingCommunicator(mainModule);
                communicator.SetValue(mainModule, recorder);
                return recorder;
            }
        }

        public CXMLMessage[] All(Func<CXMLMessage, bool> match)
        {
            lock (m_listSent)
                return m_listSent.Where(match).ToArray();
        }

        /// <summary>
        /// Waits until a message sent so far matches; null after the timeout.
        /// </summary>
        public CXMLMessage WaitFor(Func<CXMLMessage, bool> match, int nTimeoutMs = 10000)
        {
            DateTime dtEnd = DateTime.UtcNow.AddMilliseconds(nTimeoutMs);
            lock (m_listSent)
            {
                while (true)
                {
                    CXMLMessage found = m_listSent.FirstOrDefault(match);
                    TimeSpan tsLeft = dtEnd - DateTime.UtcNow;
                    if (found != null || tsLeft <= TimeSpan.Zero)
                        return found;
                    Monitor.Wait(m_listSent, tsLeft);
                }
            }
        }
    }

    [Collection("SnmpConnectorMainModule")]
    public class SnmpConnectorTests
    {
        // Two SNMPv2c traps as snmptrap sends them ("-v 2c -c public"): 1.3.6.1.4.1.8072.2.3.0.1
        // with the string "disk full", and linkDown (1.3.6.1.6.3.1.1.5.3) with ifIndex 2.
        private const string TRAP_DISK_FULL = "306102010104067075626c6963a75402045c1e34f70201000201003046300f06082b060102010103004303027d9f3019060a2b060106030101040100060b2b06010401bf08020300013018060b2b06010401bf080203020104096469736b2066756c6c";
        private const string TRAP_LINK_DOWN = "305502010104067075626c6963a74802040359761b020100020100303a300f06082b060102010103004303027da03017060a2b06010603010104010006092b0601060301010503300e06092b0601020102020101020102";

        private static byte[] Hex(string strHex)
        {
            return Enumerable.Range(0, strHex.Length / 2).Select(i => Convert.ToByte(strHex.Substring(i * 2, 2), 16)).ToArray();
        }

        private static int FreeUdpPort()
        {
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        }

        private static string TrapType(CXMLMessage xmlMessage)
        {
            return xmlMessage.GetNodeValue("mm_message/mm_event/param[@name='TrapType']/value");
        }

        [Fact]
        public void TrapsBecomeEventsAndAMalformedPacketAWarning()
        {
            SnmpConnectorMainModule module = SnmpConnectorMainModule.Instance;
            RecordingCommunicator recorder = RecordingCommunicator.InstallInto(module);
            int nPort = FreeUdpPort();
            var service = new SnmpConnectorSubService { MainModule = module, Name = "SNMP Traps", IsActive = true, InterfaceIP = "127.0.0.1", Port = nPort };

            service.StartService(true);
            try
            {
                using (var agent = new UdpClient())
                {
                    var endpoint = new IPEndPoint(IPAddress.Loopback, nPort);
                    byte[] diskFull = Hex(TRAP_DISK_FULL);
                    // The receiver binds when the connector source initializes, just after the start.
                    CXMLMessage first = null;
                    for (int i = 0; i < 20 && first == null; i++)
                    {
                        agent.Send(diskFull, diskFull.Length, endpoint);
                        first = recorder.WaitFor(m => TrapType(m) == "1.3.6.1.4.1.8072.2.3.0.1", 500);
                    }
                    Assert.NotNull(first);
                    Assert.Equal("event", first.GetNodeValue("mm_message/mm_header/@type"));
                    Assert.Equal("disk full", first.GetNodeValue("mm_message/mm_event/param[@name='1.3.6.1.4.1.8072.2.3.2.1']/value"));
                    Assert.Equal(service.ServiceID.ToString(), first.GetNodeValue("mm_message/mm_header/@service_from_guid"));
                    Assert.Equal("127.0.0.1", first.GetNodeValue("mm_message/mm_event/param[@name='AgentAddress']/value"));

                    byte[] linkDown = Hex(TRAP_LINK_DOWN);
                    agent.Send(linkDown, linkDown.Length, endpoint);
                    CXMLMessage second = recorder.WaitFor(m => TrapType(m) == "1.3.6.1.6.3.1.1.5.3");
                    Assert.NotNull(second);
                    Assert.Equal("2", second.GetNodeValue("mm_message/mm_event/param[@name='1.3.6.1.2.1.2.2.1.1']/value"));

                    byte[] garbage = System.Text.Encoding.ASCII.GetBytes("garbage");
                    agent.Send(garbage, garbage.Length, endpoint);
                    CXMLMessage warning = recorder.WaitFor(m => m.GetNodeValue("mm_message/mm_info/@errorcode") == "14020");
                    Assert.NotNull(warning);
                    Assert.Equal("warning", warning.GetNodeValue("mm_message/mm_info/@status"));
                    Assert.Contains("Unexpected end of message", warning.GetNodeValue("mm_message/mm_info/description"));
                }
            }
            finally
            {
                service.StopService(true);
            }

            // Stopped, the port is free again.
            using (var rebind = new UdpClient(new IPEndPoint(IPAddress.Loopback, nPort))) { }
        }

        private sealed class FirstStartFailsService : SubService
        {
            private bool m_bFailed;
            public readonly List<string> Handled = new List<string>();

            protected override void Start()
            {
                if (m_bFailed)
                    return;
                m_bFailed = true;
                throw new InvalidOperationException("not ready");
            }

            protected override void HandleMessage(CXMLMessage xmlMessage)
            {
                Thread.Sleep(1500);
                lock (Handled)
                    Handled.Add(xmlMessage.GetNodeValue("mm_message/mm_header/@index"));
            }
        }

        [Fact]
        public void AServiceStartedAgainAfterAFailedStartHandlesEachMessageOnce()
        {
            RecordingCommunicator.InstallInto(SnmpConnectorMainModule.Instance);
            var service = new FirstStartFailsService { MainModule = SnmpConnectorMainModule.Instance, Name = "Second start", IsActive = true };
            service.StartService(false);
            service.AddMessage(new CXMLMessage("<mm_message><mm_header type=\"event\" index=\"1\"/></mm_message>"));
            service.StartService(false);
            try
            {
                service.AddMessage(new CXMLMessage("<mm_message><mm_header type=\"event\" index=\"2\"/></mm_message>"));
                Thread.Sleep(5000);
                lock (service.Handled)
                    Assert.Equal(new[] { "1", "2" }, service.Handled);
            }
            finally
            {
                service.StopService(false);
            }
        }
    }
}
