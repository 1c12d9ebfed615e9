/*
 * Holds the time zone used to show alert details, starting from DateTimeManager's default display
 * zone.
 */
using System;
using System.Web;
using Evtaria.Models.Alerts;

namespace Evtaria.Web.UI.Alerts
{
    public class AlertDetailsManagerSettings
    {
        public TimeZoneInfo TimeZoneDisplay { get; set; }

        public AlertDetailsManagerSettings()
        {
            TimeZoneDisplay = DateTimeManager.DEFAULT_TIMEZONE_DISPLAY;
        }
    }
}
