using System;
using System.Configuration;

namespace Evtaria.WebService.EAClientAPI
{
	/// <summary>
	/// Settings of the mobile client API from the site's Web.config appSettings.
	/// </summary>
	internal static class ApplicationSettings
	{
		/// <summary>
		/// The categories that write extra log lines, a <see cref="LoggingCategories"/> value
		/// given by name ("Auth, ResponseCaching") or number ("9") in "mapi:LoggingCategories".
		/// </summary>
		public static LoggingCategories LoggingCategories
		{
			get
			{
				LoggingCategories categories;
				if (Enum.TryParse(ConfigurationManager.AppSettings["mapi:LoggingCategories"], true, out categories))
					return categories;

				return LoggingCategories.Default;
			}
		}

		public static bool AuthLogging
		{ get { return (LoggingCategories & LoggingCategories.Auth) != 0; } }

		public static bool ResponseCacheLogging
		{ get { return (LoggingCategories & LoggingCategories.ResponseCaching) != 0; } }

		/// <summary>
		/// The profile ID that <see cref="Mobile.Identity.OverrideIdentityAttribute"/> signs every
		/// request in as ("mapi:OverrideIdentityID").
		/// </summary>
		public static int OverrideIdentityID
		{
			get
			{
				int nID;
				int.TryParse(ConfigurationManager.AppSettings["mapi:OverrideIdentityID"], out nID);
				return nID;
			}
		}
	}
}
