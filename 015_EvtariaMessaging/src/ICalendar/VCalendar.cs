/*
 * Models the top-level iCalendar VCALENDAR object. Single values such as VERSION, PRODID and
 * METHOD are tagged with PropertyAttribute. The VTIMEZONE and VEVENT lists are tagged with
 * ComponentAttribute instead, which marks them as nested child components rather than plain
 * properties. Names starting with X- are nonstandard extension properties, which iCalendar allows
 * beside the standard ones.
 */
using System;
using System.Collections.Generic;
using Evtaria.Messaging.ICalendar.Common;
using Evtaria.Messaging.ICalendar.Properties;


namespace Evtaria.Messaging.ICalendar {
	/// <summary>
	/// Summary description for VCalendar.
	/// </summary>
	[ComponentAttribute("VCALENDAR")] 
	public class VCalendar : Component 
	{
		public VCalendar() : base("VCALENDAR") 
		{
			
		}		
	
		[PropertyAttribute("VERSION", "2.0")] 
		public PropertyText Version {get;set;}
		
		[PropertyAttribute("PRODID","-//Evtaria GmbH//Enterprise Alert 2012")] 
		public PropertyText ProdID {get;set;}

		[PropertyAttribute("METHOD","PUBLISH")] 
		public PropertyText Method {get;set;}


		/// <summary>
		/// Time zones and events are lists, because one calendar can hold any number of VTIMEZONE
		/// and VEVENT blocks.
		/// </summary>
		[ComponentAttribute("VTIMEZONE")] 
		public List<VTimeZone> TimeZones {get;set;}
		
		
		[ComponentAttribute("VEVENT")] 
		public List<VEvent> Events {get;set;}

		[PropertyAttribute("X-CALSTART")] 
		public PropertyDateTime X_CalStart {get;set;}
		
		[PropertyAttribute("X-CALEND")] 
		public PropertyDateTime X_CalEnd {get;set;}
		
		[PropertyAttribute("X-CLIPSTART")] 
		public PropertyDateTime X_ClipStart {get;set;}

		[PropertyAttribute("X-CLIPEND")] 
		public PropertyDateTime X_ClipEnd {get;set;}

		[PropertyAttribute("X-WR-RELCALID")] 
		public PropertyText X_WrRelCalID {get;set;}

		[PropertyAttribute("X-WR-CALNAME")] 
		public PropertyText X_WrCalName {get;set;}

		[PropertyAttribute("X-PRIMARY-CALENDAR")] 
		public PropertyBoolean X_PrimaryCalendar {get;set;}

		[PropertyAttribute("X-OWNER")] 
		public PropertyCalAddress X_Owner {get;set;}

		/// <summary>
		/// The working-hour start and end are typed as date-times, while the matching day set stays
		/// raw text.
		/// </summary>
		[PropertyAttribute("X-MS-OLK-WKHRSTART")] 
		public PropertyDateTime X_MsOlkWeekHourStart {get;set;}

		[PropertyAttribute("X-MS-OLK-WKHREND")] 
		public PropertyDateTime X_MsOlkWeekHourEnd {get;set;}

		[PropertyAttribute("X-MS-OLK-WKHRDAYS")] 
		public PropertyText X_MsOlkWeekHourDays {get;set;}
	}
}
