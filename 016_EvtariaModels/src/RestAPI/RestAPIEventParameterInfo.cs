/*
 * Maps a path to an event parameter. Name and DisplayName pass straight through to the
 * EventParameterInfo each instance creates.
 */
using Evtaria.Models.Events;

namespace Evtaria.Models.RestAPI
{
    public class RestAPIEventParameterInfo
    {
        public int ID { get; set; }
        public int RestAPIClientID { get; set; }
        public string Path { get; set; }
        public RestAPIEventParameterOptions Options { get; set; }

        /// <summary>
        /// Both pass-through properties throw NullReferenceException if EventParameter is set to
        /// null.
        /// </summary>
        public string Name
        {
            get { return EventParameter.Name; }
            set { EventParameter.Name = value; }
        }

        public string DisplayName
        {
            get { return EventParameter.DisplayName; }
            set { EventParameter.DisplayName = value; }
        }

        public EventParameterInfo EventParameter { get; set; } = new EventParameterInfo();
    }
}
