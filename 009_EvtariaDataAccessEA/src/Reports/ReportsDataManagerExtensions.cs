/*
 * Converts the report, subscriber and profile entities into the AlertReportInfo and
 * AlertReportSubscriberInfo models, and copies report settings from a model back onto an entity.
 * Null inputs mostly give null instead of an exception, and failures while reading related profile
 * data are swallowed, so callers still get a partly filled model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using Evtaria.Models.Reports;

namespace Evtaria.DataAccess.EA.Reports
{
	internal static class ReportsDataManagerExtensions
	{
		public static AlertReportInfo ToReportInfo(this AlertReport report, IEnumerable<AlertReportSubscriber> subscribers = null)
		{
			if (report == null)
				return null;

			// The stored integer type is parsed with None given as the fallback value.
			var info = new AlertReportInfo
			{
				Id = report.ID,
				Interval = report.Interval,
				Options = report.Options,
				Start = report.Start,
				Type = EnumHelper.ParseToEnum<AlertReportTypes>(report.Type, AlertReportTypes.None)
			};
			// Without subscribers, Subscribers is left unset; any exception while building the
			// list is swallowed and the report info is still returned.
			if (subscribers != null)
				try
				{
					// ToList enumerates inside the try, so lazy loads of profile data happen here
					// while the caller's context is still open.
					info.Subscribers = subscribers.ToSubscriberInfos().ToList();
				}
				catch { }

			return info;
		}

		public static AlertReportSubscriberInfo ToSubscriberInfo(this AlertReportSubscriber subscriber)
		{
			if (subscriber == null)
				return null;

			var info = new AlertReportSubscriberInfo
			{
				AlertReportId = subscriber.AlertReportID,
				LastSent = subscriber.LastSent,
				ProfileId = subscriber.ProfileID,
				Options = subscriber.Options
			};

			// If reading the related profile fails, the name and mail fields stay unset. FullName
			// uses ADRNAME when it is non-empty and otherwise falls back to PROFNAME.
			try
			{
				info.UserName = subscriber.MMPROFILE.PROFNAME;
				info.FullName = !String.IsNullOrEmpty(subscriber.MMPROFILE.ADRNAME) ? subscriber.MMPROFILE.ADRNAME : subscriber.MMPROFILE.PROFNAME;
				info.Mail = subscriber.MMPROFILE.ADREMAIL;
			}
			catch { }

			return info;
		}

		public static IEnumerable<AlertReportSubscriberInfo> ToSubscriberInfos(this IEnumerable<AlertReportSubscriber> subscribers)
		{
			// Deferred: conversion runs only when the result is enumerated, and null entries are
			// dropped.
			if (subscribers != null)
				return subscribers.Select(ToSubscriberInfo).Where(x => x != null);

			return null;
		}

		/// <summary>
		/// Unlike the subscriber overload, this uses IsNullOrWhiteSpace, so an ADRNAME of only
		/// spaces also falls back to PROFNAME.
		/// </summary>
		internal static AlertReportSubscriberInfo ToSubscriberInfo(this MMPROFILE profile)
		{
			return new AlertReportSubscriberInfo
			{
				ProfileId = profile.ID,
				UserName = profile.PROFNAME,
				FullName = !String.IsNullOrWhiteSpace(profile.ADRNAME) ? profile.ADRNAME : profile.PROFNAME,
				Mail = profile.ADREMAIL,
				AlertReportId = 0,
				LastSent = null,
				Options = (Int32)AlertReportSubscriberOptions.None
			};
		}

		/// <summary>
		/// Returns the same report for chaining. A null report gives null, and a null reportInfo
		/// leaves the report unchanged; Type is stored as the enum's integer value.
		/// </summary>
		public static AlertReport UpdateReportSettings(this AlertReport report, AlertReportInfo reportInfo)
		{
			if (report == null)
				return null;

			if (reportInfo == null)
				return report;

			report.Interval = reportInfo.Interval;
			report.Options = reportInfo.Options;
			report.Start = reportInfo.Start;
			report.Type = (Int32)reportInfo.Type;
			return report;
		}
	}
}
