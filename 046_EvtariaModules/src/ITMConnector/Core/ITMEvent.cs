namespace Evtaria.Modules.ITMConnector.Core
{
    using System;

    #region ITM Event
    /// <summary>
    /// Represents an ITM Situation that is used internally by monitor
    /// as a means to inject events into the MMEA
    /// </summary>
    internal sealed class ITMEvent
    {
        /// <summary>
        /// Id of the event, we are using this for paging results
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Scopes every query in EventDataManager.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Gets or sets SituationName. identifies the situation in ITM
        /// </summary>
        public string SituationName { get; set; }

        /// <summary>
        /// Gets or sets SituationOriginnode. identifies the system image of the node the agent resides on
        /// </summary>
        public string SituationOriginnode { get; set; }
        public string SituationNode { get; set; }
        public string SituationDisplayItem { get; set; }
        public long SituationTimestamp { get; set; }
        public DateTime InsertTimestamp { get; set; }
        /// <summary>
        /// int here but TinyInt in the table, so values must stay within 0 to 255 to round-trip.
        /// </summary>
        public int EventType { get; set; }
        public int LifeCycleState { get; set; }
    }
    #endregion ITM Event
}
