/*
 * Presents a holiday of an on-call plan through the shared special-day base: Holiday is another
 * name for the base Day, and Options views the base's integer OptionsInt as holiday flags.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.OnCall
{
    [Serializable]
    [DataContract()]
    public class OnCallPlanHolidayInfo : OnCallPlanSpecialDayInfo
    {
        private OnCallPlanHolidayOptions? _options = null;

        public DateTime Holiday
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
        /// Cast once from OptionsInt on the first read and kept in _options; setting writes the
        /// cache and OptionsInt together.
        /// </summary>
        public OnCallPlanHolidayOptions Options
        {
            get
            {
                if (!this._options.HasValue)
                    this._options = (OnCallPlanHolidayOptions)this.OptionsInt;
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
