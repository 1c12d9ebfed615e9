/*
 * Serializable model of one event parameter shown under a policy. It holds an optional order index
 * and display options, the parameter's name and display text, and the last value seen.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.Events
{
    [Serializable]
    [DataContract]
    public class EventParameterDisplayed
    {
        /// <summary>
        /// Largest value OrderIndex can hold, equal to int.MaxValue.
        /// </summary>
        public const int MAX_ORDER_INDEX = int.MaxValue;

        [DataMember]
        public int? ID { get; set; }

        [DataMember]
        public int PolicyID { get; set; }

        [DataMember]
        public int? OrderIndex { get; set; }

        [DataMember]
        public EventParameterDisplayedOptions? DisplayOptions { get; set; }

        [DataMember]
        public int ParameterID { get; set; }

        [DataMember]
        public string ParameterName { get; set; }

        [DataMember]
        public string ParameterDisplay { get; set; }

        [DataMember]
        public string LastEventValue { get; set; }

        public override string ToString()
        {
            // Placeholder 4 is OrderIndex. For example, id 12, index 3, name Host, display Host
            // name and value srv01 gives "12-3:Host (Host name) - srv01", and a null OrderIndex
            // formats as empty, giving "12-:Host ...".
            return string.Format("{0}-{4}:{1} ({2}) - {3}", this.ParameterID, this.ParameterName, this.ParameterDisplay, this.LastEventValue, this.OrderIndex);
        }
    }
}
