/*
 * Presents an exception day of an on-call plan through the shared special-day base: ExceptionDay
 * renames the base Day, and Options views the base's integer OptionsInt as exception-day flags.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    [Serializable]
    [DataContract()]
    public class OnCallPlanExceptionDayInfo : OnCallPlanSpecialDayInfo
    {
        private OnCallPlanExceptionDayOptions? _options = null;

        public DateTime ExceptionDay
        {
            get
            {
                return base.Day;
            }
            set
            {
                base.Day = value;
            }
        }

        /// <summary>
        /// The first read casts OptionsInt and caches the result in _options, and the setter
        /// updates both. Once the cache is filled, later direct writes to OptionsInt are not seen
        /// here.
        /// </summary>
        public OnCallPlanExceptionDayOptions Options
        {
            get
            {
                if (!this._options.HasValue)
                    this._options = (OnCallPlanExceptionDayOptions)this.OptionsInt;
                return this._options.Value;
            }
            set
            {
                this._options = value;
                this.OptionsInt = (int)value;
            }
        }
    }
}
