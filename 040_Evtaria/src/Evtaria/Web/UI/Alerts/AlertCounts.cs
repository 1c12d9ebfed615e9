/*
 * Flattens alert totals keyed by AlertStatusViews into one serializable object with a count per
 * status. FromDictionary is the only builder shown. It ignores keys it does not read, and any
 * status missing from the map stays at zero.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;
using Evtaria.Models.Alerts;

namespace Evtaria.Web.UI.Alerts
{
	/// <summary>
	/// Auto-properties marked with DataMember, so DataContract serialization writes every count.
	/// </summary>
	[Serializable]
	[DataContract]
	public class AlertCounts
	{
		[DataMember]
		public int Open { get; set; }

		[DataMember]
		public int Overdue { get; set; }

		[DataMember]
		public int Acknowledged { get; set; }

		[DataMember]
		public int Closed { get; set; }

		public static AlertCounts FromDictionary( Dictionary<AlertStatusViews, int> dictionary )
		{
			// A null or empty map gives all four counts at zero, the same result as the per-key
			// fallbacks below.
			if( dictionary == null || dictionary.Count == 0 )
				return new AlertCounts();

			// Each status is looked up on its own, so a map holding only Overdue = 3 gives Open 0,
			// Overdue 3, Acknowledged 0, Closed 0.
			return new AlertCounts
				   {
					   Open = dictionary.ContainsKey( AlertStatusViews.Open ) ? dictionary[AlertStatusViews.Open] : 0,
					   Overdue = dictionary.ContainsKey( AlertStatusViews.Overdue ) ? dictionary[AlertStatusViews.Overdue] : 0,
					   Acknowledged = dictionary.ContainsKey( AlertStatusViews.Acknowledged ) ? dictionary[AlertStatusViews.Acknowledged] : 0,
					   Closed = dictionary.ContainsKey( AlertStatusViews.Closed ) ? dictionary[AlertStatusViews.Closed] : 0
				   };
		}
	}
}
