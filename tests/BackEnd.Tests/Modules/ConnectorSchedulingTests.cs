using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Evtaria.Modules.EA;
using Evtaria.Modules.SnmpConnector;
using Evtaria.Xml;
using Xunit;

namespace BackEnd.Tests.Modules
{
    /// <summary>
    /// When a connector service hands the messages it is given to its source: at once, or gathered
    /// into one batch while they keep arriving within the coherence interval.
    /// </summary>
    [Collection("SnmpConnectorMainModule")]
    public class ConnectorSchedulingTests
    {
        /// <summary>
        /// A connector source that only notes the size of each batch and when it came.
        /// </summary>
        private sealed class BatchRecordingConnector : ConnectorSubService
        {
            public readonly List<int> Batches = new List<int>();
            public readonly Stopwatch Clock = Stopwatch.StartNew();
            public long LastBatchAtMs;
            public Action DuringBatch;

            protected override void HandleMessage(CXMLMessage xmlMessage) { }

            protected override ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
            {
                DuringBatch?.Invoke();
                lock (Batches)
                {
                    Batches.Add(arrayMessages.Length);
                    LastBatchAtMs = Clock.ElapsedMilliseconds;
                    Monitor.PulseAll(Batches);
                }
                return new ConnectorServiceHandleResult<CXMLMessage>(true) { HandledItems = arrayMessages };
            }

            protected override ConnectorServiceTaskResult ConnectorSource_CheckThirdPartySystemConnectivity() { return new ConnectorServiceTaskResult(true); }

            protected override ConnectorServiceSettings ConnectorSource_GetSettings() { return new ConnectorServiceSettings(); }

            protected override ConnectorServiceTaskResult ConnectorSource_Initialize() { return new ConnectorServiceTaskResult(true); }

            protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize() { return new ConnectorServiceTaskResult(true); }

            public string WaitForBatches(int nCount, int nTimeoutMs = 5000)
            {
                lock (Batches)
                {
                    while (Batches.Count < nCount && Monitor.Wait(Batches, nTimeoutMs)) { }
                    return string.Join(",", Batches);
                }
            }
        }

        /// <summary>
        /// A connector source of the newer kind whose initialization lasts until the test lets it
        /// end; it notes the size of each batch.
        /// </summary>
        private sealed class GatedConnectorV2 : ConnectorSubServiceV2
        {
            public readonly ManualResetEvent InitializationAllowed = new ManualResetEvent(false);
            public readonly List<int> Batches = new List<int>();

            protected override void HandleMessage(CXMLMessage xmlMessage) { }

            protected override ConnectorServiceHandleResult<CXMLMessage> ConnectorSource_HandleMessages(CXMLMessage[] arrayMessages)
            {
                lock (Batches)
                {
                    Batches.Add(arrayMessages.Length);
                    Monitor.PulseAll(Batches);
                }
                return new ConnectorServiceHandleResult<CXMLMessage>(true) { HandledItems = arrayMessages };
            }

            protected override ConnectorServiceSettings ConnectorSource_GetSettings() { return new ConnectorServiceSettings(); }

            protected override ConnectorServiceTaskResult ConnectorSource_Initialize() { InitializationAllowed.WaitOne(); return new ConnectorServiceTaskResult(true); }

            protected override ConnectorServiceTaskResult ConnectorSource_Uninitialize() { return new ConnectorServiceTaskResult(true); }

            protected override ConnectorServiceTaskResult ConnectorSource_CheckConnectionHealth() { return new ConnectorServiceTaskResult(true); }

            protected override ConnectorServicePollingResult ConnectorSource_PullThirdPartyItems() { return new ConnectorServicePollingResult(0); }
        }

        private static BatchRecordingConnector Connector(int nCoherenceMs, int nMaxWithinInterval)
        {
            RecordingCommunicator.InstallInto(SnmpConnectorMainModule.Instance);
            var connector = new BatchRecordingConnector { MainModule = SnmpConnectorMainModule.Instance, Name = "Batches", MaxMessagesWithinInterval = nMaxWithinInterval };
            connector.IntervalsAndDelays.CoherenceMessagesInterval = nCoherenceMs;
            return connector;
        }

        [Fact]
        public void TheFirstMessageGoesAtOnceAndTheFollowingOnesAsOneBatchAfterTheInterval()
        {
            BatchRecordingConnector connector = Connector(800, 35);

            connector.AddMessage(new CXMLMessage());
            Assert.Equal("1", connector.WaitForBatches(1));
            // the handling thread empties the queue right after its batch
            Thread.Sleep(100);

            long lSentAtMs = connector.Clock.ElapsedMilliseconds;
            for (int i = 0; i < 3; i++)
                connector.AddMessage(new CXMLMessage());

            Assert.Equal("1,3", connector.WaitForBatches(2));
            Assert.True(connector.LastBatchAtMs - lSentAtMs >= 700, (connector.LastBatchAtMs - lSentAtMs).ToString());
        }

        [Fact]
        public void MoreMessagesThanTheMaximumWithinTheIntervalGoAtOnce()
        {
            BatchRecordingConnector connector = Connector(5000, 2);

            connector.AddMessage(new CXMLMessage());
            Assert.Equal("1", connector.WaitForBatches(1));
            // the handling thread empties the queue right after its batch
            Thread.Sleep(100);

            long lSentAtMs = connector.Clock.ElapsedMilliseconds;
            for (int i = 0; i < 3; i++)
                connector.AddMessage(new CXMLMessage());

            Assert.Equal("1,3", connector.WaitForBatches(2));
            Assert.True(connector.LastBatchAtMs - lSentAtMs < 2000, (connector.LastBatchAtMs - lSentAtMs).ToString());
        }

        [Fact]
        public void AMessageThatArrivesWhileABatchIsOutGoesWithTheNextBatch()
        {
            BatchRecordingConnector connector = Connector(300, 35);
            connector.DuringBatch = () => { connector.DuringBatch = null; connector.AddMessage(new CXMLMessage()); };

            connector.AddMessage(new CXMLMessage());

            Assert.Equal("1,1", connector.WaitForBatches(2));
        }

        [Fact]
        public void TheNewerConnectorHandsNoBatchBeforeItsSourceIsInitializedAndAFullQueueAfterwards()
        {
            RecordingCommunicator.InstallInto(SnmpConnectorMainModule.Instance);
            var connector = new GatedConnectorV2 { MainModule = SnmpConnectorMainModule.Instance, Name = "Gated", IsActive = true, MaxMessagesWithinInterval = 2 };
            connector.IntervalsAndDelays.CoherenceMessagesInterval = 200;
            connector.StartService(true);
            try
            {
                // the third message overflows the queue while the source is still initializing
                for (int i = 0; i < 3; i++)
                    connector.AddMessage(new CXMLMessage());
                lock (connector.Batches)
                    Assert.Empty(connector.Batches);

                connector.InitializationAllowed.Set();
                lock (connector.Batches)
                {
                    while (connector.Batches.Count == 0 && Monitor.Wait(connector.Batches, 5000)) { }
                    Assert.Equal(new[] { 3 }, connector.Batches);
                }
            }
            finally
            {
                connector.InitializationAllowed.Set();
                connector.StopService(true);
            }
        }
    }
}
