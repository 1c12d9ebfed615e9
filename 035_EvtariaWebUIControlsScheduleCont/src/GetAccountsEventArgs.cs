/*
 * Empty event-argument type that adds no data to the base EventArgs.
 */
using System;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
    public class GetAccountsEventArgs : EventArgs
    {
        public GetAccountsEventArgs() { }

    }
}
