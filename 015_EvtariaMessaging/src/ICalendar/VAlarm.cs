/*
 * Models an iCalendar VALARM component: the constructor passes the component name to the Component
 * base class, and each PropertyAttribute tags a property with the iCalendar property name it
 * stands for.
 */
using System;
using System.Collections.Generic;
using Evtaria.Messaging.ICalendar.Common;
using Evtaria.Messaging.ICalendar.Properties;

namespace Evtaria.Messaging.ICalendar {
	/// <summary>
	/// Summary description for VAlarm.
	/// </summary>
	[ComponentAttribute("VALARM")] 
	public class VAlarm : Component 
	{
		public VAlarm() : base("VALARM") 
		{
		}
	
		[PropertyAttribute("TRIGGER")] 
		public PropertyDuration Trigger {get;set;}

		[PropertyAttribute("ACTION","DISPLAY")] 
		public PropertyText Action {get;set;}

		[PropertyAttribute("DESCRIPTION","Reminder")] 
		public PropertyText Description {get;set;}			

		[PropertyAttribute("SUMMARY")] 
		public PropertyText Summary {get;set;}

		/// <summary>
		/// ATTENDEE is the only property here held as a list, so one alarm can carry several
		/// attendee addresses under the same property name.
		/// </summary>
		[PropertyAttribute("ATTENDEE")] 
		public List<PropertyCalAddress> Attendees {get;set;}

		[PropertyAttribute("REPEAT")] 
		public PropertyInt Repeat {get;set;}
			
		[PropertyAttribute("DURATION")] 
		public PropertyDuration Duration {get;set;}
	}
}
