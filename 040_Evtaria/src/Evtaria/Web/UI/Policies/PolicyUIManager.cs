/*
 * Builds and reads the Web Forms controls of the alert policy editor. It supplies icons, tooltips
 * and texts for a policy's source, destination and channel, and the item trees of the channel,
 * workflow, procedure, event provider, script and account selectors. It also holds the visibility
 * rules that tie those selectors together. All members are static, and the only shared state is
 * one ticket converter, so the page supplies each control and calls these helpers in its own
 * order. Several methods address selector items by position, so they rely on the item order built
 * by the matching Populate method. The channel helpers translate between a basic voice token and a
 * concrete voice route in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.AccessControl;
using Evtaria.DataAccess.EA.Policies;
using Evtaria.Web.UI.Controls.ConfigurationControl;
using Evtaria.Web.UI.Roles;
using Resources;
using Definitions = Evtaria.Common.Definitions;
using PopupSelection = Evtaria.Web.UI.Controls.PopupSelection;
using EAPortal.WebRoot.controls.policy;

namespace Evtaria.Web.UI.Policies
{
  /// <summary>
  /// Encapsulates helper methods for initializing alert policy input elements.
  /// </summary>
  static public class PolicyUIManager
  {
    /// <summary>
    /// Carries the script selector's state between InitControls_Script and its caller: whether
    /// initialization already ran, the scripting module path, whether script items were loaded, and
    /// an error message. The caller owns the instance, so a second call with the same instance
    /// returns at once.
    /// </summary>
    public class InitScriptInfo
    {
      public bool ScriptingInitialized { get; set; }
      public string ScriptingQueue { get; set; }
      public bool ScriptsLoaded { get; set; }

      public string ErrorMessage { get; set; }
      /// <summary>
      /// Derived rather than stored: true exactly when ErrorMessage is set, which
      /// InitControls_Script does only when loading the script list throws.
      /// </summary>
      public bool InitializationError
      {
        get { return ErrorMessage != null; }
      }
    }

    #region " Constants "
    /// <summary>
    /// Public so pages can reuse these icons; PopulateChannels puts them on the three predefined
    /// recipient entries whose values are MediaType.SERVICE_FF, SERVICE_FM and SERVICE_CB.
    /// </summary>
    public const string IMAGE_CHANNEL_FF = "../images/Media/user_find.png";
    public const string IMAGE_CHANNEL_FM = "../images/Media/user_star.png";
    public const string IMAGE_CHANNEL_CB = "../images/Media/channel_broadcast.png";

    /// <summary>
    /// Fallback icon for a missing policy, an unknown destination or an empty service;
    /// SetInvalidAccount also uses it to mark an account that no longer resolves.
    /// </summary>
    private const string IMAGE_URL_ICON_UNKNOWN        = "../images/Modules/unknown_16.png";
    private const string IMAGE_URL_ICON_INACTIVE       = "../images/navigate_cross_grey.png";
    private const string IMAGE_URL_ICON_EVENT_PARAM    = "../images/Alarm/document_pulse.png";
    private const string IMAGE_URL_ICON_REMOTE_ACTION  = "../images/Alarm/console.png";
    private const string IMAGE_URL_ICON_MESSAGE_PARAM  = "../images/Alarm/mail.png";
    private const string IMAGE_URL_ICON_SCRIPT         = "../images/Modules/code_colored.png";
    /// <summary>
    /// Three of the connector substrings checked in the policy icon methods share this icon; only a
    /// service containing "mmitmconnector" gets the icon below.
    /// </summary>
    private const string IMAGE_URL_ICON_SCSM           = "../images/Modules/server.png";
    private const string IMAGE_URL_ICON_ITM            = "../images/Modules/server_earth.png";

    /// <summary>
    /// Marks script list entries whose "Active" config value is exactly "1" versus any other value.
    /// </summary>
    private const string IMAGE_ITEM_ACTIVE             = "../images/check.png";
    private const string IMAGE_ITEM_INACTIVE           = "../images/navigate_cross_grey.png";

    /// <summary>
    /// Targets for links built in GetTriggeredPolicyLinks: remote action triggers open the remote
    /// actions page, all others open the policy edit page.
    /// </summary>
    private const string PAGE_URL_POLICY_EDIT          = "~/pages/PolicyAlertsEdit.aspx";
    private const string PAGE_URL_REMOTEACTION_EDIT    = "~/pages/RemoteActions.aspx";

    /// <summary>
    /// Placeholder value for a single voice entry without a chosen route. GetChannelServiceTo
    /// expands it to the VTS default path, then "/", then SERVICE_FF. SetChannelSelectedValue maps
    /// that path back to this token for address destinations.
    /// </summary>
    private const string VOICE_BASIC                   = @"VoiceBasic";

    #endregion " Constants "

    /// <summary>
    /// Shared by all requests; only its ticket-type image and text lookups are used, and only for
    /// destination types greater than zero.
    /// </summary>
    private static TicketConverter TicketConverter = new TicketConverter();


    #region " Methods "

    /// <summary>
    /// Picks the policy icon by a fixed priority: missing policy, inactive, script destination,
    /// empty service, four connector substrings matched in lower case, then a media channel lookup.
    /// GetPolicyIconUrl and GetPolicyIconTooltip repeat the same chain, so a change to the order
    /// must be made in all three to keep icon and tooltip consistent.
    /// </summary>
    static public Image GetPolicyIcon(DataAccess.EA.Database.Policy policy)
    {
      if (policy == null)
        return new Image
        {
          ImageUrl = IMAGE_URL_ICON_UNKNOWN,
          ToolTip = StringTable.UNKNOWN
        };

      // Inactivity is tested before the destination, so an inactive script policy shows the
      // inactive icon, not the script icon.
      if (!policy.Active)
        return new Image
        {
          ImageUrl = IMAGE_URL_ICON_INACTIVE,
          ToolTip = StringTable.POLICY_INACTIVE
        };

      // Checked before ServiceTo is read, so a script policy shows the script icon whatever its
      // service value is.
      if (policy.DestinationType == ((int) Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Script))
        return new Image
        {
          ImageUrl = IMAGE_URL_ICON_SCRIPT,
          ToolTip = StringTable.POLICY_DESTINATION_SCRIPT
        };

      // After the earlier checks, an empty service leaves nothing from which a channel could be
      // derived.
      if (string.IsNullOrEmpty(policy.ServiceTo))
        return new Image
        {
          ImageUrl = IMAGE_URL_ICON_UNKNOWN,
          ToolTip = StringTable.UNKNOWN
        };

      string strService = policy.ServiceTo;

      // Substring match on the lowered service, so a connector name anywhere in the value matches,
      // in any letter case; the first connector that matches wins.
      if (strService.ToLower().Contains("mmscsmconnector"))
        return new Image
        {
          ImageUrl = IMAGE_URL_ICON_SCSM,
          ToolTip = StringTable.COMPONENT_DISPLAYNAME_SCSM_CONNECTOR
        };
      
      if (strService.ToLower().Contains("mmbmcremedyconnector"))
        return new Image
        {
          ImageUrl = IMAGE_URL_ICON_SCSM,
          ToolTip = StringTable.COMPONENT_DISPLAYNAME_BMCR_CONNECTOR
        };

      if (strService.ToLower().Contains("mmbmcbppmconnector"))
        return new Image
        {
          ImageUrl = IMAGE_URL_ICON_SCSM,
          ToolTip = StringTable.COMPONENT_DISPLAYNAME_BMCBPPM_CONNECTOR
        };

      if (strService.ToLower().Contains("mmitmconnector"))
        return new Image
        {
          ImageUrl = IMAGE_URL_ICON_ITM,
          ToolTip = StringTable.COMPONENT_DISPLAYNAME_ITM_CONNECTOR
        };

      // A service given as a path starting with "/" is first turned into its media type name, so
      // the channel manager receives the same kind of key as for a plain media type name; the
      // default device for that key selects the final image.
      if (strService.StartsWith("/"))
        strService = MediaType.MediaTypesToString(MediaChannelManager.GetMediaTypeFromService(strService, false));

      return MediaChannelManager.GetMediaTypeImage(strService, MediaChannelManager.GetDefaultDevice(strService));
    }

    /// <summary>
    /// Same decision chain as GetPolicyIcon, returning only the image URL; the channel branch asks
    /// the channel manager for the URL directly.
    /// </summary>
    static public string GetPolicyIconUrl(DataAccess.EA.Database.Policy policy)
    {
      if (policy == null)
        return IMAGE_URL_ICON_UNKNOWN;

      if (!policy.Active)
        return IMAGE_URL_ICON_INACTIVE;

      if (policy.DestinationType == ((int) Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Script))
        return IMAGE_URL_ICON_SCRIPT;

      if (string.IsNullOrEmpty(policy.ServiceTo))
        return IMAGE_URL_ICON_UNKNOWN;

      string strService = policy.ServiceTo;

      if (strService.ToLower().Contains("mmscsmconnector"))
        return IMAGE_URL_ICON_SCSM;

      if (strService.ToLower().Contains("mmbmcremedyconnector"))
        return IMAGE_URL_ICON_SCSM;

      if (strService.ToLower().Contains("mmbmcbppmconnector"))
        return IMAGE_URL_ICON_SCSM;

      if (strService.ToLower().Contains("mmitmconnector"))
        return IMAGE_URL_ICON_ITM;

      if (strService.StartsWith("/"))
        strService = MediaType.MediaTypesToString(MediaChannelManager.GetMediaTypeFromService(strService, false));

      return MediaChannelManager.GetMediaTypeImageUrl(strService, MediaChannelManager.GetDefaultDevice(strService));
    }

    /// <summary>
    /// Tooltip counterpart of GetPolicyIconUrl, following the identical order so the text always
    /// describes the chosen icon.
    /// </summary>
    static public string GetPolicyIconTooltip(DataAccess.EA.Database.Policy policy)
    {
      if (policy == null)
        return StringTable.UNKNOWN;

      if (!policy.Active)
        return StringTable.POLICY_INACTIVE;

      if (policy.DestinationType == ((int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Script))
        return StringTable.POLICY_DESTINATION_SCRIPT;

      if (string.IsNullOrEmpty(policy.ServiceTo))
        return StringTable.UNKNOWN;

      string strService = policy.ServiceTo;

      if (strService.ToLower().Contains("mmscsmconnector"))
        return StringTable.COMPONENT_DISPLAYNAME_SCSM_CONNECTOR;

      if (strService.ToLower().Contains("mmbmcremedyconnector"))
        return StringTable.COMPONENT_DISPLAYNAME_BMCR_CONNECTOR;

      if (strService.ToLower().Contains("mmbmcbppmconnector"))
        return StringTable.COMPONENT_DISPLAYNAME_BMCBPPM_CONNECTOR;

      if (strService.ToLower().Contains("mmitmconnector"))
        return StringTable.COMPONENT_DISPLAYNAME_ITM_CONNECTOR;

      if (strService.StartsWith("/"))
        strService = MediaType.MediaTypesToString(MediaChannelManager.GetMediaTypeFromService(strService, false));

      return MediaChannelManager.GetMediaTypeImageTooltip(strService, MediaChannelManager.GetDefaultDevice(strService));
    }


    /// <summary>
    /// Without an event provider ID it returns an unknown icon with control ID "SourceIcon";
    /// otherwise the icon comes from the provider record with control ID "ProviderImage", so code
    /// that finds the control by ID must allow for both.
    /// </summary>
    static public Image GetSourceIcon(DataAccess.EA.Database.Policy policy)
    {
      if (policy == null || !policy.EventProviderID.HasValue)
        return new Image
        {
          ID = "SourceIcon",
          ImageUrl = IMAGE_URL_ICON_UNKNOWN,
          ToolTip = StringTable.UNKNOWN
        };

      // The provider is looked up by ID on each call; the tooltip uses the policy's own source
      // display text, not a value taken from the provider.
      var ep = EventProviderManager.GetEventProviderByID(policy.EventProviderID.Value);

      return new Image
      {
        ID = "ProviderImage",
        ImageUrl = EventProviderManager.GetEventProviderImageUrl(ep),
        ToolTip = policy.SourceDisplay
      };
    }


    /// <summary>
    /// A null policy yields the unknown icon before bDestinationExists is examined, so even a
    /// missing destination shows the unknown icon here.
    /// </summary>
    static public string GetDestinationIconUrl(DataAccess.EA.Database.Policy policy, bool bDestinationExists)
    {
      if (policy == null)
        return IMAGE_URL_ICON_UNKNOWN;

      return GetDestinationIconUrl(policy.DestinationType, policy.Destination, bDestinationExists);
    }


    /// <summary>
    /// Order of checks: a destination reported missing always shows the warning sign; a missing
    /// type or empty destination shows unknown; any type above zero is read as an alert type for
    /// the ticket converter. Only the remaining values are compared with the remote action, event
    /// parameter and script destination types, and anything else falls through to unknown.
    /// </summary>
    static public string GetDestinationIconUrl(int? iDestinationType, string strDestination, bool bDestinationExists)
    {
      if (!bDestinationExists)
        return "../images/sign_warning.png";

      if (!iDestinationType.HasValue || string.IsNullOrEmpty(strDestination))
        return IMAGE_URL_ICON_UNKNOWN;

      // Example: type 3 is cast to the alert type with value 3 and that ticket type's image is
      // returned; the destination string is not inspected beyond being non-empty.
      if (iDestinationType > 0)
        return TicketConverter.GetTicketTypeImageUrl((Definitions.EnterpriseAlert.AlertTypes)iDestinationType.Value);

      if (iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.RemoteAction)
        return IMAGE_URL_ICON_REMOTE_ACTION;

      if (iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.EventParam)
        return IMAGE_URL_ICON_EVENT_PARAM;

      if (iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Script)
        return IMAGE_URL_ICON_SCRIPT;

      return IMAGE_URL_ICON_UNKNOWN;
    }


    static public string GetDestinationIconToolTip(DataAccess.EA.Database.Policy policy, bool bDestinationExists)
    {
      if (policy == null)
        return StringTable.UNKNOWN;

      return GetDestinationIconToolTip(policy.DestinationType, policy.Destination, bDestinationExists);
    }


    /// <summary>
    /// Text counterpart of GetDestinationIconUrl with the same branch order, so a missing
    /// destination reads as unavailable and a positive type reads as the ticket type name.
    /// </summary>
    static public string GetDestinationIconToolTip(int? iDestinationType, string strDestination, bool bDestinationExists)
    {
      if (!bDestinationExists)
        return StringTable.POLICY_DESTINATION_UNAVAILABLE;

      if (!iDestinationType.HasValue || string.IsNullOrEmpty(strDestination))
        return StringTable.UNKNOWN;

      if (iDestinationType > 0)
        return TicketConverter.GetTicketTypeFromStringTable((Definitions.EnterpriseAlert.AlertTypes)iDestinationType.Value);

      if (iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.RemoteAction)
        return StringTable.POLICY_DESTINATION_REMOTE_ACTION;

      if (iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.EventParam)
        return StringTable.POLICY_DESTINATION_EVENT_PARAM;

      if (iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Script)
        return StringTable.POLICY_DESTINATION_SCRIPT;

      return StringTable.UNKNOWN;
    }


    /// <summary>
    /// Both the URL and the tooltip overloads handle a null policy themselves, so a null policy
    /// gives an unknown icon here; the control ID is fixed to "DestinationImage".
    /// </summary>
    static public Image GetDestinationIcon(DataAccess.EA.Database.Policy policy, bool bDestinationExists)
    {
      return new Image
      {
        ID = "DestinationImage",
        ImageUrl = GetDestinationIconUrl(policy, bDestinationExists),
        ToolTip = GetDestinationIconToolTip(policy, bDestinationExists)
      };
    }


    /// <summary>
    /// The int converts to the nullable parameter of the URL and tooltip overloads, so a type is
    /// always present here; an empty destination still gives the unknown icon.
    /// </summary>
    static public Image GetDestinationIcon(int destinationType, string destination, bool bDestinationExists)
    {
      return new Image
      {
        ID = "DestinationImage",
        ImageUrl = GetDestinationIconUrl(destinationType, destination, bDestinationExists),
        ToolTip = GetDestinationIconToolTip(destinationType, destination, bDestinationExists)
      };
    }


    /// <summary>
    /// Reads policy members directly, so callers must pass a non-null policy.
    /// </summary>
    static public void GetDestinationNavigationInfo(DataAccess.EA.Database.Policy policy, out bool bDestinationExists, out string strNavigationURL)
    {
      GetDestinationNavigationInfo(policy.DestinationID, policy.DestinationType, out bDestinationExists, out strNavigationURL);
    }

    /// <summary>
    /// Reports whether the referenced user, feed, team, schedule or cloud team still exists and, if
    /// the current user may edit it, a relative edit URL. Both out values start as exists true and
    /// URL null. They stay that way when nobody is signed in, the ID is missing or not positive,
    /// the type is missing, or the type is none of those handled below. Callers therefore see those
    /// cases as existing but not linkable.
    /// </summary>
    static public void GetDestinationNavigationInfo(int? iDestinationID, int? iDestinationType, out bool bDestinationExists, out string strNavigationURL)
    {
      strNavigationURL = null;
      bDestinationExists = true;

      var identity = Security.EnterpriseAlert.MMIdentity.Current;
      if (identity == null || !identity.IsAuthenticated || !iDestinationID.HasValue || iDestinationID.Value <= 0 || !iDestinationType.HasValue)
        return;

      // The state ID of the current request URL is added as "referstate" so the edit page can
      // refer back. Example: user destination 42 with state ID s1 gives
      // "Users.aspx?action=edit&id=42&referstate=s1".
      string strStateID = Evtaria.Web.UI.PageState.GetStateID(System.Web.HttpContext.Current.Request.Url);

      if (iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.User)
      {
        // Existence is checked before permissions, and the URL is built only when both hold, so a
        // deleted destination never gets a link.
        bDestinationExists = DataAccess.EA.Profiles.ProfileDataManager.ProfileExists(iDestinationID.Value);

        if (bDestinationExists && RoleManager.HasEditUserPermissions(identity.UserInfo, iDestinationID.Value))
        {
          strNavigationURL = string.Format("Users.aspx?action=edit&id={0}&{1}={2}", iDestinationID.Value, "referstate", strStateID);
        }
      }
      else if (iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.SubscriptionFeed)
      {
        bDestinationExists = DataAccess.EA.Feeds.SubscriptionsDataManager.CheckSubscriptionTagExists(iDestinationID.Value);

        if (bDestinationExists && RoleManager.HasEditFeedPermissions(identity.UserInfo, iDestinationID.Value))
        {
          strNavigationURL = string.Format("SubscriptionFeedDetails.aspx?action=edit&id={0}&{1}={2}", iDestinationID.Value, "referstate", strStateID);
        }
      }
      else if (iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.TeamIndirect || iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.Group)
      {
        // Indirect team and group destinations both refer to a service team, so they share one
        // existence check and one edit page.
        bDestinationExists = DataAccess.EA.Teams.ServiceTeamDataManager.CheckTeamExists(iDestinationID.Value);

        if (bDestinationExists && Roles.RoleManager.HasEditTeamPermissions(identity.UserInfo, iDestinationID.Value))
        {
          strNavigationURL = string.Format("ServiceTeams.aspx?action=edit&id={0}&{1}={2}", iDestinationID.Value, "referstate", strStateID);
        }
      }
      else if (iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.ScheduleIndirect || iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.SuperGroup)
      {
        // Likewise, indirect schedule and super group destinations both resolve to a schedule.
        bDestinationExists = DataAccess.EA.Schedules.ScheduleDataManager.CheckScheduleExists(iDestinationID.Value);

        if (bDestinationExists && RoleManager.HasEditSchedulePermissions(identity.UserInfo, iDestinationID.Value))
        {
          strNavigationURL = string.Format("ScheduleDetails.aspx?action=edit&id={0}&{1}={2}", iDestinationID.Value, "referstate", strStateID);
        }
      }
      else if (iDestinationType == (int)Evtaria.DataAccess.EA.Policies.PolicyDestinationTypes.CloudTeam)
      {
        bDestinationExists = DataAccess.EA.CloudTeams.CloudTeamsDataManager.CheckCloudTeamExists(iDestinationID.Value);

        // The cloud team permission check does not take the specific ID, and the resulting URL
        // carries only the Id parameter, without referstate.
        if (bDestinationExists && RoleManager.HasEditCloudTeamsPermission(identity.UserInfo))
        {
          strNavigationURL = string.Format("Signl4TeamDetails.aspx?Id={0}", iDestinationID.Value);
        }
      }
    }

    /// <summary>
    /// Maps a trigger status to its display text; any status not listed returns an empty string,
    /// which GetTriggeredPolicyLinks treats as no suffix.
    /// </summary>
    static public string GetTriggerStatusText(Xml.Policies.TriggerStatuses status)
    {
      switch (status)
      {
        case Xml.Policies.TriggerStatuses.AlertDelayed:
          return StringTable.TRIGGER_STATUS_ALERT_DELAYED;
        case Xml.Policies.TriggerStatuses.AutoResolved:
          return StringTable.TRIGGER_STATUS_AUTO_RESOLVED;
        case Xml.Policies.TriggerStatuses.DuplicateSuppressed:
          return StringTable.TRIGGER_STATUS_DUPLICATE_SUPPRESSED;
        case Xml.Policies.TriggerStatuses.NoOnCallService:
          return StringTable.TRIGGER_STATUS_NO_ONCALL;
        case Xml.Policies.TriggerStatuses.OutsideBusinessHours:
          return StringTable.TRIGGER_STATUS_OUTSIDE_BUSINESS;
        case Xml.Policies.TriggerStatuses.NotOutsideBusinessHours:
          return StringTable.TRIGGER_STATUS_NOT_OUTSIDE_BUSINESS;
        case Xml.Policies.TriggerStatuses.PolicyInMaintenance:
          return StringTable.TRIGGER_STATUS_POLICY_IN_MAINTENANCE;
        case Xml.Policies.TriggerStatuses.MinMatchesNotReached:
          return StringTable.TRIGGER_STATUS_POLICY_MIN_OCCUR_NOT;
        default:
          return "";
      }
    }

    /// <summary>
    /// An event provider takes precedence: when an ID is present its display text is returned even
    /// if empty; the group name is used only when there is no provider.
    /// </summary>
    static public string GetSourceText(DataAccess.EA.Database.Policy policy)
    {
      if (policy == null)
        return StringTable.POLICY_SOURCE_UNKNOWN;

      if (policy.EventProviderID.HasValue)
        return policy.SourceDisplay;
      else if (!string.IsNullOrEmpty(policy.Groupname))
        return policy.Groupname;

      return StringTable.POLICY_SOURCE_UNKNOWN;
    }

    /// <summary>
    /// Fallback order: for event parameters, the resource string keyed by the destination; for
    /// users, the stored full name; then the raw destination; then the unknown text. Example: an
    /// event parameter destination with no matching resource entry shows its raw destination value.
    /// </summary>
    static public string GetDestinationText(DataAccess.EA.Database.Policy policy)
    {
      if (policy == null || !policy.DestinationType.HasValue)
        return StringTable.POLICY_DESTINATION_UNKNOWN;

      // if we are transferring an event parameter, try to look up its display name
      if (policy.DestinationType.Value == (int)DataAccess.EA.Policies.PolicyDestinationTypes.EventParam)
      {
        string strResourceLookup = StringTable.ResourceManager.GetString(policy.Destination);

        if (!string.IsNullOrEmpty(strResourceLookup))
          return strResourceLookup;
      }
      // if it is a user, try to look up his fullname
      else if (policy.DestinationType.Value == (int)DataAccess.EA.Policies.PolicyDestinationTypes.User)
      {
        string strDestinationFullname = policy.DestinationFullname;

        if (!string.IsNullOrEmpty(strDestinationFullname))
          return strDestinationFullname;
      }

      if (!string.IsNullOrEmpty(policy.Destination))
        return policy.Destination;

      return StringTable.POLICY_DESTINATION_UNKNOWN;
    }

    /// <summary>
    /// Gets a flag indicating if voice conference feature is enabled
    /// </summary>
    /// <returns>true if the voice conference is enabled, otherwise false</returns>
    static private bool IsCrisisConferenceEnabled
    {
        get
        {
            // False when no license restrictions object is available, so without one the voice
            // conference procedure is never offered.
            Web.UI.License.LicenseRestrictions licenseRestrictions = License.LicenseRestrictions.GetLicenseRestrictions();
            return licenseRestrictions != null && licenseRestrictions.IsCrisisConferenceEnabled;
        }
    }

    #region PopupSelectionControlExtensions
    #region Notification Channels Selection

    /// <summary>
    /// Translates a stored service value into a selector value. Only for parameter destinations
    /// using the Address procedure is the full basic voice path shown as the basic voice token;
    /// every other value is selected unchanged.
    /// </summary>
    static public void SetChannelSelectedValue(PopupSelection.PopupControl channelSelectionControl, string strServiceTo, PolicyAddressTypes destinationAddressType, PolicyProcedures? PolicyProcedure)
    { 
      if (destinationAddressType == PolicyAddressTypes.param && PolicyProcedure == PolicyProcedures.Address)
      {
        // The path is rebuilt from the currently available media types on each call, so it has the
        // same format GetChannelServiceTo produces.
        if (strServiceTo == string.Format(@"{0}/{1}", Evtaria.Common.Definitions.MediaType.GetMediaTypeByMedia(Common.Definitions.MediaType.MediaTypes.VTS, MediaChannelManager.GetAvailableMediaTypeInfos()).DefaultPath, MediaType.SERVICE_FF))
          channelSelectionControl.SelectedValue = VOICE_BASIC;
        else
          channelSelectionControl.SelectedValue = strServiceTo;
      }
      else
      {
        channelSelectionControl.SelectedValue = strServiceTo;
      }
    }

    /// <summary>
    /// Reads the selector as a service value to store. The selection is first normalised for the
    /// full view, which replaces the basic voice token with the route of the first VTS channel
    /// containing "/FF". Any basic token still left is then expanded to the VTS default path plus
    /// SERVICE_FF.
    /// </summary>
    static public string GetChannelServiceTo(PopupSelection.PopupControl channelSelectionControl)
    {
      CorrectNotificationChannelsSelection(
        channelSelectionControl
        , bBasicView: false
        , bVisible: true);

      string strServiceTo = channelSelectionControl.SelectedValue;

      if (strServiceTo == VOICE_BASIC)
        strServiceTo = string.Format(@"{0}/{1}", Evtaria.Common.Definitions.MediaType.GetMediaTypeByMedia(Common.Definitions.MediaType.MediaTypes.VTS, MediaChannelManager.GetAvailableMediaTypeInfos()).DefaultPath, MediaType.SERVICE_FF);

      return strServiceTo;
    }

    /// <summary>
    /// Classifies the selected value by trying, in order, the three recipient tokens, the basic
    /// voice token, the preferred FF voice route, every voice channel route with its site, and
    /// finally the default path of each non-voice media type. Comparisons are ordinal and
    /// case-sensitive, and a value matching nothing returns Undefined.
    /// </summary>
    static public Evtaria.Web.UI.Media.NotificationChannelItemTypes GetSelectedNotificationChannelType(PopupSelection.PopupControl channelSelectionControl)
    {
      // get the case-sensitive value
      string selectedValue = channelSelectionControl.SelectedValue;

      // return undefined if invalid value
      if (string.IsNullOrEmpty(selectedValue))
        return Media.NotificationChannelItemTypes.Undefined;

      // handle special values
      if (selectedValue == MediaType.SERVICE_FF)
      {
        return Media.NotificationChannelItemTypes.FF;
      }
      else if (selectedValue == MediaType.SERVICE_FM)
      {
        return Media.NotificationChannelItemTypes.FM;
      }
      else if (selectedValue == MediaType.SERVICE_CB)
      {
        return Media.NotificationChannelItemTypes.CB;
      }
      else if (selectedValue == VOICE_BASIC)
      {
        return Media.NotificationChannelItemTypes.VoiceCall;
      }

      // check if the selected value matches any voice call channel
      // NOTE: we try to match FF first because it is more likely
      MediaChannel voiceChannelFF = MediaChannelManager.GetMediaChannelsForMediaType(Common.Definitions.MediaType.MediaTypes.VTS, true, false)
                                      .FirstOrDefault(c => c.Route.Contains("/FF"));
      // Only the first VTS channel whose route contains "/FF" is considered here; a null result
      // simply moves on to the full channel list.
      if (voiceChannelFF != null && selectedValue == voiceChannelFF.Route)
      {
        return Media.NotificationChannelItemTypes.VoiceCall;
      }

      // now try the other voice channels as well
      List<MediaChannel> voiceChannels = MediaChannelManager.GetMediaChannelsForMediaType(Common.Definitions.MediaType.MediaTypes.VTS, false, false);

      if (voiceChannels != null)
      {
        foreach (MediaChannel voiceChannel in voiceChannels)
        {
          if (voiceChannel != null)
          {
            // The site decides the voice type: "Work", "Home" and "Mobile" map to their own
            // values, and a route match with any other site falls back to plain VoiceCall. The
            // first matching channel in list order wins.
            if (selectedValue == voiceChannel.Route && voiceChannel.Site == "Work")
            {
              return Media.NotificationChannelItemTypes.VoiceCallWork;
            }
            else if (selectedValue == voiceChannel.Route && voiceChannel.Site == "Home")
            {
              return Media.NotificationChannelItemTypes.VoiceCallHome;
            }
            else if (selectedValue == voiceChannel.Route && voiceChannel.Site == "Mobile")
            {
              return Media.NotificationChannelItemTypes.VoiceCallMobile;
            }
            else if (selectedValue == voiceChannel.Route)
            {
              // make sure to return voice call in case a work/home/mobile was not found
              return Media.NotificationChannelItemTypes.VoiceCall;
            }
          }
        }
      }

      // check to see if it is any of the well-known medias we handle today
      foreach (Common.Definitions.MediaType mt in MediaChannelManager.GetAvailableMediaTypeInfos())
      {
        // Voice types are skipped because they were handled above; for the others, a match on the
        // default path counts only if the media type's name also parses as a channel item type.
        if (mt != null && mt.Type != Evtaria.Common.Definitions.MediaType.MediaTypes.VTS)
        {
          if (selectedValue == mt.DefaultPath)
          {
            // note that we don't need to perform case-sensitive match here. so just parse the enum
            Media.NotificationChannelItemTypes notificationChannelItem;
            // Parsed case-insensitively from the MediaTypes name, so each supported media type
            // needs a NotificationChannelItemTypes member of the same name; otherwise the search
            // continues and may end in Undefined.
            if (EnumHelper.TryParseToEnum<Media.NotificationChannelItemTypes>(mt.Type.ToString(), out notificationChannelItem, true))
            {
              return notificationChannelItem;
            }
          }
        }
      }
      
      return Media.NotificationChannelItemTypes.Undefined;
    }

    /// <summary>
    /// Keeps the selection valid after switching views. In the basic view, the FF, FM and CB
    /// recipient tokens become the e-mail default path and any voice value becomes the basic voice
    /// token. In the full view, the basic voice token becomes a concrete FF voice route. Nothing
    /// happens when the control is hidden.
    /// </summary>
    static public void CorrectNotificationChannelsSelection(PopupSelection.PopupControl channelSelectionControl, bool bBasicView, bool bVisible)
    {
      if (!bVisible)
        return;

      List<MediaChannel> voiceChannels = MediaChannelManager.GetMediaChannelsForMediaType(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS, false, false);

      string strSelectedValue = channelSelectionControl.SelectedValue;

      if (bBasicView)
      {
        bool bIsVoiceServiceSelected = false;

        // A value counts as voice when it equals the VTS enum name, which is the value of the
        // voice tree root, or any VTS channel route. Example: a selected route equal to a home
        // voice channel's route becomes the basic token.
        if (strSelectedValue == Evtaria.Common.Definitions.MediaType.MediaTypes.VTS.ToString())
          bIsVoiceServiceSelected = true;
        else
          foreach (MediaChannel voiceChannel in voiceChannels)
            if (strSelectedValue == voiceChannel.Route)
              bIsVoiceServiceSelected = true;

        if (strSelectedValue == MediaType.SERVICE_FF ||
            strSelectedValue == MediaType.SERVICE_FM ||
            strSelectedValue == MediaType.SERVICE_CB)
        {
          channelSelectionControl.SelectedValue = Evtaria.Common.Definitions.MediaType.GetMediaTypeByMedia(Evtaria.Common.Definitions.MediaType.MediaTypes.Email, MediaChannelManager.GetAvailableMediaTypeInfos()).DefaultPath;
        }
        else if (bIsVoiceServiceSelected)
        {
          // Any specific voice route collapses to the single basic entry, because the basic view
          // hides the voice tree.
          channelSelectionControl.SelectedValue = VOICE_BASIC;
        }
      }
      else
      {
        if (strSelectedValue == VOICE_BASIC)
        {
          // First throws when no VTS channel route contains "/FF", so the full view needs at least
          // one such channel whenever the basic token can be selected.
          channelSelectionControl.SelectedValue = (from c
                                                     in MediaChannelManager.GetMediaChannelsForMediaType(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS, false, false)
                                                   where c.Route.Contains("/FF")
                                                   select c).First().Route;
        }
      }
    }

    /// <summary>
    /// Shows or hides channel items for the current view and tenants. Recipient tokens and voice
    /// entries are first toggled by value. Afterwards every item tagged with a MediaType or
    /// MediaChannel whose type is outside the allowed flags is hidden. Tenant and exclusion rules
    /// therefore override anything the view made visible. Nothing happens when the control is
    /// hidden or nobody is signed in.
    /// </summary>
    static public void SetChannelsVisibility(
      Evtaria.Web.UI.Controls.PopupSelection.PopupControl channelSelectionControl,
      bool bBasicView,
      bool bVisible,
      bool bOnlyBasicMessagesAllowed,
      int[] tenantIds,
      Evtaria.Common.Definitions.MediaType.MediaTypes? mediasToExclude = null)
    {
      if (!bVisible)
        return;

      if (Security.EnterpriseAlert.MMIdentity.Current?.UserInfo == null)
        return;

      // get the media types accesible by tenantIds
      Evtaria.Common.Definitions.MediaType.MediaTypes allowedMediaTypes = RoutingManager.GetAvailableMediaTypesByRoutes(tenantIds);

      // Voice channels are read once and reused for the per-route toggles below.
      List<MediaChannel> voiceChannels = MediaChannelManager.GetMediaChannelsForMediaType(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS, false, false);

      string selectedValue = channelSelectionControl.SelectedValue;

      // First throws when the control has no items, so the channel list must be populated before
      // this is called.
      var rootItem = channelSelectionControl.AllItems.First();

      // The basic view hides the recipient tokens, the basic voice token, the voice root and every
      // voice route, leaving only plain media type entries.
      if (bBasicView)
      {
        channelSelectionControl.SetItemsVisibility((i) => i.Value == MediaType.SERVICE_FF, false, rootItem);
        channelSelectionControl.SetItemsVisibility((i) => i.Value == MediaType.SERVICE_FF, false, rootItem);
        channelSelectionControl.SetItemsVisibility((i) => i.Value == MediaType.SERVICE_FM, false, rootItem);
        channelSelectionControl.SetItemsVisibility((i) => i.Value == MediaType.SERVICE_CB, false, rootItem);

        channelSelectionControl.SetItemsVisibility((i) => i.Value == VOICE_BASIC, false, rootItem);
        channelSelectionControl.SetItemsVisibility((i) => i.Value == Evtaria.Common.Definitions.MediaType.MediaTypes.VTS.ToString(), false, rootItem);
        foreach (MediaChannel voiceChannel in voiceChannels)
          channelSelectionControl.SetItemsVisibility((i) => i.Value == voiceChannel.Route, false, rootItem);
      }
      else
      {
        // The full view shows FF and CB only when more than basic messages are allowed. FM keeps
        // whatever visibility it had, and the basic voice token is hidden in favour of the voice
        // tree and its routes.
        channelSelectionControl.SetItemsVisibility((i) => i.Value == MediaType.SERVICE_FF, !bOnlyBasicMessagesAllowed, rootItem);
        channelSelectionControl.SetItemsVisibility((i) => i.Value == MediaType.SERVICE_CB, !bOnlyBasicMessagesAllowed, rootItem);

        channelSelectionControl.SetItemsVisibility((i) => i.Value == VOICE_BASIC, false, rootItem);
        channelSelectionControl.SetItemsVisibility((i) => i.Value == Evtaria.Common.Definitions.MediaType.MediaTypes.VTS.ToString(), true, rootItem);
        foreach (MediaChannel voiceChannel in voiceChannels)
          channelSelectionControl.SetItemsVisibility((i) => i.Value == voiceChannel.Route, true, rootItem);
      }

      // Example: allowed Email and VTS with VTS excluded leaves only Email, because the exclusion
      // is cleared bit by bit from the allowed flags.
      if (mediasToExclude != null)
      {
        allowedMediaTypes &= ~mediasToExclude.Value;
      }

      // HasFlag requires every bit of the item's media type to be in the allowed set. Items
      // without such a tag, like the recipient tokens, are untouched by these two calls.
      channelSelectionControl.SetItemsVisibility((i) => (i.Tag is Evtaria.Common.Definitions.MediaType) && (!allowedMediaTypes.HasFlag((i.Tag as Evtaria.Common.Definitions.MediaType).Type)), false, rootItem);

      channelSelectionControl.SetItemsVisibility((i) => (i.Tag is MediaChannel) && (!allowedMediaTypes.HasFlag((i.Tag as MediaChannel).MediaType)), false, rootItem);
    }

    /// <summary>
    /// Builds the expandable but not selectable voice root, valued with the VTS enum name, with one
    /// child per VTS channel. Each child's value is its route and its Tag is the channel, which
    /// SetChannelsVisibility reads to filter by media type.
    /// </summary>
    static private PopupSelection.TreeListItem InitVoiceCallItem()
    {
      string strMediaTypeName = MediaChannelManager.GetMediaTypeNameFromStringTable(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS);
      string strMediaTypeDefaultPath = Evtaria.Common.Definitions.MediaType.MediaTypes.VTS.ToString();
      string strMediaTypeImageUrl = MediaChannelManager.GetMediaTypeImage(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS).ImageUrl;

      PopupSelection.TreeListItem voiceRoot = new PopupSelection.TreeListItem(strMediaTypeName, strMediaTypeDefaultPath, true, strMediaTypeImageUrl);

      foreach (MediaChannel voiceChannel in MediaChannelManager.GetMediaChannelsForMediaType(Evtaria.Common.Definitions.MediaType.MediaTypes.VTS, false, false))
      {
        PopupSelection.TreeListItem voiceChannelItem = new PopupSelection.TreeListItem(voiceChannel.MediaChannelDisplay, voiceChannel.Route, true, strMediaTypeImageUrl);
        voiceChannelItem.Tag = voiceChannel;
        voiceRoot.Items.Add(voiceChannelItem);
      }

      // Starts collapsed and cannot be selected itself, so a choice in the tree is always one
      // concrete route.
      voiceRoot.Expandable = true;
      voiceRoot.Expanded = false;
      voiceRoot.Selectable = false;
      return voiceRoot;
    }

    /// <summary>
    /// Populates the channels.
    /// </summary>
    /// <param name="channelSelectionControl">The channel selection control.</param>
    /// <param name="bShortText">if set to <c>true</c> [b short text].</param>
    static public void PopulateChannels(PopupSelection.PopupControl channelSelectionControl, bool bShortText)
    {
      // Populates only once: a control that already has items keeps them, so calling this again
      // adds no duplicates.
      if (channelSelectionControl.Items.Count > 0) 
        return;

      #region predefined channels

      // Short and long text differ only in the labels of the three recipient entries; values and
      // icons are the same.
      if (bShortText)
      {
        channelSelectionControl.Items.AddRange(new List<PopupSelection.TreeListItem>
          {
          new PopupSelection.TreeListItem(StringTable.MEDIA_TYPE_FF_ABBR, MediaType.SERVICE_FF, enabled: true, strImageUrl: IMAGE_CHANNEL_FF),
          new PopupSelection.TreeListItem(StringTable.MEDIA_TYPE_FM_ABBR, MediaType.SERVICE_FM, enabled: true, strImageUrl: IMAGE_CHANNEL_FM),
          new PopupSelection.TreeListItem(StringTable.MEDIA_TYPE_CB_ABBR, MediaType.SERVICE_CB, enabled: true, strImageUrl: IMAGE_CHANNEL_CB)
          });
      }
      else // long text
      {
        channelSelectionControl.Items.AddRange(new List<PopupSelection.TreeListItem>
          {
            new PopupSelection.TreeListItem(StringTable.MEDIA_TYPE_FF, MediaType.SERVICE_FF, enabled: true, strImageUrl: IMAGE_CHANNEL_FF),
            new PopupSelection.TreeListItem(StringTable.MEDIA_TYPE_FM, MediaType.SERVICE_FM, enabled: true, strImageUrl: IMAGE_CHANNEL_FM),
            new PopupSelection.TreeListItem(StringTable.MEDIA_TYPE_CB, MediaType.SERVICE_CB, enabled: true, strImageUrl: IMAGE_CHANNEL_CB)
          });
      }

      #endregion

      foreach (Evtaria.Common.Definitions.MediaType mt in MediaChannelManager.GetAvailableMediaTypeInfos())
      {
        // Voice gets two entries: a flat basic item carrying the basic voice token with the media
        // type as Tag, followed by the full voice tree from InitVoiceCallItem. Other media types
        // get one item valued with their default path.
        if (mt.Type == Evtaria.Common.Definitions.MediaType.MediaTypes.VTS)
        {
          PopupSelection.TreeListItem tiPhoneBasic = new PopupSelection.TreeListItem(MediaChannelManager.GetMediaTypeNameFromStringTable(mt.Type), VOICE_BASIC, true, MediaChannelManager.GetMediaTypeImage(mt.Type).ImageUrl);
          tiPhoneBasic.Tag = mt;
          channelSelectionControl.Items.Add(tiPhoneBasic);

          channelSelectionControl.Items.Add(InitVoiceCallItem());
        }
        else
        {
          var tiMediaType = new PopupSelection.TreeListItem(MediaChannelManager.GetMediaTypeNameFromStringTable(mt.Type), mt.DefaultPath, true, MediaChannelManager.GetMediaTypeImage(mt.Type).ImageUrl);
          tiMediaType.Tag = mt;
          channelSelectionControl.Items.Add(tiMediaType);
        }
      }
    }

    #endregion " Notification Channels Selection "

    /// <summary>
    /// Stored as number strings in the workflow selector; what each colour means depends on the
    /// procedure, as GetSelectedWorkflow and SetSelectedWorkflow show.
    /// </summary>
    public enum Workflows
    {
      Red = 0,
      Yellow = 1,
      White = 2
    }

    /// <summary>
    /// Reads the workflow from the selector. Red and Yellow swap meaning between the Broadcast
    /// procedure and the others, and White always means close on delivery. An unparsable value
    /// falls back to Yellow for Broadcast and to Red otherwise. Example: "1" with Broadcast gives
    /// Yellow and therefore manual acknowledgement.
    /// </summary>
    static public Definitions.EnterpriseAlert.WorkflowActions GetSelectedWorkflow(PopupSelection.PopupControl workflowSelectionControl, PolicyProcedures policyProcedure)
    {
      Workflows defaultValue = Workflows.Red;
      if (policyProcedure == PolicyProcedures.Broadcast)
      {
        defaultValue = Workflows.Yellow;
      }

      switch (Evtaria.Common.Conversion.EnumHelper.ParseToEnum<Workflows>(workflowSelectionControl.SelectedValue, defaultValue))
      {
        case Workflows.Red:
          return policyProcedure == PolicyProcedures.Broadcast ? Definitions.EnterpriseAlert.WorkflowActions.AutoAckOnDelivery : Definitions.EnterpriseAlert.WorkflowActions.ManualAck;
        case Workflows.Yellow:
          return policyProcedure == PolicyProcedures.Broadcast ? Definitions.EnterpriseAlert.WorkflowActions.ManualAck : Definitions.EnterpriseAlert.WorkflowActions.AutoAckOnDelivery;
        case Workflows.White:
          return Definitions.EnterpriseAlert.WorkflowActions.AutoCloseOnDelivery;
        default:
          return policyProcedure == PolicyProcedures.Broadcast ? Definitions.EnterpriseAlert.WorkflowActions.AutoAckOnDelivery : Definitions.EnterpriseAlert.WorkflowActions.ManualAck;
      }
    }

    /// <summary>
    /// Inverse of GetSelectedWorkflow, so the two round-trip. Example: auto acknowledge on delivery
    /// with Broadcast selects "0", and reading "0" with Broadcast returns auto acknowledge again.
    /// Actions not listed leave the selection unchanged.
    /// </summary>
    static public void SetSelectedWorkflow(PopupSelection.PopupControl workflowSelectionControl, PolicyProcedures policyProcedure, Definitions.EnterpriseAlert.WorkflowActions workflowAction)
    {
      switch (workflowAction)
      {
        case Definitions.EnterpriseAlert.WorkflowActions.AutoAckOnDelivery:
          workflowSelectionControl.SelectedValue = ((int)(policyProcedure == PolicyProcedures.Broadcast ? Workflows.Red : Workflows.Yellow)).ToString();
          break;
        case Definitions.EnterpriseAlert.WorkflowActions.AutoCloseOnDelivery:
          workflowSelectionControl.SelectedValue = ((int)Workflows.White).ToString();
          break;
        case Definitions.EnterpriseAlert.WorkflowActions.ManualAck:
          workflowSelectionControl.SelectedValue = ((int)(policyProcedure == PolicyProcedures.Broadcast ? Workflows.Yellow : Workflows.Red)).ToString();
          break;
      }
    }

    /// <summary>
    /// Fills or relabels the three workflow items, each valued with its Workflows number as a
    /// string, which GetSelectedWorkflow parses. The cloud team branch pads the list to three items
    /// and overwrites them. The other branches add the items when the list is empty; otherwise they
    /// rewrite the first three in place and make the third visible again.
    /// </summary>
    static public void PopulateWorkflow(PopupSelection.PopupControl workflowSelectionControl, PolicyProcedures policyProcedure)
    {
      if (policyProcedure == PolicyProcedures.CloudTeam)
      {
        // Padding guarantees that indexes 0 to 2 exist before the indexed writes below.
        while (workflowSelectionControl.Items.Count < 3)
          workflowSelectionControl.Items.Add(new PopupSelection.TreeListItem());

        // Needs to be in specific order!
        workflowSelectionControl.Items[0].Text = StringTable.ALERT_WORKFLOW_CLOUD_TEAM_SINGLE_ACK;
        workflowSelectionControl.Items[0].Value = ((int)Workflows.Red).ToString();
        workflowSelectionControl.Items[0].ImageUrl = Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.ManualAck);

        workflowSelectionControl.Items[1].Text = StringTable.ALERT_WORKFLOW_CLOUD_TEAM_MULTI_ACK;
        workflowSelectionControl.Items[1].Value = ((int)Workflows.Yellow).ToString();
        workflowSelectionControl.Items[1].ImageUrl = Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.AutoAckOnDelivery);

        workflowSelectionControl.Items[2].Text = StringTable.ALERT_WORKFLOW_CLOUD_TEAM_USE_TEAM_SETTING;
        workflowSelectionControl.Items[2].Value = ((int)Workflows.White).ToString();
        workflowSelectionControl.Items[2].ImageUrl = Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.AutoCloseOnDelivery);
      }
      else if (policyProcedure == PolicyProcedures.Broadcast)
      {
        // The in-place branch below assumes the control already holds at least three items.
        if (workflowSelectionControl.Items.Count == 0)
          workflowSelectionControl.Items.AddRange(new List<PopupSelection.TreeListItem>
          {
            new PopupSelection.TreeListItem(StringTable.TICKET_PRIORITY_MAJOR_BROADCAST, ((int)Workflows.Red).ToString(), true, Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.ManualAck)),
            new PopupSelection.TreeListItem(StringTable.TICKET_PRIORITY_CRITICAL_BROADCAST, ((int)Workflows.Yellow).ToString(), true, Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.AutoAckOnDelivery)),
            new PopupSelection.TreeListItem(StringTable.TICKET_PRIORITY_LOW_BROADCAST, ((int)Workflows.White).ToString(), true, Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.AutoCloseOnDelivery))
          });
        else
        {
          workflowSelectionControl.Items[0].Text = StringTable.TICKET_PRIORITY_MAJOR_BROADCAST;
          workflowSelectionControl.Items[0].Value = ((int)Workflows.Red).ToString();
          workflowSelectionControl.Items[0].ImageUrl = Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.ManualAck);

          workflowSelectionControl.Items[1].Text = StringTable.TICKET_PRIORITY_CRITICAL_BROADCAST;
          workflowSelectionControl.Items[1].Value = ((int)Workflows.Yellow).ToString();
          workflowSelectionControl.Items[1].ImageUrl = Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.AutoAckOnDelivery);

          workflowSelectionControl.Items[2].Text = StringTable.TICKET_PRIORITY_LOW_BROADCAST;
          workflowSelectionControl.Items[2].Value = ((int)Workflows.White).ToString();
          workflowSelectionControl.Items[2].ImageUrl = Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.AutoCloseOnDelivery);
          workflowSelectionControl.Items[2].Visible = true;
        }
      }
      else
      {
        if (workflowSelectionControl.Items.Count == 0)
          workflowSelectionControl.Items.AddRange(new List<PopupSelection.TreeListItem> 
          {
            new PopupSelection.TreeListItem(StringTable.TICKET_PRIORITY_CRITICAL, ((int) Workflows.Red).ToString(), true, Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.ManualAck)),
            new PopupSelection.TreeListItem(StringTable.TICKET_PRIORITY_MAJOR, ((int) Workflows.Yellow).ToString(), true, Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.AutoAckOnDelivery)),
            new PopupSelection.TreeListItem(StringTable.TICKET_PRIORITY_LOW, ((int) Workflows.White).ToString(), true, Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.AutoCloseOnDelivery))
          });
        else
        {
          workflowSelectionControl.Items[0].Text = StringTable.TICKET_PRIORITY_CRITICAL;
          workflowSelectionControl.Items[0].Value = ((int) Workflows.Red).ToString();
          workflowSelectionControl.Items[0].ImageUrl = Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.ManualAck);

          workflowSelectionControl.Items[1].Text = StringTable.TICKET_PRIORITY_MAJOR;
          workflowSelectionControl.Items[1].Value = ((int) Workflows.Yellow).ToString();
          workflowSelectionControl.Items[1].ImageUrl = Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.AutoAckOnDelivery);

          workflowSelectionControl.Items[2].Text = StringTable.TICKET_PRIORITY_LOW;
          workflowSelectionControl.Items[2].ImageUrl = Alerts.AlertManager.GetAlertWorkflowImageUrl(Common.Definitions.EnterpriseAlert.WorkflowActions.AutoCloseOnDelivery);
          workflowSelectionControl.Items[2].Value = ((int) Workflows.White).ToString();
          workflowSelectionControl.Items[2].Visible = true;
        }
      }
    }

    /// <summary>
    /// Rebuilds the procedure list from scratch in a fixed order: Escalation, Broadcast, optional
    /// User and Address, optional OnCall, optional VoiceConference. The index-based visibility
    /// helpers below expect this layout with every option present, where index 4 is OnCall. OnCall
    /// and VoiceConference appear only for team or schedule destinations.
    /// </summary>
    static public void PopulateProcedureSelection(
      Evtaria.Web.UI.Controls.PopupSelection.PopupControl procedureSelectionControl,
      bool bIncludeUserAndAddress,
      bool bIncludeOnCall,
      DataAccess.EA.Policies.PolicyDestinationTypes destinationType,
      bool bShortText,
      bool bIncludeVoiceConference)
    {
        // Combined with the license here, so asking for voice conference without the license adds
        // no such item.
        bIncludeVoiceConference &= IsCrisisConferenceEnabled;

        bool bDestinationTeamOrSchedule = IsDestinationTeamOrSchedule(destinationType);
      procedureSelectionControl.Items.Clear();
      
      if (bShortText)
      {
        procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
        {
          Text = StringTable.CALLOUT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ESCALATION,
          Value = "Escalation",
          ImageUrl = "../images/Alarm/users_back.png"
        });

        procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
        {
          Text = StringTable.CALLOUT_POLICY_OPTIONS_NOTIFY_PROCEDURE_BROADCAST,
          Value = "Broadcast",
          ImageUrl = "../images/Alarm/users2.png"
        });

        if (bIncludeUserAndAddress)
        {
          procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
          {
            Text = StringTable.CALLOUT_POLICY_OPTIONS_NOTIFY_PROCEDURE_USER,
            Value = "User",
            ImageUrl = "../images/user.png"
          });

          procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
          {
            Text = StringTable.CALLOUT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ADDRESS,
            Value = "Address",
            ImageUrl = "../images/pawn_glass_grey.png"
          });
        }

        // The short text variant uses one OnCall label for teams and schedules; the long text
        // variant below gives schedules their own label.
        if (bIncludeOnCall && bDestinationTeamOrSchedule)
        {
          procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
          {
            Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ONCALL_SHORT,
            Value = "OnCall",
            ImageUrl = "../images/alarm/headset_time.png"
          });
        }

        if (bIncludeVoiceConference && bDestinationTeamOrSchedule)
        {
            procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
            {
                Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_VOICE_CONFERENCE,
                Value = "VoiceConference",
                ImageUrl = "../images/stylized/phone_conference_dark_16.png"
            });
        }
      }
      else // long text
      {
        procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
        {
          Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ESCALATION,
          Value = "Escalation",
          ImageUrl = "../images/Alarm/users_back.png"
        });

        procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
        {
          Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_BROADCAST,
          Value = "Broadcast",
          ImageUrl = "../images/Alarm/users2.png"
        });

        if (bIncludeUserAndAddress)
        {
          procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
          {
            Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_USER,
            Value = "User",
            ImageUrl = "../images/user.png"
          });

          procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
          {
            Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ADDRESS,
            Value = "Address",
            ImageUrl = "../images/pawn_glass_grey.png"
          });
        }

        if (bIncludeOnCall && bDestinationTeamOrSchedule)
        {
          if (IsDestinationSchedule(destinationType))
          {
            procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
            {
              Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_SCH_ONCALL,
              Value = "OnCall",
              ImageUrl = "../images/alarm/headset_time.png"
            });
          }
          else
          {
            procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
            {
              Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ONCALL,
              Value = "OnCall",
              ImageUrl = "../images/alarm/headset_time.png"
            });
          }
        }

        if (bIncludeVoiceConference && bDestinationTeamOrSchedule)
        {
            procedureSelectionControl.Items.Add(new PopupSelection.TreeListItem
            {
                Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_VOICE_CONFERENCE,
                Value = "VoiceConference",
                ImageUrl = "../images/stylized/phone_conference_dark_16.png"
            });
        }
      }
    }


    /// <summary>
    /// Flat channel list for the basic selector, built once and limited to the media types that the
    /// tenants' routes allow. Voice is a single item whose value is the VTS default path plus "/"
    /// plus SERVICE_FF, the same form GetChannelServiceTo stores.
    /// </summary>
    static public void PopulateChannelsBasic(PopupSelection.PopupControl channelSelectionControl, int[] tenantIds)
    {
      if (channelSelectionControl.Items.Count > 0) 
        return;

      if (Security.EnterpriseAlert.MMIdentity.Current?.UserInfo == null)
        return;

      // get the media types accessible by tenantIds
      Evtaria.Common.Definitions.MediaType.MediaTypes allowedMediaTypes = RoutingManager.GetAvailableMediaTypesByRoutes(tenantIds);

      foreach (Evtaria.Common.Definitions.MediaType mt in MediaChannelManager.GetAvailableMediaTypeInfos(allowedMediaTypes))
      {
        if (mt.Type == Evtaria.Common.Definitions.MediaType.MediaTypes.VTS)
        {
          PopupSelection.TreeListItem tiPhoneBasic = new PopupSelection.TreeListItem(MediaChannelManager.GetMediaTypeNameFromStringTable(mt.Type), String.Format(@"{0}/{1}", mt.DefaultPath, MediaType.SERVICE_FF), true, MediaChannelManager.GetMediaTypeImage(mt.Type).ImageUrl);
          tiPhoneBasic.Tag = mt;
          channelSelectionControl.Items.Add(tiPhoneBasic);
        }
        else
        {
          var tiMediaType = new PopupSelection.TreeListItem(MediaChannelManager.GetMediaTypeNameFromStringTable(mt.Type), mt.DefaultPath, true, MediaChannelManager.GetMediaTypeImage(mt.Type).ImageUrl);
          tiMediaType.Tag = mt;
          channelSelectionControl.Items.Add(tiMediaType);
        }
      }
    }


    /// <summary>
    /// Rebuilds the channel list for an alert type and procedure while keeping the current
    /// selection. Recipient tokens are offered only when the alert is not basic and the procedure
    /// is not Address. The Address procedure gets voice as one flat item valued with the basic
    /// voice path instead of the voice tree.
    /// </summary>
    static public void PopulateChannels(PopupSelection.PopupControl channelSelectionControl, PolicyAlertTypes alertType, PolicyProcedures policyProcedure, bool bShortText)
    {
      // The selection is captured before Items.Clear, which would otherwise lose it.
      string strSelectedValue = String.Empty;

      if (!string.IsNullOrEmpty(channelSelectionControl.SelectedValue))
        strSelectedValue = channelSelectionControl.SelectedValue;

      #region predefined channels

      channelSelectionControl.Items.Clear();
      if ((alertType != PolicyAlertTypes.Basic) && (policyProcedure != PolicyProcedures.Address))
      {
        if (bShortText)
        {
          channelSelectionControl.Items.AddRange(new List<PopupSelection.TreeListItem>
          {
            new PopupSelection.TreeListItem(StringTable.MEDIA_TYPE_FF_ABBR, MediaType.SERVICE_FF, enabled: true, strImageUrl: IMAGE_CHANNEL_FF),
            new PopupSelection.TreeListItem(StringTable.MEDIA_TYPE_FM_ABBR, MediaType.SERVICE_FM, enabled: true, strImageUrl: IMAGE_CHANNEL_FM),
            new PopupSelection.TreeListItem(StringTable.MEDIA_TYPE_CB_ABBR, MediaType.SERVICE_CB, enabled: true, strImageUrl: IMAGE_CHANNEL_CB)
          });
        }
        else // long text
        {
          channelSelectionControl.Items.AddRange(new List<PopupSelection.TreeListItem>
          {
            new PopupSelection.TreeListItem(StringTable.MEDIA_TYPE_FF, MediaType.SERVICE_FF, enabled: true, strImageUrl: IMAGE_CHANNEL_FF),
            new PopupSelection.TreeListItem(StringTable.MEDIA_TYPE_FM, MediaType.SERVICE_FM, enabled: true, strImageUrl: IMAGE_CHANNEL_FM),
            new PopupSelection.TreeListItem(StringTable.MEDIA_TYPE_CB, MediaType.SERVICE_CB, enabled: true, strImageUrl: IMAGE_CHANNEL_CB)
          });
        }
      }

      #endregion

      foreach (Evtaria.Common.Definitions.MediaType mt in MediaChannelManager.GetAvailableMediaTypeInfos())
      {
        // Outside the Address procedure voice is offered as the route tree; the Address branch
        // below uses the flat basic voice path.
        if (policyProcedure != PolicyProcedures.Address)
        {
          if (mt.Type == Evtaria.Common.Definitions.MediaType.MediaTypes.VTS)
          {
            channelSelectionControl.Items.Add(InitVoiceCallItem());
          }
          else
          {
            var tiMediaType = new PopupSelection.TreeListItem(MediaChannelManager.GetMediaTypeNameFromStringTable(mt.Type), mt.DefaultPath, true, MediaChannelManager.GetMediaTypeImage(mt.Type).ImageUrl);
            tiMediaType.Tag = mt;
            channelSelectionControl.Items.Add(tiMediaType);
          }
        }
        else
        {
          if (mt.Type == Evtaria.Common.Definitions.MediaType.MediaTypes.VTS)
          {
            var tiPhoneBasic = new PopupSelection.TreeListItem(MediaChannelManager.GetMediaTypeNameFromStringTable(mt.Type), string.Format(@"{0}/{1}", mt.DefaultPath, MediaType.SERVICE_FF), true, MediaChannelManager.GetMediaTypeImage(mt.Type).ImageUrl);
            tiPhoneBasic.Tag = mt;
            channelSelectionControl.Items.Add(tiPhoneBasic);
          }
          else
          {
            var tiMediaType = new PopupSelection.TreeListItem(MediaChannelManager.GetMediaTypeNameFromStringTable(mt.Type), mt.DefaultPath, true, MediaChannelManager.GetMediaTypeImage(mt.Type).ImageUrl);
            tiMediaType.Tag = mt;
            channelSelectionControl.Items.Add(tiMediaType);
          }
        }
      }

      // ensure that the first entry is selected
      if (String.IsNullOrEmpty(strSelectedValue) && (channelSelectionControl.SelectedIndex < 0))
      {
        // With nothing selected before, a list that starts with the recipient tokens selects its
        // first entry.
        if ((alertType != PolicyAlertTypes.Basic) && (policyProcedure != PolicyProcedures.Address))
        {
          channelSelectionControl.SelectedIndex = (channelSelectionControl.SelectedIndex < 0) ? 0 : channelSelectionControl.SelectedIndex;
        }
        else
        {
          if (!strSelectedValue.Equals(MediaType.SERVICE_FF))
            channelSelectionControl.SelectedValue = strSelectedValue;
          else
            channelSelectionControl.SelectedIndex = 0;
        }
      }
      else
      {
        // A previous selection is restored by value, except that a previous FF recipient token is
        // replaced by selecting the first entry.
        if (!strSelectedValue.Equals(MediaType.SERVICE_FF))
          channelSelectionControl.SelectedValue = strSelectedValue;
        else
          channelSelectionControl.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Adds a non-selectable grouping node whose text doubles as its value. It goes at the root
    /// when no parent is given, and it is returned so providers can be added beneath it.
    /// </summary>
    static private PopupSelection.TreeListItem InitAddParentEventProvider(PopupSelection.PopupControl popupSelectionEventProviders, PopupSelection.TreeListItem tiParent, string strText, string strImageUrl)
    {
      PopupSelection.TreeListItem tiResult = new PopupSelection.TreeListItem(strText, strText, enabled: true, strImageUrl: strImageUrl);
      tiResult.Selectable = false;
      if (tiParent == null)
        popupSelectionEventProviders.Items.Add(tiResult);
      else
        tiParent.Items.Add(tiResult);
      return tiResult;
    }

    /// <summary>
    /// Builds the tree item for one provider, normally valued with the provider ID. When
    /// sub-services are requested and the module supports them, the item becomes a non-selectable
    /// node valued "parent_" plus the provider name. That node holds an "All" child with the
    /// provider ID and one child per local service. Example: provider 7 named m with two services
    /// gives "parent_m" with children "7" and the two service IDs.
    /// </summary>
    static public PopupSelection.TreeListItem GetEventProviderTreeListItem(DataAccess.EA.Database.EventProvider eventProvider, bool bMessageSource, bool bGetSubServices, List<int> allowedModuleServiceIds = null)
    {
      PopupSelection.TreeListItem tilChild = new PopupSelection.TreeListItem();
      tilChild.ImageUrl = eventProvider.ImageUrl;
      tilChild.Tag = eventProvider;

      tilChild.Text = eventProvider.ProviderDisplayName;
      if (bMessageSource)
        tilChild.SelectedText = string.Format(StringTable.ALERT_POLICY_PROVIDER_MESSAGES, eventProvider.ProviderDisplayName);
      else
        tilChild.SelectedText = string.Format(StringTable.ALERT_POLICY_PROVIDER_EVENTS, eventProvider.ProviderDisplayName);

      string strValue = eventProvider.ID.ToString();

      if (bGetSubServices)
      {
        var moduleUIInfo = Evtaria.Web.UI.Modules.ModuleManager.GetModule(eventProvider.Name);

        // A null module, or one without sub-service support, leaves the item as a plain selectable
        // provider entry.
        if (moduleUIInfo != null && moduleUIInfo.SupportsSubServices)
        {
          tilChild.Expandable = true;
          tilChild.Expanded = false;
          tilChild.Selectable = false;

          strValue = "parent_" + eventProvider.Name;

          var allTilChild = new PopupSelection.TreeListItem()
          {
            Text = StringTable.ALERT_POLICY_PROVIDER_ALL,
            Value = eventProvider.ID.ToString(),
            Tag = eventProvider,
            ImageUrl = "../images/general/element_16x16.png",
            SelectedImageUrl = eventProvider.ImageUrl,
            SelectedText = tilChild.SelectedText
          };

          tilChild.Items.Add(allTilChild);

          // With a list of allowed module service IDs, services lacking an ID or outside that list
          // are left out; without a list every local service is shown.
          var modulesSubServices = allowedModuleServiceIds != null 
            ? moduleUIInfo.LocalServices.Where(s => (s.ModuleServiceId != null && (allowedModuleServiceIds.Contains((int)s.ModuleServiceId))))
            : moduleUIInfo.LocalServices;

          foreach (var moduleService in modulesSubServices)
          {
            var srvTilChild = new PopupSelection.TreeListItem()
            {
              Text = moduleService.Name,
              Value = moduleService.ServiceId.ToString(),
              Tag = moduleService,
              ImageUrl = "../images/general/element_16x16.png",
              SelectedImageUrl = eventProvider.ImageUrl
            };

            tilChild.Items.Add(srvTilChild);
          }
        }
      }

      // Value is set last because the sub-service branch may have replaced it.
      tilChild.Value = strValue;

      return tilChild;
    }

    /// <summary>
    /// Makes the parent expandable but collapsed, then adds one item per provider under it, or at
    /// the root when there is no parent. The tenant filter, when given, only restricts which
    /// sub-services are shown.
    /// </summary>
    static private void InitAddEventProviders(PopupSelection.PopupControl popupSelectionEventProviders, PopupSelection.TreeListItem tiParent, List<DataAccess.EA.Database.EventProvider> listProviders, bool bMessageSource, bool bGetSubServices, EventProviderTenantFilter filter = null)
    {
      if (tiParent != null)
      {
        tiParent.Expandable = true;
        tiParent.Expanded = false;
      }

      foreach (DataAccess.EA.Database.EventProvider ep in listProviders)
      {
        // A null filter or null service list passes null, which GetEventProviderTreeListItem reads
        // as no restriction.
        var tilChild = GetEventProviderTreeListItem(ep, bMessageSource, bGetSubServices, filter?.ModuleServiceInfos?.Select(ms => ms.ID).ToList());

        if (tiParent == null)
          popupSelectionEventProviders.Items.Add(tilChild);
        else
          tiParent.Items.Add(tilChild);
      }
    }

    /// <summary>
    /// Populates eventprovider dropdown.
    /// </summary>
    /// <param name="popupSelectionEventProviders">The popup selection event providers.</param>
    static public void PopulateEventProvidersDropDown(PopupSelection.PopupControl popupSelectionEventProviders, int[] tenantIds)
    {
      var userInfo = Security.EnterpriseAlert.MMIdentity.Current?.UserInfo;
      if (userInfo == null)
        return;

      // A tenant filter is built for anyone who is not a global admin, and for a global admin only
      // when specific tenants are given; a global admin with no tenants sees everything
      // unfiltered.
      var filter = !userInfo.IsGlobalAdmin() || (tenantIds != null && tenantIds.Any()) ? new EventProviderTenantFilter(userInfo.Id, userInfo.IsGlobalAdmin(), tenantIds) : null;

      List<DataAccess.EA.Database.EventProvider> listProviders = EventProviderManager.GetEventProviders(filter, false);
      // Providers are split by type. Event sources are further divided into a top and a bottom
      // group, each ordered by a fixed name list. Messaging modules follow their own order, and
      // generic, REST and web service providers are sorted by name. Event sources in neither fixed
      // list can appear only through the submodule section below.
      List<DataAccess.EA.Database.EventProvider> listEventProviders = listProviders.Where(e => e.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.EventSource).ToList();

      List<DataAccess.EA.Database.EventProvider> listEventProvidersOrderedTop = listEventProviders.Where(e => EventProviderManager.EventSourceOrderTop.Contains(e.Name)).OrderBy(o=>o, new EventProviderListComparer(EventProviderManager.EventSourceOrderTop)).ToList();
      List<DataAccess.EA.Database.EventProvider> listEventProvidersOrderedBottom = listEventProviders.Where(e => EventProviderManager.EventSourceOrderBottom.Contains(e.Name)).OrderBy(o => o, new EventProviderListComparer(EventProviderManager.EventSourceOrderBottom)).ToList();

      List<DataAccess.EA.Database.EventProvider> listEventSourcesMessage = listProviders.Where(e => e.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.MessagingModule).OrderBy(o => o, new EventProviderListComparer(EventProviderManager.MessageProviderOrder)).ToList();
      List<DataAccess.EA.Database.EventProvider> listEventProvidersGeneric = listProviders.Where(e => e.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.Generic).OrderBy(o => o, new EventProviderNameComparer()).ToList();
      List<DataAccess.EA.Database.EventProvider> listEventProvidersREST = listProviders.Where(e => e.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.RestAPIEventProvider).OrderBy(o => o, new EventProviderNameComparer()).ToList();
      List<DataAccess.EA.Database.EventProvider> listEventProvidersWS = listProviders.Where(e => e.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.WebService).OrderBy(o => o, new EventProviderNameComparer()).ToList();

      List<DataAccess.EA.Database.EventProvider> listEventProvidersModules = listProviders.Where(e => e.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.Component).ToList();

      // Every group except the message group and the component providers is placed under this root
      // event source node.
      PopupSelection.TreeListItem tiEventProvidersParent = InitAddParentEventProvider(popupSelectionEventProviders, null
      , StringTable.ALERT_POLICY_EVENT_SOURCES, IMAGE_URL_ICON_EVENT_PARAM);

      InitAddEventProviders(popupSelectionEventProviders, tiEventProvidersParent, listEventProvidersOrderedTop, bMessageSource: false, bGetSubServices: true, filter: filter);

      #region Web Services

      Evtaria.Configuration.Components.ComponentInformation wsProvider = Evtaria.Web.UI.Modules.ComponentManagerProxy.Instance.GetComponentInformation("WebService");

      // The web service and REST groups are shown only when the web service component is both
      // licensed and loaded.
      if (wsProvider != null && wsProvider.Licensed && wsProvider.LoadComponent)
      {
        PopupSelection.TreeListItem tiWebServicesParent = InitAddParentEventProvider(popupSelectionEventProviders, tiEventProvidersParent
        , StringTable.ALERT_POLICY_EVENT_SOURCES_WEB_SERVICE, "~/images/alarm/server_earth.png");
        InitAddEventProviders(popupSelectionEventProviders, tiWebServicesParent, listEventProvidersWS, bMessageSource: false, bGetSubServices: false);

        PopupSelection.TreeListItem tiRestServicesParent = InitAddParentEventProvider(popupSelectionEventProviders, tiEventProvidersParent
        , StringTable.ALERT_POLICY_EVENT_SOURCES_REST_API, "~/images/alarm/server_earth.png");
        InitAddEventProviders(popupSelectionEventProviders, tiRestServicesParent, listEventProvidersREST, bMessageSource: false, bGetSubServices: false);
      }

      #endregion

      #region Modules coming from configuration.xml

      // Each licensed XML-rule submodule becomes a group of its own under the event source root.
      var subModules = Modules.ModuleManager.GetLicensedModules(Models.Modules.ConfigurationTypes.XMLRule).Where(m => m.IsSubModule);

      foreach (var subModule in subModules)
      {
        string imgUrl = Modules.ModuleManager.GetModuleIconPath(subModule.Icon, 16);

        PopupSelection.TreeListItem tiModulesParent = InitAddParentEventProvider(popupSelectionEventProviders, tiEventProvidersParent, subModule.DisplayName, imgUrl);

        // An "All" entry valued with the submodule's provider ID lets a policy cover every
        // connection of the module.
        if (subModule.CanCreatePolicyForAllConnections)
        {
          var tiModuleService = new PopupSelection.TreeListItem()
          {
            Text = StringTable.ALERT_POLICY_PROVIDER_ALL,
            Value = subModule.Provider.ID.ToString(),
            Tag = subModule,
            ImageUrl = "../images/general/element_16x16.png",
            SelectedImageUrl = imgUrl,
            SelectedText = tiModulesParent.SelectedText
          };
          tiModulesParent.Items.Add(tiModuleService);
        }

        // A submodule's providers are the event sources whose service ID matches one of the
        // submodule's services, compared as strings.
        List<DataAccess.EA.Database.EventProvider> listEventProvidersModuleFiltered = listEventProviders.Where(ep => subModule.Services.Any(s => (s.ServiceId.ToString() == ep.ServiceID))).ToList();


        // For filtered users, only providers whose module and service both appear in the tenant
        // filter remain.
        if (filter?.ModuleServiceInfos != null && filter.ModuleServiceInfos.Any())
        {
          listEventProvidersModuleFiltered.RemoveAll
          (p => !filter.ModuleServiceInfos.Any(ms => ms.ModuleID == subModule.Id && ms.ServiceID == p.ServiceID));
        }

        // Sets the submodule icon on the provider objects themselves, so anything else reading
        // these instances sees the changed ImageUrl.
        listEventProvidersModuleFiltered.ForEach(p => { p.ImageUrl = imgUrl; });

        InitAddEventProviders(popupSelectionEventProviders, tiModulesParent, listEventProvidersModuleFiltered, false, false);
      }

      #endregion

      // The bottom group is added after the submodules, but the sort below decides the final
      // position of these direct children.
      InitAddEventProviders(popupSelectionEventProviders, tiEventProvidersParent, listEventProvidersOrderedBottom, bMessageSource: false, bGetSubServices: true, filter: filter);
      InitAddEventProviders(popupSelectionEventProviders, tiEventProvidersParent, listEventProvidersGeneric, bMessageSource: false, bGetSubServices: false);

      // Sorts the direct children of the event source root by text, using culture-sensitive
      // comparison, so groups and providers end up mixed alphabetically regardless of insertion
      // order; entries inside each group keep their order.
      tiEventProvidersParent.Items.Sort(delegate (PopupSelection.TreeListItem p1, PopupSelection.TreeListItem p2)
      {
        return p1.Text.CompareTo(p2.Text);
      });

      // The message group is added at the root after sorting, so it always follows the event
      // source root; component providers are then appended at the root without a group.
      PopupSelection.TreeListItem tiMessageParent = InitAddParentEventProvider(popupSelectionEventProviders, null,
        StringTable.ALERT_POLICY_IN_MESSAGES, "~/images/alarm/mail_yellow_reset.png");
      InitAddEventProviders(popupSelectionEventProviders, tiMessageParent, listEventSourcesMessage, bMessageSource: true, bGetSubServices: false);

      InitAddEventProviders(popupSelectionEventProviders, null, listEventProvidersModules, bMessageSource: false, bGetSubServices: false);
    }

    #endregion " Event Provider Selection "

    /// <summary>
    /// Gets the type of the param for account.
    /// </summary>
    /// <param name="accountType">Type of the account.</param>
    /// <returns></returns>
    static public DestinationParamTypes GetParamTypeForAccountType(Web.UI.Controls.DropDownAccountSelector.TreeListItem.AccountType accountType)
    {
      // Param maps to CustomAddress, and Unknown or any unlisted account type maps to Unknown.
      switch (accountType)
      {
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.User:
          return DestinationParamTypes.User;
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.Team:
          return DestinationParamTypes.Team;
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.Schedule:
          return DestinationParamTypes.Schedule;
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.CloudTeam:
            return DestinationParamTypes.CloudTeam;
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.Feed:
          return DestinationParamTypes.Feed;
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.Param:
          return DestinationParamTypes.CustomAddress;
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.Unknown:
          return DestinationParamTypes.Unknown;
        default:
          return DestinationParamTypes.Unknown;
      }
    }

    /// <summary>
    /// Gets the type of the policy address.
    /// </summary>
    /// <param name="accountType">Type of the account.</param>
    /// <returns></returns>
    static public PolicyAddressTypes GetPolicyAddressType(Web.UI.Controls.DropDownAccountSelector.TreeListItem.AccountType accountType)
    {
      // Each account type maps to the lower-case address type of the same kind; anything unlisted,
      // including Unknown, gives unknown.
      switch (accountType)
      {
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.User:
          return PolicyAddressTypes.user;
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.Team:
          return PolicyAddressTypes.team;
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.Schedule:
          return PolicyAddressTypes.schedule;
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.CloudTeam:
          return PolicyAddressTypes.cloudteam;
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.Feed:
          return PolicyAddressTypes.feed;
        case Controls.DropDownAccountSelector.TreeListItem.AccountType.Param:
          return PolicyAddressTypes.param;
        default:
          return PolicyAddressTypes.unknown;
      }
    }


    /// <summary>
    /// Looked up on every call by the component name "ScriptingHost"; a null result is treated by
    /// InitControls_Script as not available.
    /// </summary>
    static public Evtaria.Configuration.Components.ComponentInformation InitControls_GetScriptingHostInfo()
    {
      return Modules.ComponentManagerProxy.Instance.GetComponentInformation("ScriptingHost");
    }

    /// <summary>
    /// Fills the script selector once per InitScriptInfo. Without a signed-in user or a control it
    /// returns without marking initialization. Otherwise it always ends with ScriptingInitialized
    /// set, even when the scripting component is unlicensed or loading failed. On success
    /// ScriptsLoaded is set, and each named list member becomes an item marked active or inactive.
    /// </summary>
    static public void InitControls_Script(Evtaria.Web.UI.Controls.PopupSelection.PopupControl popupControl, InitScriptInfo initScriptInfo, int[] tenantIds)
    {
      var userInfo = Security.EnterpriseAlert.MMIdentity.Current?.UserInfo;
      if (userInfo == null)
        return;

      Modules.ModuleUIInfo scriptingHostInfo;

      var filter = !userInfo.IsGlobalAdmin() || (tenantIds != null && tenantIds.Any()) ? new EventProviderTenantFilter(userInfo.Id, userInfo.IsGlobalAdmin(), tenantIds) : null;

      if (popupControl == null)
        return;

      if (initScriptInfo.ScriptingInitialized)
        return;

      Evtaria.Configuration.Components.ComponentInformation scriptHostComponentInfo = InitControls_GetScriptingHostInfo();

      if (scriptHostComponentInfo != null && scriptHostComponentInfo.Licensed && scriptHostComponentInfo.LoadComponent)
      {
        // The module path is recorded before loading, so it is available even if loading fails.
        initScriptInfo.ScriptingQueue = scriptHostComponentInfo.ModulePath;

        try
        {
          // Config item lists are requested with a flag that is true only on a first, non-postback
          // request. The cast requires the current handler to be a Page, and any failure here
          // lands in the catch below.
          Dictionary<string, Evtaria.Configuration.Items.ConfigItemList> cldDictionary = Web.UI.Controls.ConfigurationControl.ComponentManager.GetInstance().GetComponentsItemLists(scriptHostComponentInfo, !((System.Web.UI.Page)System.Web.HttpContext.Current.Handler).IsPostBack);

          scriptingHostInfo = Modules.ModuleManager.GetLicensedModule("ScriptingHost", "mmscriptinghost");

          // Missing lists or module info are turned into an exception so they take the same path
          // as an unreachable scripting host.
          if (cldDictionary == null || scriptingHostInfo == null)
            throw new WebUIException(StringTable.HEADERINFO_WP_MAIN_LOAD_SCRIPTHOST_RULE);

          foreach (Evtaria.Configuration.Items.ConfigItemList cilList in cldDictionary.Values)
          {
            // Filtered users see only list members whose service ID, as a string, appears in the
            // filter for the scripting module.
            var listMembers = filter != null 
              ? cilList.Members.Values.Where(s => (filter.ModuleServiceInfos.Any(ms => ms.ModuleID == scriptingHostInfo.Id && ms.ServiceID == s.ServiceId.ToString()))) 
              : cilList.Members.Values;

            foreach (Configuration.Items.ConfigItemListMember item in listMembers)
            {
              string strName = Evtaria.Web.UI.Controls.ConfigurationControl.ComponentManager.FindListMemberName(item);
              if (!string.IsNullOrEmpty(strName))
              {
                // Only the exact string "1" counts as active.
                bool bActive = item.GetValue(@"Active").Equals(@"1");

                popupControl.Items.Add(new PopupSelection.TreeListItem(strName, strName, true, bActive ? IMAGE_ITEM_ACTIVE : IMAGE_ITEM_INACTIVE));
              }
            }
          }

          initScriptInfo.ScriptsLoaded = true;
        }
        catch
        {
          // Any exception reports the host as unreachable, not only connection failures; items
          // added before the failure stay in the control.
          initScriptInfo.ErrorMessage = UserMessages.ERROR_SCRIPTINGHOST_NOT_REACHABLE;
        }
      }

      initScriptInfo.ScriptingInitialized = true;
    }


    #region " Address / Destination "
    /// <summary>
    /// For providers other than REST, keeps an event parameter subtree valued "parameterParent" in
    /// the account selector. It is rebuilt when missing or when the provider name or event type
    /// changed, and the old one is removed only if a new one could be built. For every provider the
    /// entity type becomes event parameter, and the entity ID defaults to 0.
    /// </summary>
    static public void InitControls_Address_Destination(Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector accountSelector, DataAccess.EA.Database.EventProvider provider, Nullable<int> nEventTypeID, Nullable<int> entityId)
    {
      if (accountSelector == null || provider == null)
        return;

      accountSelector.EntityId = entityId ?? 0;

      if (provider.ProviderType != Common.Definitions.EnterpriseAlert.EventProviderTypes.RestAPIEventProvider)
      {
        // A previously unset provider does not count as a change, but a different event type ID
        // does, including a change to or from null.
        bool bEventProviderChanged = (accountSelector.Provider != null && accountSelector.Provider.Name != provider.Name) || accountSelector.EventTypeID != nEventTypeID;

        var nParam = accountSelector.Items.Where(i => i.Value == "parameterParent").FirstOrDefault();

        if (bEventProviderChanged || nParam == null)
        {
          Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem nNewParam = InitControls_Address_GetEventParameterListItems(provider, nEventTypeID);

          if (nNewParam != null)
          {
            // An existing subtree is replaced only on a real change; when it was merely missing,
            // the new one is simply added.
            if (bEventProviderChanged && nParam != null)
              accountSelector.Items.Remove(nParam);

            accountSelector.EventTypeID = nEventTypeID;
            accountSelector.Provider = provider;
            accountSelector.Items.Add(nNewParam);

            // Child controls that were already created are rebuilt so that they include the added
            // subtree.
            if (accountSelector.ChildItemsCreated)
              accountSelector.RecreateChildControls();
          }
        }

        accountSelector.EntityType = Common.Definitions.EnterpriseAlert.EntityTypes.EventParameter;
      }
      else
      {
        accountSelector.EntityType = Common.Definitions.EnterpriseAlert.EntityTypes.EventParameter;
      }
    }

    static public void InitControls_Adress_ClearEventParameters(Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector accountSelector)
    {
      if (accountSelector == null)
        return;

      // Removal ignores letter case, unlike the exact match used when looking the subtree up
      // above.
      accountSelector.Items.RemoveAll(i => string.Equals(i.Value, "parameterParent", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Returns null when the provider has no parameters, so callers keep any existing subtree. Each
    /// parameter becomes a Param child valued with its XPath, or with its name when the XPath is
    /// empty.
    /// </summary>
    static public Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem InitControls_Address_GetEventParameterListItems(DataAccess.EA.Database.EventProvider provider, Nullable<int> nEventTypeID)
    {
      List<DataAccess.EA.Database.EventParameter> listEventParameters = InitControls_Address_GetEventParametersFromSource(provider, nEventTypeID);

      if (listEventParameters != null && listEventParameters.Any())
      {
        Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem tiParameter = new Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem
          (Resources.StringTable.ACCOUNT_SELECTOR_EVENT_PARAMETERS, "parameterParent", true, IMAGE_URL_ICON_EVENT_PARAM);
        tiParameter.Selectable = false;

        foreach (DataAccess.EA.Database.EventParameter ep in listEventParameters)
        {
          // Entries whose XPath is the literal "wählen" or "select" are skipped.
          if (string.Equals(ep.ParameterXPath, @"wählen") || string.Equals(ep.ParameterXPath, @"select"))
            continue;

          if (string.IsNullOrEmpty(ep.ParameterXPath))
          {
            tiParameter.Items.Add(new Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem(ep.ParameterDisplayName, ep.Name, true, IMAGE_URL_ICON_EVENT_PARAM, Controls.DropDownAccountSelector.TreeListItem.AccountType.Param));
          }
          else
          {
            tiParameter.Items.Add(new Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem(ep.ParameterDisplayName, ep.ParameterXPath, true, IMAGE_URL_ICON_EVENT_PARAM, Controls.DropDownAccountSelector.TreeListItem.AccountType.Param));
          }
        }

        return tiParameter;
      }

      return null;
    }

    /// <summary>
    /// Reloads the provider by ID instead of using the passed instance. Returns null when the
    /// provider is null or is no longer found.
    /// </summary>
    static public List<DataAccess.EA.Database.EventParameter> InitControls_Address_GetEventParametersFromSource(DataAccess.EA.Database.EventProvider provider, Nullable<int> nEventTypeID)
    {
      DataAccess.EA.Database.EventProvider eventProvider = null;

      if (provider != null)
        eventProvider = EventProviderManager.GetEventProviderByID(provider.ID);

      if (eventProvider != null)
        return EventParameterManager.GetEventParametersForProvider(eventProvider, nEventTypeID, true);

      return null;
    }

    /// <summary>
    /// The account type overloads convert to an address type first, and the overload without an
    /// alerting time assumes Always.
    /// </summary>
    static public void SetVisibilityAndCorrectSelection_AlertNotificationProcedure(PopupSelection.PopupControl procedureSelectionControl, Controls.DropDownAccountSelector.TreeListItem.AccountType accountType, Xml.Meta.EnterpriseAlert.EAAlertingTimes alertingTime)
    {
      SetVisibilityAndCorrectSelection_AlertNotificationProcedure(procedureSelectionControl, GetPolicyAddressType(accountType), alertingTime);
    }

    static public void SetVisibilityAndCorrectSelection_AlertNotificationProcedure(PopupSelection.PopupControl procedureSelectionControl, Controls.DropDownAccountSelector.TreeListItem.AccountType accountType)
    {
      SetVisibilityAndCorrectSelection_AlertNotificationProcedure(procedureSelectionControl, GetPolicyAddressType(accountType));
    }

    static public void SetVisibilityAndCorrectSelection_AlertNotificationProcedure(PopupSelection.PopupControl procedureSelectionControl, PolicyAddressTypes destinationAddressType)
    {
      SetVisibilityAndCorrectSelection_AlertNotificationProcedure(procedureSelectionControl, destinationAddressType, Xml.Meta.EnterpriseAlert.EAAlertingTimes.Always);
    }

    /// <summary>
    /// Works on the fixed positions from PopulateProcedureSelection and needs at least six items: 2
    /// User, 3 Address, 4 OnCall, 5 VoiceConference. Unknown or parameter destinations that alert
    /// at all times see all of them. Any other case shows only OnCall among these, and a selection
    /// on a hidden item moves back to the first entry.
    /// </summary>
    static public void SetVisibilityAndCorrectSelection_AlertNotificationProcedure(PopupSelection.PopupControl procedureSelectionControl, PolicyAddressTypes destinationAddressType, Xml.Meta.EnterpriseAlert.EAAlertingTimes alertingTime)
    {
      if (((destinationAddressType == PolicyAddressTypes.unknown) || (destinationAddressType == PolicyAddressTypes.param)) && alertingTime == Evtaria.Xml.Meta.EnterpriseAlert.EAAlertingTimes.Always)
      {
        procedureSelectionControl.Items[2].Visible = true;
        procedureSelectionControl.Items[3].Visible = true;
        procedureSelectionControl.Items[4].Visible = true;
        procedureSelectionControl.Items[5].Visible = true;
      }
      else // default is team
      {
        procedureSelectionControl.Items[2].Visible = false;
        procedureSelectionControl.Items[3].Visible = false;
        procedureSelectionControl.Items[4].Visible = true;
        procedureSelectionControl.Items[5].Visible = false;

        // Resetting to index 0 keeps the selection on Escalation, which is never hidden here.
        if (procedureSelectionControl.SelectedIndex == 2 || procedureSelectionControl.SelectedIndex == 3 || procedureSelectionControl.SelectedIndex == 5)
          procedureSelectionControl.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// Hides positions 2, 3, 5 and 6, so the control must hold at least seven items, and resets a
    /// selection on 2, 3 or 5 to the first entry. It then relabels positions 0, 1 and 4 for
    /// schedule or other destinations and keeps position 4 visible in both cases.
    /// </summary>
    static public void SetVisibilityAndCorrectSelection_AlertNotificationProcedure(PopupSelection.PopupControl procedureSelectionControl, Controls.DropDownAccountSelector.TreeListItem.AccountType destinationAccountType, Xml.Meta.EnterpriseAlert.EAAlertingTimes alertingTime, DestinationParamTypes destinationParamType)
    {
      procedureSelectionControl.Items[2].Visible = false;
      procedureSelectionControl.Items[3].Visible = false;
      procedureSelectionControl.Items[5].Visible = false;
      procedureSelectionControl.Items[6].Visible = false;

      if (procedureSelectionControl.SelectedIndex == 2 || procedureSelectionControl.SelectedIndex == 3 || procedureSelectionControl.SelectedIndex == 5)
        procedureSelectionControl.SelectedIndex = 0;

      if (IsDestinationSchedule(destinationAccountType, destinationParamType))
      {
        procedureSelectionControl.Items[0].Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_SCH_ESCALATE;
        procedureSelectionControl.Items[1].Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_SCH_BROADCAST;
        procedureSelectionControl.Items[4].Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_SCH_ONCALL;
        procedureSelectionControl.Items[4].Visible = true;
      }
      else
      {
        procedureSelectionControl.Items[0].Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ESCALATION;
        procedureSelectionControl.Items[1].Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_BROADCAST;
        procedureSelectionControl.Items[4].Text = StringTable.ALERT_POLICY_OPTIONS_NOTIFY_PROCEDURE_ONCALL_ANALYST;
        procedureSelectionControl.Items[4].Visible = true;
      }
    }
    #endregion " Address / Destination "

    #region " PolicyXSLMetaData "
    /// <summary>
    /// Selects the policy's stored destination by value; the metadata's Policy must be set.
    /// </summary>
    static public void FromXsl_SetCustomDestination(Evtaria.Web.UI.Controls.PopupSelection.PopupControl popupControl, PolicyXSLMetaData policyXsl)
    {
      if (policyXsl == null || popupControl == null)
        return;

      popupControl.SelectedValue = policyXsl.Policy.Destination;
    }

    /// <summary>
    /// False when there is no primary destination; otherwise the result of applying it.
    /// </summary>
    static public bool FromXsl_SetAlertDestination(Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector accountSelector, PolicyXSLMetaData policyXsl)
    {
      return (policyXsl.PrimaryDestination != null) && FromXsl_SetAlertDestination(accountSelector, policyXsl, policyXsl.PrimaryDestination);
    }

    /// <summary>
    /// Applies a destination from policy metadata. Plain event parameters select their XPath,
    /// compositions set a prefix, parameter and suffix item directly, and other values select the
    /// raw destination through FromXsl_SetDestination. Non-composition event parameter paths first
    /// clear any earlier composition. The result is whether a message parameter selection could be
    /// resolved.
    /// </summary>
    static public bool FromXsl_SetAlertDestination(Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector accountSelector, PolicyXSLMetaData policyXsl, PolicyXSLMetaDataDestination destinationXsl)
    {
      if (policyXsl == null || accountSelector == null || destinationXsl == null || destinationXsl.Destination == null)
        return false;

      string strDestination = string.Empty;

      if (destinationXsl.DestinationType == DataAccess.EA.Policies.PolicyDestinationTypes.EventParam)
      {
        if (destinationXsl.Destination.IsEventParameter)
        {
          strDestination = destinationXsl.Destination.EventParameter.ParameterXPath;
          accountSelector.SetSelectedItemComposition(null);
        }
        else if (destinationXsl.Destination.IsParameterComposition)
        {
          List<CompositionContentPart> composition = destinationXsl.Destination.Composition;

          // Compositions are read as optional text, one parameter, optional text. Example: two
          // parts, text "ID-" then parameter p, give prefix "ID-", parameter p and an empty
          // suffix; three parts are taken as text, parameter, text. Other counts select nothing.
          switch (composition.Count)
          {
            case 1:
              if (composition[0].Type == CompositionContentPartTypes.Parameter)
                FromXsl_SetCompositionItem(accountSelector, string.Empty, composition[0].Parameter, string.Empty);
              break;
            case 2:
              if (composition[0].Type == CompositionContentPartTypes.Text)
                FromXsl_SetCompositionItem(accountSelector, composition[0].Content, composition[1].Parameter, string.Empty);
              else if (composition[0].Type == CompositionContentPartTypes.Parameter)
                FromXsl_SetCompositionItem(accountSelector, string.Empty, composition[0].Parameter, composition[1].Content);
              break;
            case 3:
              FromXsl_SetCompositionItem(accountSelector, composition[0].Content, composition[1].Parameter, composition[2].Content);
              break;
          }
        }
        else
        {
          strDestination = destinationXsl.Destination.Value;
          accountSelector.SetSelectedItemComposition(null);
        }
      }
      else
      {
        strDestination = destinationXsl.Destination.Value;
      }

      // Compositions leave strDestination empty, so the item set for them above is not overwritten
      // here.
      if (!string.IsNullOrEmpty(strDestination))
        FromXsl_SetDestination(accountSelector, destinationXsl.DestinationType, strDestination);

      return FromXsl_SelectEventParam(accountSelector);
    }

    /// <summary>
    /// Replaces the selected item with one built from the destination type. Users show their full
    /// name when one is found; teams, schedules, feeds and cloud teams get their icon; compositions
    /// get no icon; every other type is treated as an event parameter. Returns true for any
    /// non-null selector.
    /// </summary>
    static public bool FromXsl_SetDestination(Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector accountSelector, DataAccess.EA.Policies.PolicyDestinationTypes destType, string strAccountName)
    {
      if (accountSelector == null)
        return false;

      Controls.DropDownAccountSelector.TreeListItem.AccountType type;
      string strImageUrl = string.Empty;
      string strDisplayName = strAccountName;

      switch (destType)
      {
        case DataAccess.EA.Policies.PolicyDestinationTypes.User:
          type = Controls.DropDownAccountSelector.TreeListItem.AccountType.User;
          strImageUrl = accountSelector.ImageUrlUser;
          // Looked up by user name, so strAccountName must be the user name; an empty result falls
          // back to it.
          strDisplayName = DataAccess.EA.Profiles.ProfileDataManager.GetProfileFullnameByUsername(strAccountName);
          if (string.IsNullOrEmpty(strDisplayName))
            strDisplayName = strAccountName;
          break;

        case DataAccess.EA.Policies.PolicyDestinationTypes.TeamIndirect:
        case DataAccess.EA.Policies.PolicyDestinationTypes.Group:
          type = Controls.DropDownAccountSelector.TreeListItem.AccountType.Team;
          strImageUrl = accountSelector.ImageUrlTeam;
          break;

        case DataAccess.EA.Policies.PolicyDestinationTypes.ScheduleIndirect:
        case DataAccess.EA.Policies.PolicyDestinationTypes.SuperGroup:
          type = Controls.DropDownAccountSelector.TreeListItem.AccountType.Schedule;
          strImageUrl = accountSelector.ImageUrlSchedule;
          break;

        case DataAccess.EA.Policies.PolicyDestinationTypes.SubscriptionFeed:
          type = Controls.DropDownAccountSelector.TreeListItem.AccountType.Feed;
          strImageUrl = accountSelector.ImageUrlFeed;
          break;

        case DataAccess.EA.Policies.PolicyDestinationTypes.CloudTeam:
            type = Controls.DropDownAccountSelector.TreeListItem.AccountType.CloudTeam;
            strImageUrl = accountSelector.ImageUrlCloudTeam;
            break;

        case DataAccess.EA.Policies.PolicyDestinationTypes.Composition:
          type = Controls.DropDownAccountSelector.TreeListItem.AccountType.Param;
          break;

        default:
          type = Controls.DropDownAccountSelector.TreeListItem.AccountType.Param;
          strImageUrl = accountSelector.ImageUrlEventParameter;
          break;
      }

      accountSelector.SelectedItem = new Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem(strDisplayName, strAccountName, true, strImageUrl, type);

      return true;
    }

    /// <summary>
    /// Applies the originator from policy metadata in the same way as destinations. Returns false
    /// for a null argument, true when no originator is defined, and otherwise whether a message
    /// parameter selection resolved.
    /// </summary>
    static public bool FromXsl_SetOriginator(Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector accountSelector, PolicyXSLMetaData policyXsl)
    {
      if (accountSelector == null || policyXsl == null)
        return false;

      if (policyXsl != null && policyXsl.Originator != null)
      {
        if (policyXsl.Originator.IsEventParameter)
        {
          accountSelector.SelectedValue = policyXsl.Originator.EventParameter.ParameterXPath;
        }
        else if (policyXsl.Originator.IsParameterComposition)
        {
          List<CompositionContentPart> composition = policyXsl.Originator.Composition;

          switch (composition.Count)
          {
            case 1:
              if (composition[0].Type == CompositionContentPartTypes.Parameter)
                FromXsl_SetCompositionItem(accountSelector, string.Empty, composition[0].Parameter, string.Empty);
              break;
            case 2:
              if (composition[0].Type == CompositionContentPartTypes.Text)
                FromXsl_SetCompositionItem(accountSelector, composition[0].Content, composition[1].Parameter, string.Empty);
              else if (composition[0].Type == CompositionContentPartTypes.Parameter)
                FromXsl_SetCompositionItem(accountSelector, string.Empty, composition[0].Parameter, composition[1].Content);
              break;
            case 3:
              FromXsl_SetCompositionItem(accountSelector, composition[0].Content, composition[1].Parameter, composition[2].Content);
              break;
          }
        }
        else
        {
          // An originator with a value is selected by that value. An empty originator gets the
          // "empty originator" placeholder with an empty value.
          if (!string.IsNullOrEmpty(policyXsl.Originator.Value))
            accountSelector.SelectedValue = policyXsl.Originator.Value;
          else
            accountSelector.SelectedItem = new Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem(Resources.StringTable.ALERT_POLICY_OPTIONS_ORIGINATOR_EMPTY, "", true, accountSelector.ImageUrlEmptyValue, Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.AccountType.Unknown);
        }

        return FromXsl_SelectEventParam(accountSelector);
      }

      return true;
    }

    /// <summary>
    /// The parameter's XPath becomes both text and value of the selected item, while prefix and
    /// suffix go into the composition attached to it.
    /// </summary>
    static public void FromXsl_SetCompositionItem(Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector control, string strPrefix, CompositionParameter parameter, string strSuffix)
    {
      var type = Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.AccountType.Param;
      var imageUrl = control.ImageUrlEventParameter;

      control.SelectedItem = new Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem(parameter.XPath, parameter.XPath, true, imageUrl, type);
      control.SetSelectedItemComposition(new Controls.DropDownAccountSelector.TreeListItem.EventParameterComposition
      {
        Prefix = strPrefix,
        Parameter = parameter.Selection.Clone() as Evtaria.Xml.Xsl.XslSelection,
        Suffix = strSuffix,
      });
    }

    /// <summary>
    /// Values starting with "mm_message/" must exist in the selector tree. When found, the
    /// selection is replaced with a Param item using the tree item's text and value and the event
    /// parameter icon; otherwise false reports the missing parameter. Any other value, including
    /// null, is accepted.
    /// </summary>
    static public bool FromXsl_SelectEventParam(Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector control)
    {
      if (control.SelectedValue != null && control.SelectedValue.StartsWith("mm_message/"))
      {
        var paramItem = control.FindListItem(null, control.SelectedValue);
        if (paramItem != null)
        {
          control.SelectedItem = new Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem(paramItem.Text, paramItem.Value, true, IMAGE_URL_ICON_EVENT_PARAM, Controls.DropDownAccountSelector.TreeListItem.AccountType.Param);
          return true;
        }
        else
          return false;
      }

      return true;
    }

    /// <summary>
    /// Finds the event parameter behind the account, either directly or as the first parameter part
    /// of a composition looked up by XPath, and shows its display name on the invalid selection;
    /// without one the default text is shown.
    /// </summary>
    static public void SetInvalidAccount<T>(Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector control, XSLTransformItem<T> account, string strDefaultText)
    {
      DataAccess.EA.Database.EventParameter ep = null;

      if (account != null)
      {
        if (account.IsEventParameter)
        {
          ep = account.EventParameter;
        }
        else if (account.IsParameterComposition)
        {
          CompositionContentPart p = account.Composition.FirstOrDefault(p2 => p2.Type == CompositionContentPartTypes.Parameter);

          if (p != null && p.Parameter != null)
            ep = EventParameterManager.GetEventParameterByXPath(p.Parameter.XPath);
        }
      }

      SetInvalidAccount(control, (ep != null) ? EventParameterManager.GetEventParameterDisplayName(ep) : null, strDefaultText);
    }

    /// <summary>
    /// Changes the current selected item in place, so one must exist. An empty or null account
    /// falls back to the default text, and the icon becomes the unknown icon.
    /// </summary>
    static public void SetInvalidAccount(Evtaria.Web.UI.Controls.DropDownAccountSelector.DropDownAccountSelector control, string strAccount, string strDefaultText)
    {
      var tliItem = control.SelectedItem;
      tliItem.Text = string.IsNullOrEmpty(strAccount) ? strDefaultText : strAccount;
      tliItem.ImageUrl = IMAGE_URL_ICON_UNKNOWN;

      control.SetSelectedItem(tliItem);
    }

    #endregion " PolicyXSLMetaData "


    /// <summary>
    /// True only for the Escalation procedure with a team, indirect team, schedule or indirect
    /// schedule destination.
    /// </summary>
    static public bool DestinationUsesTeamEscalation(Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.AccountType selectedDestinationAccountType, PolicyProcedures policyProcedure)
    {
      return ((selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Team || selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.TeamIndirect
            || selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Schedule || selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.ScheduleIndirect)
         && (policyProcedure == PolicyProcedures.Escalation));
    }

    /// <summary>
    /// A parameter destination counts as a team only when its parameter type is Team; the indirect
    /// team account type is not matched here.
    /// </summary>
    static public bool IsDestinationTeam(Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.AccountType selectedDestinationAccountType, Nullable<DestinationParamTypes> destinationParamType)
    {
      if (selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Team)
        return true;
      else if (selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Param && destinationParamType != null && destinationParamType.Value == DestinationParamTypes.Team)
        return true;
      else
        return false;
    }

    /// <summary>
    /// Unlike the parameter-type overload, a parameter destination here counts as team or schedule
    /// whenever the procedure is Escalation or Broadcast, regardless of what it resolves to.
    /// </summary>
    static public bool IsDestinationTeamOrSchedule(Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.AccountType selectedDestinationAccountType, PolicyProcedures policyProcedure)
    {
      if ((selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Team) ||
          (selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Schedule))
      {
        return true;
      }
      else if (selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Param)
      {
        if ((policyProcedure == PolicyProcedures.Escalation) || (policyProcedure == PolicyProcedures.Broadcast))
          return true;
        else
          return false;
      }

      return false;
    }

    static public bool IsDestinationTeamOrSchedule(Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.AccountType selectedDestinationAccountType, Nullable<DestinationParamTypes> destinationParamType)
    {
      if ((selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Team) ||
          (selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Schedule))
      {
        return true;
      }
      else if (selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Param)
      {
        if ((destinationParamType == DestinationParamTypes.Team) || (destinationParamType == DestinationParamTypes.Schedule))
          return true;
        else
          return false;
      }

      return false;
    }

    /// <summary>
    /// Group and indirect team are the team types, and super group and indirect schedule the
    /// schedule types; IsDestinationSchedule below uses only the latter pair.
    /// </summary>
    static public bool IsDestinationTeamOrSchedule(DataAccess.EA.Policies.PolicyDestinationTypes destinationType)
    {
      if ((destinationType == DataAccess.EA.Policies.PolicyDestinationTypes.Group) ||
          (destinationType == DataAccess.EA.Policies.PolicyDestinationTypes.SuperGroup) ||
          (destinationType == DataAccess.EA.Policies.PolicyDestinationTypes.TeamIndirect) ||
          (destinationType == DataAccess.EA.Policies.PolicyDestinationTypes.ScheduleIndirect))
      {
        return true;
      }

      return false;
    }

    static public bool IsDestinationUser(Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.AccountType selectedDestinationAccountType, Nullable<DestinationParamTypes> destinationParamType)
    {
      if (selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.User)
        return true;
      else if (selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Param && destinationParamType != null && destinationParamType.Value == DestinationParamTypes.User)
        return true;
      else
        return false;
    }

    static public bool IsDestinationSchedule(Evtaria.Web.UI.Controls.DropDownAccountSelector.TreeListItem.AccountType selectedDestinationAccountType, Nullable<DestinationParamTypes> destinationParamType)
    {
      if (selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Schedule)
        return true;
      else if (selectedDestinationAccountType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Param && destinationParamType != null && destinationParamType.Value == DestinationParamTypes.Schedule)
        return true;
      else
        return false;
    }

    static public bool IsDestinationSchedule(DataAccess.EA.Policies.PolicyDestinationTypes destinationType)
    {
      if ((destinationType == DataAccess.EA.Policies.PolicyDestinationTypes.SuperGroup) ||
          (destinationType == DataAccess.EA.Policies.PolicyDestinationTypes.ScheduleIndirect))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Shown only for Alert policies to a team, direct or as a parameter, with Escalation or
    /// Broadcast, or with OnCall when more options are shown.
    /// </summary>
    static public bool IsAlertingTimesFieldVisible(PolicyAlertTypes alertType, Controls.DropDownAccountSelector.TreeListItem.AccountType destinationType, DestinationParamTypes destinationParameterType, PolicyProcedures policyProcedure, bool bShowMore)
    {
      if (alertType == PolicyAlertTypes.Alert)
      {
        if (IsDestinationTeam(destinationType, destinationParameterType))
        {
          if ((policyProcedure == PolicyProcedures.Escalation) || (policyProcedure == PolicyProcedures.Broadcast) || (bShowMore && policyProcedure == PolicyProcedures.OnCall))
            return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Same test as the visibility check, but OnCall counts without the show-more flag, so a value
    /// can apply while its field is hidden.
    /// </summary>
    static public bool IsAlertingTimesFieldApplicable(PolicyAlertTypes alertType, Controls.DropDownAccountSelector.TreeListItem.AccountType destinationType, DestinationParamTypes destinationParameterType, PolicyProcedures policyProcedure)
    {
      return alertType == PolicyAlertTypes.Alert &&
              IsDestinationTeam(destinationType, destinationParameterType) &&
              (policyProcedure == PolicyProcedures.Escalation ||
               policyProcedure == PolicyProcedures.Broadcast  ||
               policyProcedure == PolicyProcedures.OnCall);
    }
    
    /// <summary>
    /// Adjusts the four alerting time items and returns true when it changed the selection. Item 0
    /// is offered except for OnCall and item 3 only for OnCall. Item 1 is offered for OnCall only
    /// when the team supports business hours. Example: switching from Escalation with item 0
    /// selected to OnCall moves the selection to 3.
    /// </summary>
    static public bool SetAlertingTimesVisibilityAndCorrectSelection(PolicyAlertTypes alertType, Controls.DropDownAccountSelector.TreeListItem.AccountType destinationType, DestinationParamTypes destinationParameterType, PopupSelection.PopupControl popupAlertingTimes, PolicyProcedures policyProcedure, bool bShowMore, bool bTeamSupportsBusinessHoursForOnCall)
    {
      if (IsAlertingTimesFieldVisible(alertType, destinationType, destinationParameterType, policyProcedure, bShowMore))
      {
        popupAlertingTimes.Items[0].Visible = (policyProcedure != PolicyProcedures.OnCall);
        popupAlertingTimes.Items[1].Visible = (policyProcedure != PolicyProcedures.OnCall || (policyProcedure == PolicyProcedures.OnCall && bTeamSupportsBusinessHoursForOnCall));
        popupAlertingTimes.Items[2].Visible = true;
        popupAlertingTimes.Items[3].Visible = (policyProcedure == PolicyProcedures.OnCall);
      }

      if (IsAlertingTimesFieldApplicable(alertType, destinationType, destinationParameterType, policyProcedure))
      {
        // Checked in order and the first match returns, so at most one correction happens per
        // call: an empty selection gets a default, then an item invalid for the procedure is
        // replaced.
        if (popupAlertingTimes.SelectedIndex == -1 && (policyProcedure == PolicyProcedures.Broadcast || policyProcedure == PolicyProcedures.Escalation))
        {
          popupAlertingTimes.SelectedIndex = 0;
          return true;
        }

        if (popupAlertingTimes.SelectedIndex == -1 && policyProcedure == PolicyProcedures.OnCall)
        {
          popupAlertingTimes.SelectedIndex = 3;
          return true;
        }

        if ((policyProcedure == PolicyProcedures.OnCall && popupAlertingTimes.SelectedIndex == 0))
        {
          popupAlertingTimes.SelectedIndex = 3;
          return true;
        }
        
        if ((policyProcedure == PolicyProcedures.Escalation || policyProcedure == PolicyProcedures.Broadcast) && popupAlertingTimes.SelectedIndex == 3)
        {
          popupAlertingTimes.SelectedIndex = 0;
          return true;
        }

        // Business hours under OnCall are valid only when the team supports them; otherwise the
        // selection moves to item 3.
        if (policyProcedure == PolicyProcedures.OnCall && !bTeamSupportsBusinessHoursForOnCall && popupAlertingTimes.SelectedIndex == 1)
        {
          popupAlertingTimes.SelectedIndex = 3;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Broadcast qualifies only when on-call is used outside business hours; the alertingTimes
    /// argument is not consulted.
    /// </summary>
    static public bool IsEscalateToManagerVisible(PolicyAlertTypes alertType, Controls.DropDownAccountSelector.TreeListItem.AccountType destinationType, DestinationParamTypes destinationParameterType, PolicyProcedures policyProcedure, Xml.Meta.EnterpriseAlert.EAAlertingTimes alertingTimes, bool bNotifyOnCallOutsideBusinessHours)
    {
      return alertType == PolicyAlertTypes.Alert &&
              IsDestinationTeamOrSchedule(destinationType, destinationParameterType) &&
              (policyProcedure == PolicyProcedures.OnCall ||
               policyProcedure == PolicyProcedures.Escalation ||
              (policyProcedure == PolicyProcedures.Broadcast && bNotifyOnCallOutsideBusinessHours));
    }


    /// <summary>
    /// Only for Alert policies to a schedule with a procedure other than OnCall; alerting times are
    /// not consulted.
    /// </summary>
    static public bool IsUseOnCallOutsideBusinessHoursVisible(PolicyAlertTypes alertType, Controls.DropDownAccountSelector.TreeListItem.AccountType destinationType, DestinationParamTypes destinationParameterType, PolicyProcedures policyProcedure, Xml.Meta.EnterpriseAlert.EAAlertingTimes alertingTimes)
    {
      return alertType == PolicyAlertTypes.Alert && 
              IsDestinationSchedule(destinationType, destinationParameterType) &&
              policyProcedure != PolicyProcedures.OnCall;
    }

    /// <summary>
    /// Requires the alerting times to include the OutsideBusinessHours flag. Example: a value
    /// combining business and outside hours passes, business hours alone does not.
    /// </summary>
    static public bool IsWaitUntilNextBusinessHoursVisible(PolicyAlertTypes alertType, Controls.DropDownAccountSelector.TreeListItem.AccountType destinationType, DestinationParamTypes destinationParameterType, PolicyProcedures policyProcedure, Xml.Meta.EnterpriseAlert.EAAlertingTimes alertingTimes, bool bShowMore)
    {
      return alertType == PolicyAlertTypes.Alert &&
              IsDestinationTeam(destinationType, destinationParameterType) &&
              (alertingTimes & Evtaria.Xml.Meta.EnterpriseAlert.EAAlertingTimes.OutsideBusinessHours) == Evtaria.Xml.Meta.EnterpriseAlert.EAAlertingTimes.OutsideBusinessHours &&
              (policyProcedure == PolicyProcedures.Escalation || policyProcedure == PolicyProcedures.Broadcast || (bShowMore && policyProcedure == PolicyProcedures.OnCall));
    }

    /// <summary>
    /// Depends only on an Alert policy to a schedule; the procedure, alerting times and show-more
    /// arguments are ignored.
    /// </summary>
    static public bool IsWaitUntilNextTeamInScheduleVisible(PolicyAlertTypes alertType, Controls.DropDownAccountSelector.TreeListItem.AccountType destinationType, DestinationParamTypes destinationParameterType, PolicyProcedures policyProcedure, Xml.Meta.EnterpriseAlert.EAAlertingTimes alertingTimes, bool bShowMore)
    {
      return alertType == PolicyAlertTypes.Alert &&
              IsDestinationSchedule(destinationType, destinationParameterType);
    }

    /// <summary>
    /// Any non-custom alert type to a team or schedule shows the procedure selector.
    /// </summary>
    static public bool IsPolicyProcedureVisible(PolicyAlertTypes alertType, Controls.DropDownAccountSelector.TreeListItem.AccountType destinationType, DestinationParamTypes destinationParameterType, Xml.Meta.EnterpriseAlert.EAAlertingTimes alertingTimes)
    {
      return alertType != PolicyAlertTypes.Custom && IsDestinationTeamOrSchedule(destinationType, destinationParameterType);
    }

    /// <summary>
    /// Cloud team procedures always show the timeout. Otherwise it needs an Alert policy whose
    /// workflow waits for acknowledgement, meaning manual acknowledgement or auto acknowledge on
    /// delivery under Broadcast, and a destination that is not a feed. Parameter destinations also
    /// exclude the Address and Feed procedures.
    /// </summary>
    static public bool IsAcknowledgementTimeOutVisible(PolicyAlertTypes alertType, Evtaria.Common.Definitions.EnterpriseAlert.WorkflowActions workflowType, PolicyAddressTypes destinationAddressType, PolicyProcedures policyProcedure, bool bShowMore)
    {
      if (policyProcedure == PolicyProcedures.CloudTeam)
        return true;

      if (alertType == PolicyAlertTypes.Alert)
      {
        if ((workflowType == Definitions.EnterpriseAlert.WorkflowActions.ManualAck) ||
            (policyProcedure == PolicyProcedures.Broadcast && workflowType == Definitions.EnterpriseAlert.WorkflowActions.AutoAckOnDelivery))
        {
          if (destinationAddressType != PolicyAddressTypes.feed)
          {
            if ((destinationAddressType != PolicyAddressTypes.param) || (policyProcedure != PolicyProcedures.Address && policyProcedure != PolicyProcedures.Feed && policyProcedure != PolicyProcedures.CloudTeam))
              return true;
          }
        }
      }

      return false;
    }


    /// <summary>
    /// Alert policies show it unless they address a parameter with the Address procedure or use the
    /// cloud team procedure; any non-custom policy to a feed shows it as well.
    /// </summary>
    static public bool IsDeliveryNotificationTimeOutVisible(PolicyAlertTypes alertType, Controls.DropDownAccountSelector.TreeListItem.AccountType destinationType, PolicyProcedures policyProcedure)
    {
      if (alertType == PolicyAlertTypes.Alert)
      {
        if (destinationType != Controls.DropDownAccountSelector.TreeListItem.AccountType.Param || policyProcedure != PolicyProcedures.Address)
        {
            if (policyProcedure != PolicyProcedures.CloudTeam)
                return true;
        }
      }

      if (alertType != PolicyAlertTypes.Custom)
      {
        if (destinationType == Controls.DropDownAccountSelector.TreeListItem.AccountType.Feed)
          return true;
      }

      return false;
    }

    /// <summary>
    /// Marked obsolete with the error flag set, so any call to this overload is a compile error.
    /// </summary>
    [Obsolete("Visibility of channel timeout does not depend on channel type", true)]
    static public bool IsDeliveryNotificationTimeOutVisible(PolicyAlertTypes alertType, Controls.DropDownAccountSelector.TreeListItem.AccountType destinationType, PolicyProcedures policyProcedure, Media.NotificationChannelItemTypes channelType, bool bShowMore)
    {
      // note: when adding a new channel, it must be added here as well!

      if (bShowMore && alertType == PolicyAlertTypes.Alert)
      {
        if (destinationType != Controls.DropDownAccountSelector.TreeListItem.AccountType.Param ||
            policyProcedure != PolicyProcedures.Address)
        {
          if (channelType == Media.NotificationChannelItemTypes.EmailOnly ||
            channelType == Media.NotificationChannelItemTypes.EmailSms ||
            channelType == Media.NotificationChannelItemTypes.VoiceCallBasic ||
            channelType == Media.NotificationChannelItemTypes.VoiceCall ||
            channelType == Media.NotificationChannelItemTypes.VoiceCallWork ||
            channelType == Media.NotificationChannelItemTypes.VoiceCallHome ||
            channelType == Media.NotificationChannelItemTypes.VoiceCallMobile ||
            channelType == Media.NotificationChannelItemTypes.Push)
          {
            return true;
          }
        }
      }

      return false;
    }

    /// <summary>
    /// Builds one link per triggered policy, ordered by policy name. The name is always shown. A
    /// URL is added only when the signed-in user may edit that trigger: the remote action page for
    /// remote action triggers, the policy editor otherwise. A non-empty trigger status is appended
    /// in parentheses with the "TriggerStatus" CSS class. Null or empty input gives an empty list.
    /// </summary>
    static public List<LinkInfo> GetTriggeredPolicyLinks(Security.EnterpriseAlert.MMIdentity identity, List<DataAccess.EA.Policies.PolicyTriggerInfo> listTriggeredPolicies)
    {
      List<LinkInfo> listLinkInfos = new List<LinkInfo>();

      if (listTriggeredPolicies != null && listTriggeredPolicies.Count > 0)
      {
        foreach (DataAccess.EA.Policies.PolicyTriggerInfo policyItem in listTriggeredPolicies.OrderBy(i => i.PolicyName))
        {
          var arrListParams = new List<Web.Helper.RequestParam>();
          LinkInfo liPolicyName = new LinkInfo();
          liPolicyName.Text = policyItem.PolicyName;
          // The entry is added before its URL and status are set, so the list keeps the sorted
          // order whatever the permission outcome.
          listLinkInfos.Add(liPolicyName);

          if (RoleManager.HasEditTriggeredPolicyPermissions(Security.EnterpriseAlert.MMIdentity.Current.UserInfo, policyItem))
          {
            string strCompiledPageUrl = null;

            // Remote action links carry action=edit and the remote action ID, while policy links
            // carry only the policy ID.
            if (policyItem.PolicyRemoteActionId.HasValue)
            {
              arrListParams.Add(new Helper.RequestParam(Helper.RequestParam.ReqParams.action, BasePage.StandardPageActions.edit.ToString()));
              arrListParams.Add(new Helper.RequestParam(Helper.RequestParam.ReqParams.id, policyItem.PolicyRemoteActionId.Value.ToString()));

              strCompiledPageUrl = Helper.WebIOHelper.GetInstance().GetCompiledRequestUrl(arrListParams, PAGE_URL_REMOTEACTION_EDIT);
            }
            else
            {
              arrListParams.Add(new Helper.RequestParam(Helper.RequestParam.ReqParams.id, policyItem.PolicyId.ToString()));
              strCompiledPageUrl = Helper.WebIOHelper.GetInstance().GetCompiledRequestUrl(arrListParams, PAGE_URL_POLICY_EDIT);
            }

            liPolicyName.NavigateUrl = strCompiledPageUrl;
          }

          // An empty status text means no suffix, so statuses without a mapped text show just the
          // name.
          string strTriggerStatus = GetTriggerStatusText(policyItem.TriggerStatus);

          if (!string.IsNullOrEmpty(strTriggerStatus))
          {
            strTriggerStatus = string.Format(" ({0})", strTriggerStatus);
            liPolicyName.AppendedText = strTriggerStatus;
            liPolicyName.CssClassAppendedText = "TriggerStatus";
          }
        }
      }

      return listLinkInfos;
    }
    #endregion " Methods "
  }
}
