using Evtaria.Common.Definitions.EnterpriseAlert;
using System;

namespace Evtaria.Web.UI
{
    #region EventArgsSourceOptions
    /// <summary>
    /// EventArgs Object that contain specific source options
    /// </summary>
    public class EventArgsSourceOptions : EventArgs
    {
        /// <summary>
        /// Returns the source options
        /// </summary>
        public EventProviderOptions SourceOptions
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sourceOptions">Source options</param>
        public EventArgsSourceOptions(EventProviderOptions sourceOptions)
        {
            SourceOptions = sourceOptions;
        }
    }
    #endregion
}
