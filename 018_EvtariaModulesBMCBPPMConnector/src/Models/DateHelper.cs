using System;

namespace Evtaria.Modules.BMCBPPMConnector.Models
{
	/// <summary>
	/// The event manager's time stamps: the "date" slot is text (yyyyMMddHHmmss.ffffff with the
	/// server's UTC offset), every other date slot counts seconds since 1970-01-01 UTC.
	/// </summary>
	public static class DateHelper
	{
		private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// A time of kind Unspecified is taken as UTC.
		/// </summary>
		public static long ConvertToUnixTimestamp(DateTime dateTime)
		{
			DateTime utc = dateTime.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(dateTime, DateTimeKind.Utc) : dateTime.ToUniversalTime();
			return (long)(utc - Epoch).TotalSeconds;
		}

		public static DateTime ConvertFromUnixTimestamp(long nTimestamp)
		{
			return Epoch.AddSeconds(nTimestamp);
		}

		public static bool DateKeyNeedsEpochFormat(this string strDateKey)
		{
			return strDateKey != EventSlotIdentifier.Date;
		}
	}
}
