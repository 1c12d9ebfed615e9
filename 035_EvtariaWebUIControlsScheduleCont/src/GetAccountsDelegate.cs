/*
 * Defines a callback type that takes a sender and arguments and returns an Account array.
 */
using System;

namespace Evtaria.Web.UI.Controls.ScheduleControl
{
	public delegate Account[] GetAccountsDelegate( Object sender, GetAccountsEventArgs args );
}
