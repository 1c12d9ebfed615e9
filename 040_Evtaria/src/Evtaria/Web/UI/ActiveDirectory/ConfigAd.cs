/*
 * Holds the page-side models for Active Directory configuration and converts them to and from the
 * service's `ActiveDirectorySettings`. `ADSettings` is built from service settings plus media
 * manifests. It first turns the manifests into selectable media items, then parses the stored
 * default notification profile string against those items. `ToActiveDirectorySettings` goes the
 * other way: it joins the ordered profile back into a string and keeps only the full credentials
 * whose IDs the page still lists. `ConfigADData` bundles these settings with license text, teams,
 * roles and tenants, and can dump itself as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Media;
using Evtaria.Models.AccessControl;
using Evtaria.Models.ActiveDirectory;
using Evtaria.Models.Common;
using Evtaria.Models.Tenants;
using Evtaria.Models.Teams;

namespace Evtaria.Web.UI.ActiveDirectory
{
	/// <summary>
	/// Page copy of a credential. The copy constructor takes every field except `Password`, so
	/// passwords never travel in this model and are recovered by ID when saving.
	/// </summary>
	public class ADCredentials
	{
		public string AccountName { get; set; }
		public string Domain { get; set; }
		public string DistName { get; set; }
		public Guid ID { get; set; }
		public bool IsValid { get; set; }
		public string Password { get; set; }
		public bool UseSsl { get; set; }

		public ADCredentials()
		{
		}

		public ADCredentials(ActiveDirectoryCredentials credentials)
		{
			AccountName = credentials.AccountName;
			Domain = credentials.Domain;
			DistName = credentials.DistName;
			ID = credentials.ID;
			IsValid = credentials.IsValid;
			UseSsl = credentials.UseSsl;
		}

		/// <summary>
		/// A null input gives an empty list, never null.
		/// </summary>
		public static List<ADCredentials> FromActiveDirectoryCredentials(
			List<ActiveDirectoryCredentials> credentials)
		{
			List<ADCredentials> adCredentialses = new List<ADCredentials>();

			if (credentials != null)
				foreach (ActiveDirectoryCredentials credentialse in credentials)
				{
					adCredentialses.Add(new ADCredentials(credentialse));
				}
			return adCredentialses;
		}
	}

	public class ADSettings
	{
		public ADSettings()
		{
		}

		/// <summary>
		/// `MediaChainItems` has to be assigned before `DefaultNotificationProfile`, because the
		/// profile parser looks up its entries in `MediaChainItems`.
		/// </summary>
		public ADSettings(ActiveDirectorySettings settings, List<MediaTypesManifest> manifests)
		{
			this.SyncEnabled = settings.SyncEnabled;
			this.SyncInterval = settings.SyncInterval;
			this.SyncFeeds = settings.SyncFeeds;
			this.SyncDisabledUsers = settings.SyncDisabledUsers;
			this.AuthenticationMode = settings.AuthenticationMode;
			this.LastSync = settings.LastSync;
			this.Credentials = ADCredentials.FromActiveDirectoryCredentials(settings.Credentials);
			// Mappings whose `WebShowFormat` is `Unvisible` are left out of the page model, so
			// they are also absent when `ToActiveDirectorySettings` copies `Mappings` back.
			this.Mappings = settings.Mappings.Where(m => m.WebShowFormat != (int)Evtaria.Configuration.Items.WebShowFormat.ShowFormats.Unvisible).ToList();
			this.RegExMappings = settings.RegExMappings;
			this.VirtualDirectoryPath = settings.VirtualDirectoryPath;
			this.MediaChainItems = GetMediaChainItemInfoFromManifest(manifests);
			this.DefaultNotificationProfile = GetNotificationProfileFromString(settings.DefaultNotificationProfile);
		}

		public bool SyncEnabled { get; set; }

		public int SyncInterval { get; set; }

		public bool SyncFeeds { get; set; }

		public bool SyncDisabledUsers { get; set; }

		public AuthenticationModes AuthenticationMode { get; set; }

		public DateTime? LastSync { get; set; }

		public string LastSyncDisplay { get; set; }

		public string VirtualDirectoryPath { get; set; }

		public List<ADCredentials> Credentials { get; set; }

		public List<MediaChainItemInfo> DefaultNotificationProfile { get; set; }

		public List<MediaChainItemInfo> MediaChainItems { get; set; }

		public List<PropertyMapping> Mappings { get; set; }

		public List<RegExRule> RegExMappings { get; set; }

		/// <summary>
		/// After this call, `LastSync` is null and only the formatted text remains. A later
		/// `ToActiveDirectorySettings` therefore sends a null `LastSync`.
		/// </summary>
		public void SetDisplayValues(DateTimeManager dtManager)
		{
			this.LastSyncDisplay = dtManager.GetDateTimeDisplayString(this.LastSync);
			this.LastSync = null;

			foreach (PropertyMapping pm in this.Mappings)
			{
				if (pm.Type.HasValue)
					pm.DisplayName = GetPropertyTypeDisplayName(pm.Type.Value);
			}
		}

		/// <summary>
		/// Property types not listed in the switch get an empty string.
		/// </summary>
		public string GetPropertyTypeDisplayName(PropertyTypes type)
		{
			switch (type)
			{
				case PropertyTypes.CiscoIpPhone:
					return Resources.StringTable.PROPERTY_TYPE_CISCO_IP;
				case PropertyTypes.CostCenter:
					return Resources.StringTable.PROPERTY_TYPE_COST_CENTER;
				case PropertyTypes.Department:
					return Resources.StringTable.PROPERTY_TYPE_DEPARTMENT;
				case PropertyTypes.EMail:
					return Resources.StringTable.PROPERTY_TYPE_EMAIL;
				case PropertyTypes.EmployeeID:
					return Resources.StringTable.PROPERTY_TYPE_EMPLOYEE_ID;
				case PropertyTypes.Fax:
					return Resources.StringTable.PROPERTY_TYPE_FAX;
				case PropertyTypes.InstantMessage:
					return Resources.StringTable.PROPERTY_TYPE_IM;
				case PropertyTypes.Mobile:
					return Resources.StringTable.PROPERTY_TYPE_MOBILE;
				case PropertyTypes.Pager:
					return Resources.StringTable.PROPERTY_TYPE_PAGER;
				case PropertyTypes.Smartphone:
					return Resources.StringTable.PROPERTY_TYPE_SMARTPHONE;
				case PropertyTypes.VoiceHome:
					return Resources.StringTable.PROPERTY_TYPE_VOICE_HOME;
				case PropertyTypes.VoiceMobile:
					return Resources.StringTable.PROPERTY_TYPE_VOICE_MOBILE;
				case PropertyTypes.VoiceWork:
					return Resources.StringTable.PROPERTY_TYPE_VOICE_WORK;
				case PropertyTypes.TeamName:
					return Resources.StringTable.PROPERTY_TYPE_TEAM_NAME;
			}
			return String.Empty;
		}

		public ActiveDirectorySettings ToActiveDirectorySettings(List<ActiveDirectoryCredentials> credentials)
		{
			// `Credentials` starts empty, so the result has no credentials when either this list
			// or the passed list is null.
			ActiveDirectorySettings settings = new ActiveDirectorySettings
			{
				SyncEnabled = this.SyncEnabled,
				SyncInterval = this.SyncInterval,
				SyncFeeds = this.SyncFeeds,
				SyncDisabledUsers = this.SyncDisabledUsers,
				AuthenticationMode = this.AuthenticationMode,
				LastSync = this.LastSync,
				Credentials = new List<ActiveDirectoryCredentials>(),
				VirtualDirectoryPath = this.VirtualDirectoryPath
			};

			// Keeps each full credential whose ID matches one still listed on the page. Passwords
			// come from the passed list, since `ADCredentials` holds none.
			if (this.Credentials != null && credentials != null)
				settings.Credentials =
					credentials.Where(c => this.Credentials.Any(cr => Object.Equals(cr.ID, c.ID))).ToList();
			// `this.Mappings` and `this.RegExMappings` must be non-null, because `List.AddRange`
			// throws on null.
			settings.Mappings.AddRange(this.Mappings);
			settings.RegExMappings.AddRange(this.RegExMappings);
			// Transform the media profile list to a ";" separated string
			settings.DefaultNotificationProfile = String.Join(";", 
				DefaultNotificationProfile.OrderBy(p => p.Order).Select(p => GetNotificationProfileItem(p)).ToArray());

			return settings;
		}

		// A notification profile contains ";" separated media types. 
		// The manifest type of stand alone media types are the enum values of the media types.
		private string GetNotificationProfileItem(MediaChainItemInfo info)
		{
			return string.Format("{0}{1}", info.ManifestType, 
				String.IsNullOrEmpty(info.Site) ? "" : "/" + info.Site);
		}

		// Returns a list of MediaChainItemInfos.
		private List<MediaChainItemInfo> GetMediaChainItemInfoFromManifest(List<MediaTypesManifest> manifests)
		{
			List<MediaChainItemInfo> infos = new List<MediaChainItemInfo>();
			MediaChainManager mm = new MediaChainManager();
			foreach (var manifest in manifests)
			{
				if (manifest != null)
				{
					MediaChainMediaTypeInfo info = mm.GetMediaChainMediaTypeInfo(manifest);

					infos.Add(new MediaChainItemInfo
					{
						ID = manifest.ID,
						DisplayName = info != null? info.MediaTypeAndSiteDisplay : manifest.Media.ToString(),
						IconUrl = info != null? info.MediaTypeImageUrl : null,
						MediaType = Common.Definitions.MediaType.MediaTypesFromString(manifest.MediaType),
						ManifestType = manifest.MediaType,
						Site = manifest.Site,
						Order = 0
					});
				}
			}

			return infos;
		}

		/// <summary>
		/// Reverses `GetNotificationProfileItem`. For example, "T1/A;X;T2" with no X item yields T1
		/// at site A with Order 0 and T2 with Order 1. Unknown entries are dropped without leaving
		/// a gap in the numbering.
		/// </summary>
		private List<MediaChainItemInfo> GetNotificationProfileFromString(string strProfile)
		{
			List<MediaChainItemInfo> profileList = new List<MediaChainItemInfo>();

			if (String.IsNullOrEmpty(strProfile)) return profileList;

			string[] strItems = strProfile.Split(';');
			int order = -1;

			foreach (string strItem in strItems)
			{
				string strSite = String.Empty;
				string strType = strItem;

				// Splits at the first "/": the part before it is the manifest type and the rest is
				// the site.
				int iIndex = strItem.IndexOf('/');
				if (iIndex >= 0)
				{
					strSite = strItem.Substring(iIndex + 1, strItem.Length - iIndex - 1);
					strType = strItem.Substring(0, iIndex);
				}

				// An entry without a site matches the first item of that type, whatever its site
				// is.
				MediaChainItemInfo info = this.MediaChainItems.FirstOrDefault(m => m.ManifestType == strType && (String.IsNullOrEmpty(strSite) ||
				                                                                                                 strSite == m.Site));
				if (info != null)
				{
					// The matched object is the same instance held in `MediaChainItems`, so its
					// `Order` is set there too. A type listed twice is added twice and keeps the
					// later number.
					info.Order = ++order;
					profileList.Add(info);
				}
			}

			return profileList;
		}
	}

	public class ConfigADData
	{
		public ConfigADData()
		{
		}

		/// <summary>
		/// Wraps the service settings and manifests in an `ADSettings`. All other properties are
		/// set by the caller, as `GetADConfigData` does.
		/// </summary>
		public ConfigADData(ActiveDirectorySettings settings, List<MediaTypesManifest> manifests)
		{
			this.Settings = new ADSettings(settings, manifests);
		}

		public string RemainingCALsText { get; set; }

		public string RemainingSubCALsText { get; set; }

		public List<TeamADInfo> SyncedTeams { get; set; }

		public List<RoleBasicInfo> AvailableRoles { get; set; }

		public List<TenantInfo> AvailableTenants { get; set; }

		public bool TenantRequired { get; set; }

		public ADSettings Settings { get; set; }

		// Helper methods to debug the issues regarding ActiveDirectory settings
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder("ConfigADData: \r\n");
			builder.AppendFormat("\t- CalsText: {0} - SubCalsText: {1} \r\n", RemainingCALsText, RemainingSubCALsText);
			builder.AppendFormat("\t- Synced Teams: #{0} - AvailableRoles: #{1} \r\n",
			                     SyncedTeams != null ? SyncedTeams.Count : 0,
			                     AvailableRoles != null ? AvailableRoles.Count : 0);

			if (SyncedTeams != null)
			{
				builder.AppendLine("\t- Synchronized Teams: \r\n");

				foreach (TeamADInfo team in SyncedTeams)
				{
					builder.AppendFormat("\t\t- ID: {0} - Name: {1} - Member: #{2}", team.ID, team.Name, team.MemberCount);
					if (team.ActiveDirectory != null)
						builder.AppendFormat(" - ADGuid: {0} - ADName: {1} - ADDistName: {2} \r\n", team.ActiveDirectory.Guid, team.ActiveDirectory.Name, team.ActiveDirectory.DistinguishedName);
				}
			}

			if (Settings != null)
			{
				builder.AppendLine("\t- AD Setting: \r\n");
				builder.AppendFormat("\t- Enabled: {0} - Interval: {1} - LastSync: {2} \r\n", Settings.SyncEnabled, Settings.SyncInterval, Settings.LastSync);
				builder.AppendFormat("\t- Credentials: #{0} - DefaultProfile: #{1} \r\n",
                                     Settings.Credentials != null ? Settings.Credentials.Count : 0,
                                     Settings.DefaultNotificationProfile != null ? Settings.DefaultNotificationProfile.Count : 0);

				if (Settings.Credentials != null)
				{
					builder.AppendLine("\t- Domains: \r\n");

					foreach (ADCredentials cred in Settings.Credentials)
					{
						builder.AppendFormat("\t\t- Domain: {0} - AccountName: {1} - IsValid: {2} \r\n", cred.Domain, cred.AccountName, cred.IsValid);
					}
				}
				   
			}

			

			return builder.ToString();
		}

	}

	/// <summary>
	/// `Order` is the item's position in the default notification profile and stays 0 for items not
	/// in it.
	/// </summary>
	public class MediaChainItemInfo
	{
		public int ID { get; set; }

		public Common.Definitions.MediaType.MediaTypes MediaType { get; set; }

		public string ManifestType { get; set; }

		public string Site { get; set; }

		public string IconUrl { get; set; }

		public string DisplayName { get; set; }

		public int Order { get; set; }

	}


}
