/*
 * Reads and updates per-user data for mobile clients: a profile summary with a time zone
 * abbreviation, the profile image, whether a PIN is set, the alerts-off state, team membership and
 * contact addresses. Most methods open their own data context through GetDataContext and dispose
 * it before returning. The alerts-off state is kept in two places, a bit in PROFSTATUS and an end
 * time in the profile extension row, and UpdateUserAlertsOffUntil writes both in one submit.
 * GetUserContactAddresses first narrows profiles through GetProfilesQuery, which picks a query by
 * scope, and then turns each profile's fixed address fields and extra address rows into a
 * ContactAddress list keyed by profile ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Profiles;
using MobiModels = Evtaria.Models.Mobile.Profiles;
using Evtaria.Models.AccessControl;
using AccessControl = Evtaria.DataAccess.EA.AccessControl;
using Evtaria.Models.Mobile.Profiles.Enumerations;
using Evtaria.DataAccess.EA.Teams;
using Evtaria.Models.Mobile.Profiles;
using System.Text.RegularExpressions;


namespace Evtaria.DataAccess.Mobile.Profiles
{
	public class UsersDataManager : BaseDataManager
	{
		/// <summary>
		/// Returns null for an unknown ID. Name falls back to PROFNAME when ADRNAME is blank, and
		/// TimezoneAbbreviation stays null when the user has no time zone.
		/// </summary>
		public static MobiModels.UserProfile GetUserProfile(int nId)
		{
			using (GetDataContext())
			{
				var user = ProfileDataManager.GetProfileById(nId);
				if (user == null)
				{
					return null;
				}
				
				TimeZoneInfo timeZoneInfo = TimeZoneInfo.Local;
				string timezoneAbbreviation = null;
				if (user.TimeZone != null)
				{
					// An ID the system does not recognise is swallowed here, so the server's local
					// zone is used to pick between the two stored abbreviations.
					try
					{
						timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(user.TimeZone.TimeZoneID);
					} catch { }
					DateTime nowInUserTimezone = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZoneInfo);
					// Daylight saving is judged at the current moment in that zone, so the same
					// user gets ShortNameDaylight in summer and ShortName in winter.
					timezoneAbbreviation = timeZoneInfo.IsDaylightSavingTime(nowInUserTimezone) ? user.TimeZone.ShortNameDaylight : user.TimeZone.ShortName;
				}

				return new MobiModels.UserProfile()
				{
					ID = user.ID,
					Name = string.IsNullOrWhiteSpace(user.ADRNAME) ? user.PROFNAME : user.ADRNAME,
					TimezoneAbbreviation = timezoneAbbreviation
				};
			}
		}

		public static FileContent GetUserProfileImage(int userId)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				// FirstOrDefault gives the type's default when no extension row exists for the
				// user.
				return dataContext.ProfilesExtensions.Where(e => e.ID == userId).Select(e => e.FileContent).FirstOrDefault();
			}
		}

		public static bool UserHasPin(int userId)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				var profileExtension = dataContext.ProfilesExtensions.FirstOrDefault(e => e.ID == userId);
				// A PIN counts as set only when an extension row exists and its RemoteActionPIN is
				// not null.
				return profileExtension != null && profileExtension.RemoteActionPIN != null;
			}
		}

		public static MobiModels.AlertsOffOptions GetUserAlertsOffUntil(int userId)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				// Profiles without an extension row are filtered out here, so they get the default
				// below even if their status bit is set.
				var options = dataContext.MMPROFILEs.Where(p => p.ID == userId && p.ProfilesExtension != null).Select(
					p => new MobiModels.AlertsOffOptions()
					{
						UserId = userId,
						AlertsOff = (p.PROFSTATUS & (int)Evtaria.Common.Definitions.UserStatus.AlertingUnavailable) != 0,
						AlertsOffUntil = p.ProfilesExtension.AlertsOffUntil
					}).FirstOrDefault();
				// An unknown user, or one without an extension row, is reported as alerts on with
				// no end time.
				if (options == null)
				{
					options = new MobiModels.AlertsOffOptions()
					{
						UserId = userId,
						AlertsOff = false,
						AlertsOffUntil = null
					};
				}
				return options;
			}
		}

		public static MobiModels.AlertsOffOptions UpdateUserAlertsOffUntil(MobiModels.AlertsOffOptions options)
		{
			using (MMEADataContext dataContext = GetDataContext())
			{
				var dbProfile = dataContext.MMPROFILEs.Where(p => p.ID == options.UserId).FirstOrDefault();
				if (dbProfile == null)
				{
					return null;
				}
				// Creates the extension row on demand so that the end time has somewhere to be
				// stored.
				if (dbProfile.ProfilesExtension == null)
				{
					dbProfile.ProfilesExtension = new ProfilesExtension();
				}
				// The end time is kept only while alerts are off, and turning alerts back on
				// clears it.
				dbProfile.ProfilesExtension.AlertsOffUntil = options.AlertsOff ? options.AlertsOffUntil : null;
				if (options.AlertsOff)
				{
					// The OR and the AND with the inverted flag change only the
					// AlertingUnavailable bit and leave every other status bit as it was.
					dbProfile.PROFSTATUS |= (int)Evtaria.Common.Definitions.UserStatus.AlertingUnavailable;
				}
				else
				{
					dbProfile.PROFSTATUS &= ~(int)Evtaria.Common.Definitions.UserStatus.AlertingUnavailable;
				}
				dataContext.SubmitChanges();

				// The caller's object is overwritten with the stored values and returned, so it
				// reflects what was actually saved.
				options.AlertsOff = ((dbProfile.PROFSTATUS & (int)Evtaria.Common.Definitions.UserStatus.AlertingUnavailable) != 0);
				options.AlertsOffUntil = dbProfile.ProfilesExtension.AlertsOffUntil;
	
				return options;
			}
		}


		public static List<MobiModels.Team> GetTeamsUserIsMemberOf(int profileID, bool isGSA, Evtaria.Models.Teams.TeamUserTypes? memberType = null)
		{
			// The nullable enum cast maps by underlying value, and a null stays null.
			return Evtaria.DataAccess.EA.Teams.ServiceTeamDataManager.GetTeamsUserIsMemberOf(profileID,isGSA, (TeamUserTypes?)memberType).Select(t =>
				new MobiModels.Team { ID = t.ID, Name = t.Name }
			).ToList();
		}

		/// <summary>
		/// Managers are listed first with IsManager set. A manager who is also a plain member
		/// appears only once, as a manager.
		/// </summary>
		public static List<MobiModels.TeamMemberBaseInfo> GetTeamMembers(int userId, bool isGSA, int teamId)
		{
			List<TeamMemberBaseInfo> members = new List<TeamMemberBaseInfo>();

			//1st get all defined team managers:
			members.AddRange(
				ServiceTeamDataManager.GetTeamManagers(userId, isGSA, teamId).Select(m => new TeamMemberBaseInfo { ID = m.ProfileID, IsManager = true })
			);

			//then all normal team members except those who are already loaded as team managers:
			IEnumerable<ServiceTeamUser> teamMembers = ServiceTeamDataManager.GetTeamMembers(userId, isGSA, teamId, null, null);
			members.AddRange(
				teamMembers.Where(m => !members.Any(r => r.ID == m.ProfileID)).Select(m => new TeamMemberBaseInfo { ID = m.ProfileID, IsManager = false })
			);

			return members;
		}


		/// <summary>
		/// Throws ArgumentNullException for a null context and UnsupportedScopeException for any
		/// scope not handled below.
		/// </summary>
		internal static IQueryable<MMPROFILE> GetProfilesQuery(MMEADataContext context, int userId, ScopeTypes scope)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}

			switch (scope)
			{
				case ScopeTypes.None:
					// None yields a query that matches no rows but can still be composed further,
					// so callers simply get empty results.
					return context.MMPROFILEs.Where(p => false == true);
				case ScopeTypes.System:
					return GetProfilesQuerySystem(context);
				case ScopeTypes.Tenant:
					return GetProfilesQueryTenant(context, userId);
				case ScopeTypes.Team:
					return GetProfilesQueryTeam(context, userId);
				case ScopeTypes.Self:
					return GetProfilesQuerySelf(context, userId);
				default:
					throw new UnsupportedScopeException(scope);
			}
		}

		/// <summary>
		/// System scope returns every profile.
		/// </summary>
		private static readonly Func<MMEADataContext, IQueryable<MMPROFILE>> GetProfilesQuerySystem = (context) =>
		{
			return context.MMPROFILEs.Select(p => p);
		};

		internal static readonly Func<MMEADataContext, int, IQueryable<MMPROFILE>> GetProfilesQueryTenant = (context, entityId) =>
		{
			// TenantEntities is joined with itself. Type-1 rows for entityId give that user's
			// tenants, and the other type-1 rows in those tenants give their user IDs. For
			// example, if user 5 shares tenant 2 with users 7 and 9, the result is 5, 7 and 9.
			var tenantUserIds = from t in context.TenantEntities
							 from t2 in context.TenantEntities
							where t2.EntityType == 1 && t2.EntityID == entityId && t.EntityType == 1 &&
								t2.TenantID == t.TenantID
							select t.EntityID;

			// The user's own profile is included even when it has no tenant row, and Distinct
			// removes repeats across shared tenants.
			var ret = (from m in context.MMPROFILEs
					   where m.ID == entityId || tenantUserIds.Contains(m.ID)
					   select m
					   ).Distinct();

			return ret;
		};

		private static readonly Func<MMEADataContext, int, IQueryable<MMPROFILE>> GetProfilesQueryTeam = (context, nProfileId) =>
		{
			// Collects the teams from the user's escalation rows, then keeps the user plus every
			// profile with an escalation row in any of those teams.
			return (from p in context.MMPROFILEs
					let teamIds = (from t in context.MMESCALATIONs where t.MMPROFILE != null && t.MMPROFILE.ID == nProfileId select t.TeamID).Distinct()
					where p.ID == nProfileId || p.MMESCALATIONs.Any(e => teamIds.Any(id => id == e.TeamID))
					select p).Distinct();
		};

		/// <summary>
		/// Self scope returns only the caller's own profile.
		/// </summary>
		private static readonly Func<MMEADataContext, int, IQueryable<MMPROFILE>> GetProfilesQuerySelf = (context, nProfileId) =>
		{
			return (context.MMPROFILEs.Where(p => p.ID == nProfileId)).Distinct();
		};

		/// <summary>
		/// Only profiles that are both requested and within the caller's scope get a key, so an
		/// empty userIds list gives an empty dictionary.
		/// </summary>
		public static Dictionary<int, List<ContactAddress>> GetUserContactAddresses(List<int> userIds, int userId, ScopeTypes scope)
		{
			Dictionary<int, List<ContactAddress>> addresses = new Dictionary<int, List<ContactAddress>>();
			using (MMEADataContext dataContext = GetDataContext())
			{
				//ToList needed below to get rid of expression building:
				foreach (MMPROFILE u in GetProfilesQuery(dataContext, userId, scope).Where(p => userIds.Contains(p.ID)).ToList())
				{
					// Addresses are added in a fixed order: phone, mobile, e-mail, SIP, and then
					// the extra rows in the order they are enumerated.
					List<ContactAddress> list = new List<ContactAddress>();
					if (!string.IsNullOrEmpty(u.ADRPHONE))
					{
						list.Add(new ContactAddress
						{
							MediaType = MediaTypes.VoiceCall,
							Address = u.ADRPHONE,
						});
					}
					if (!string.IsNullOrEmpty(u.ADRMOBILE))
					{
						// Takes the first number with an optional leading plus, its digit groups
						// joined and any text around it dropped, so "+41 79 123" becomes
						// "+4179123". When nothing matches, the stored text is used unchanged.
						Regex rx = new Regex(@"\+?[0-9][0-9 ]*");
						Match match = rx.Match(u.ADRMOBILE);

						list.Add(new ContactAddress
						{
							MediaType = MediaTypes.SMS,
							Address = string.IsNullOrEmpty(match.Value) ? u.ADRMOBILE : match.Value.Replace(" ", ""),
						});
					}
					if (!string.IsNullOrEmpty(u.ADREMAIL))
					{
						list.Add(new ContactAddress
						{
							MediaType = MediaTypes.Email,
							Address = u.ADREMAIL,
						});
					}
					if (!string.IsNullOrEmpty(u.ADRSIP))
					{
						list.Add(new ContactAddress
						{
							MediaType = MediaTypes.InstantMessage,
							Address = u.ADRSIP,
						});
					}
					// Unlike the fixed fields, the extra rows carry their ID and Site into the
					// result.
					foreach (ProfileContactAddress extra in u.ProfileContactAddresses)
					{
						switch(extra.MediaType) {
							case "Voice-Call": 
								// Voice calls are split by Site. Home and Mobile get their own
								// media types, and any other site, including null, is treated as
								// work.
								switch (extra.Site) {
									case "Home":
										list.Add(new ContactAddress
										{
											MediaType = MediaTypes.VoiceCallHome,
											Address = extra.Address,
											ID = extra.ID,
											SubType = extra.Site,
										});
										break;
									case "Mobile":
										list.Add(new ContactAddress
										{
											MediaType = MediaTypes.VoiceCallMobile,
											Address = extra.Address,
											ID = extra.ID,
											SubType = extra.Site,
										});
										break;
									default:
										list.Add(new ContactAddress
										{
											MediaType = MediaTypes.VoiceCallWork,
											Address = extra.Address,
											ID = extra.ID,
											SubType = extra.Site,
										});
										break;
									}
								break;
							case "SMS":
								list.Add(new ContactAddress
								{
									MediaType = MediaTypes.SMS,
									Address = extra.Address,
									ID = extra.ID,
									SubType = extra.Site,
								});
								break;
							case "E-mail":
								list.Add(new ContactAddress
								{
									MediaType = MediaTypes.Email, 
									Address = extra.Address,
									ID = extra.ID,
									SubType = extra.Site,
								});
								break;
							case "MMS":
								list.Add(new ContactAddress
								{
									MediaType = MediaTypes.MMS,
									Address = extra.Address,
									ID = extra.ID,
									SubType = extra.Site,
								});
								break;
							default:
								// Push and PushIP rows are dropped. Any other unrecognised media
								// type is kept as Other.
								if (extra.MediaType != "Push" && extra.MediaType != "PushIP") {
									list.Add(new ContactAddress
									{
										MediaType = MediaTypes.Other,
										Address = extra.Address,
										ID = extra.ID,
										SubType = extra.Site,
									});
								}
								break;
							}
					}
					// Dictionary.Add throws if the same profile ID reaches this point twice.
					addresses.Add(u.ID, list);
				}
			}
			return addresses;

		}
	}
}
