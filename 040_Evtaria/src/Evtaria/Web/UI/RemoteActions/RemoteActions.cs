/*
 * Presentation helpers for remote actions. RemoteActionModule and RemoteActionConnection hold
 * connections with a status that maps to a text and an image URL. RemoteActionConnectionComparer
 * treats connections as equal when they share a ServiceID. RemoteActionResourceManager maps action
 * status, definition status, action type and executor type to image URLs, CSS class names,
 * tooltips and localized texts. Its status methods share one order: a null action means unknown,
 * then a missing definition id or an Invalid status means invalid, then an Inactive status means
 * inactive, and anything else means active. RemoteActionViewInfo copies a database RemoteAction
 * into flat properties and adds an edit-permission flag.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;

using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;

using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.Profiles;
using Evtaria.Web.UI.Roles;

namespace Evtaria.Web.UI.RemoteActions
{
    /// <summary>
    /// The remote action module.
    /// </summary>
    public class RemoteActionModule
    {
        // ----------------------------------------------------------------------------------------
        #region Properties
        public Evtaria.Models.RemoteActions.RemoteActionTypes Type { get; set; }
        /// <summary>
        /// The constructor sets this to an empty list.
        /// </summary>
        public List<RemoteActionConnection> Connections { get; set; }
        #endregion

        #region Construction
        public RemoteActionModule(Evtaria.Models.RemoteActions.RemoteActionTypes type)
        {
            Type = type;
            Connections = new List<RemoteActionConnection>();
        }
        #endregion
    }

    public class RemoteActionConnection
    {
        #region Fields
        /// <summary>
        /// These URLs start with "../", so they resolve against the folder of the requesting page.
        /// The resource manager's "~/" URLs resolve against the application root instead.
        /// </summary>
        private const string IMAGEURL_STATUS_OK = "../images/server.png";
        private const string IMAGEURL_STATUS_FAILED = "../images/server_transparent.png";
        private const string IMAGEURL_STATUS_REFRESHING = "../images/ajax/ajax-loader-SmallCirlce.gif";
        #endregion

        #region  Properties
        public Evtaria.Models.RemoteActions.RemoteActionTypes Type { get; set; }
        public string Name { get; set; }
        public RemoteActionConnectionStatus Status { get; set; }
        public string ServiceID { get; set; }
        public int? ModuleServiceID { get; set; }
        /// <summary>
        /// Neither constructor sets this, so it stays null until it is assigned.
        /// </summary>
        public int[] TenantIds { get; set; }
        #endregion

        #region Construction
        public RemoteActionConnection(string strName)
        {
            Name = strName;
            // A connection created by name alone starts with the OK status.
            Status = RemoteActionConnectionStatus.OK;
        }

        public RemoteActionConnection(string strName, RemoteActionConnectionStatus status)
        {
            Name = strName;
            Status = status;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Failed and any value not listed share the error text through the default branch.
        /// </summary>
        public string GetStatusDescription()
        {
            switch(Status)
            {
                case RemoteActionConnectionStatus.OK:
                    return Resources.StringTable.REMOTE_ACTION_CONNECTION_STATUS_OK;
                case RemoteActionConnectionStatus.Refreshing:
                    return Resources.StringTable.REMOTE_ACTION_CONNECTION_STATUS_REFRESHING;
                case RemoteActionConnectionStatus.Failed:
                default:
                    return Resources.StringTable.REMOTE_ACTION_CONNECTION_STATUS_ERROR;
            }
        }

        /// <summary>
        /// Returns the image URL for the given status, not a text, using the same mapping as the
        /// static GetStatusImage.
        /// </summary>
        public string GetStatusDescription(RemoteActionConnectionStatus cstatus)
        {
            switch(cstatus)
            {
                case RemoteActionConnectionStatus.OK:
                    return IMAGEURL_STATUS_OK;
                case RemoteActionConnectionStatus.Refreshing:
                    return IMAGEURL_STATUS_REFRESHING;
                case RemoteActionConnectionStatus.Failed:
                default:
                    return IMAGEURL_STATUS_FAILED;
            }
        }

        public string GetStatusImage()
        {
            // Reads the connection's own Status. The static overload below applies the same
            // mapping to any status passed in.
            switch(Status)
            {
                case RemoteActionConnectionStatus.OK:
                    return IMAGEURL_STATUS_OK;
                case RemoteActionConnectionStatus.Refreshing:
                    return IMAGEURL_STATUS_REFRESHING;
                case RemoteActionConnectionStatus.Failed:
                default:
                    return IMAGEURL_STATUS_FAILED;
            }
        }

        public static string GetStatusImage(RemoteActionConnectionStatus cstatus)
        {
            switch(cstatus)
            {
                case RemoteActionConnectionStatus.OK:
                    return IMAGEURL_STATUS_OK;
                case RemoteActionConnectionStatus.Refreshing:
                    return IMAGEURL_STATUS_REFRESHING;
                case RemoteActionConnectionStatus.Failed:
                default:
                    return IMAGEURL_STATUS_FAILED;
            }
        }
        #endregion
    }

    /// <summary>
    /// Compares connections by ServiceID only, so Distinct or a HashSet keeps one connection per
    /// service.
    /// </summary>
    public class RemoteActionConnectionComparer : IEqualityComparer<RemoteActionConnection>
    {
        public bool Equals(RemoteActionConnection x, RemoteActionConnection y)
        {
            if(ReferenceEquals(x, y))
                return true;

            if(x == null || y == null)
                return false;

            // String == is ordinal and case-sensitive, so "A" and "a" differ. Two null ServiceIDs
            // count as equal.
            return x.ServiceID == y.ServiceID;
        }
        /// <summary>
        /// Hashing uses ServiceID; all connections with a null ServiceID compare equal, so they
        /// share one hash value.
        /// </summary>
        public int GetHashCode(RemoteActionConnection connection)
        {
            if(connection != null)
            {
                if(connection.ServiceID != null)
                    return connection.ServiceID.GetHashCode();

                return 0;
            }

            // A null connection also hashes to 0, which matches Equals treating two nulls as
            // equal.
            return 0;
        }
    }

    public static class RemoteActionResourceManager
    {
        #region Fields
        /// <summary>
        /// Each "~/" URL is relative to the application root. It works when assigned to a control
        /// such as Image, which resolves the "~" itself.
        /// </summary>
        private const string IMAGE_URL_INACTIVE = "~/images/navigate_cross_grey.png";
        private const string IMAGE_URL_REMOTE_ACTION = "~/images/Alarm/console_certificate.png";
        private const string IMAGE_URL_NO_DEFINITION = "~/images/sign_warning.png";
        /// <summary>
        /// This one is page-relative ("../") and not root-relative, so its result depends on the
        /// folder of the page that uses it.
        /// </summary>
        private const string IMAGE_URL_REMOTE_ACTION_DEFINITION = "../images/gear.png";

        private const string IMAGE_URL_ACTION_TYPE_TASK_SCHEDULER = "~/images/Modules/clock.png";
        private const string IMAGE_URL_ACTION_TYPE_ORCHESTRATOR = "~/images/Modules/server.png";
        /// <summary>
        /// HPOO and BMCR actions share the generic server image with Orchestrator.
        /// </summary>
        private const string IMAGE_URL_ACTION_TYPE_HPOO = "~/images/Modules/server.png";
        private const string IMAGE_URL_ACTION_TYPE_SERVICENOW = "~/images/Modules/server_cloud.png";
        private const string IMAGE_URL_ACTION_TYPE_BMCR = "~/images/Modules/server.png";
        private const string IMAGE_URL_ACTION_TYPE_SCRIPT = "~/images/Modules/code_colored.png";

        private const string IMAGE_URL_EXECUTOR_TYPE_APP = "~/images/Media/mobilephone3.png";
        private const string IMAGE_URL_EXECUTOR_TYPE_JALROLIO = "~/images/jalrolio_16.png";

        private const string IMAGE_URL_UNKNOWN = "~/images/Modules/unknown_16.png";
        #endregion

        #region Methods
        #region Status
        /// <summary>
        /// The checks run in this order. Invalid on either status gives "orangeCross". An Active
        /// action under an Inactive definition also gives "orangeCross". Any remaining Inactive
        /// gives "inactive", and everything else gives "active". Example: action Inactive with
        /// definition Inactive fails the second check, because the action is not Active, so the
        /// result is "inactive".
        /// </summary>
        public static string GetActionStatusImageClass(Evtaria.Models.RemoteActions.RemoteActionStatus actionStatus, Evtaria.Models.RemoteActions.RemoteActionStatus actionDefinitionStatus)
        {
            if(actionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid || actionDefinitionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid)
                return "orangeCross";

            if(actionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Active && actionDefinitionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive)
                return "orangeCross";

            if(actionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive || actionDefinitionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive)
                return Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive.ToString().ToLower();

            return Evtaria.Models.RemoteActions.RemoteActionStatus.Active.ToString().ToLower();
        }

        /// <summary>
        /// The definition is read without a null check, so callers must pass one.
        /// </summary>
        public static string GetActionDefinitionStatusImageUrl(RemoteActionDefinition definition)
        {
            if(definition.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid)
                return IMAGE_URL_NO_DEFINITION;

            if(definition.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive)
                return IMAGE_URL_INACTIVE;

            return IMAGE_URL_REMOTE_ACTION_DEFINITION;
        }

        public static string GetActionDefinitionStatusText(RemoteActionDefinition definition)
        {
            if(definition.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid)
                return Resources.StringTable.REMOTE_ACTIONS_DEFINITION_INVALID;

            if(definition.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive)
                return Resources.StringTable.REMOTE_ACTIONS_INACTIVE;

            return Resources.StringTable.REMOTE_ACTIONS_ACTIVE;
        }

        /// <summary>
        /// Uses the same checks, in the same order, as GetActionStatusImageUrl and
        /// GetActionStatusImageTooltip. All three must change together to keep the image, the URL
        /// and the tooltip consistent.
        /// </summary>
        public static Image GetActionStatusImage(RemoteAction remoteAction)
        {
            if(remoteAction == null)
            {
                return new Image
                {
                    ImageUrl = IMAGE_URL_UNKNOWN,
                    ToolTip = Resources.StringTable.UNKNOWN
                };
            }

            // || evaluates left to right, so RemoteActionDefinition is read only when
            // ActionDefinitionID has a value.
            if(remoteAction.ActionDefinitionID == null || remoteAction.RemoteActionDefinition.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid
                || remoteAction.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid)
            {
                return new Image
                {
                    ImageUrl = IMAGE_URL_NO_DEFINITION,
                    ToolTip = Resources.StringTable.REMOTE_ACTIONS_DEFINITION_INVALID
                };
            }

            // Reached only when neither status is Invalid, so an Inactive status here means
            // inactive.
            if(remoteAction.RemoteActionDefinition.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive
                || remoteAction.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive)
            {
                return new Image
                {
                    ImageUrl = IMAGE_URL_INACTIVE,
                    ToolTip = Resources.StringTable.REMOTE_ACTIONS_INACTIVE
                };
            }

            return new Image
            {
                ImageUrl = IMAGE_URL_REMOTE_ACTION,
                ToolTip = Resources.StringTable.REMOTE_ACTIONS_ACTIVE
            };
        }

        public static string GetActionStatusImageUrl(RemoteAction remoteAction)
        {
            if(remoteAction == null)
            {
                return IMAGE_URL_UNKNOWN;
            }

            // Same invalid test as GetActionStatusImage, returning only the URL.
            if(remoteAction.ActionDefinitionID == null || remoteAction.RemoteActionDefinition.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid
                || remoteAction.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid)
            {
                return IMAGE_URL_NO_DEFINITION;
            }

            if(remoteAction.RemoteActionDefinition.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive
                || remoteAction.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive)
            {
                return IMAGE_URL_INACTIVE;
            }

            return IMAGE_URL_REMOTE_ACTION;
        }

        public static string GetActionStatusImageTooltip(RemoteAction remoteAction)
        {
            if(remoteAction == null)
            {
                return Resources.StringTable.UNKNOWN;
            }

            // Same invalid test as GetActionStatusImage, returning only the tooltip.
            if(remoteAction.ActionDefinitionID == null || remoteAction.RemoteActionDefinition.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid
                || remoteAction.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid)
            {
                return Resources.StringTable.REMOTE_ACTIONS_DEFINITION_INVALID;
            }

            if(remoteAction.RemoteActionDefinition.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive
                || remoteAction.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Inactive)
            {
                return Resources.StringTable.REMOTE_ACTIONS_INACTIVE;
            }

            return Resources.StringTable.REMOTE_ACTIONS_ACTIVE;
        }
        #endregion

        #region Action Type
        /// <summary>
        /// For a null action this returns the unknown image with the unknown type text. An action
        /// with a definition is handed to the type overload, which sets both the image and the
        /// tooltip from ActionType.
        /// </summary>
        public static Image GetActionTypeImage(RemoteAction remoteAction)
        {
            string url = IMAGE_URL_UNKNOWN;

            if(remoteAction != null)
            {
                // This tests the action's own ActionDefinitionStatus property, not
                // RemoteActionDefinition.ActionStatus, and ignores the action's status. The
                // tooltip from GetActionTypeText applies the other test, so the image and the
                // tooltip here come from different fields. A null ActionDefinitionStatus compares
                // as not equal to Invalid, so that action goes on to the type image.
                if(remoteAction.ActionDefinitionID == null || remoteAction.ActionDefinitionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid)
                {
                    url = IMAGE_URL_NO_DEFINITION;
                }
                else
                {
                    return GetActionTypeImage(remoteAction.ActionType);
                }
            }

            return new Image
            { 
                ImageUrl = url,
                ToolTip = GetActionTypeText(remoteAction)
            };
        }

        /// <summary>
        /// Types not listed keep the unknown URL. HPSMTask reuses the HPOO image. The tooltip
        /// always comes from GetActionTypeText for the same type.
        /// </summary>
        public static Image GetActionTypeImage(Evtaria.Models.RemoteActions.RemoteActionTypes remoteActionType)
        {
            string url = IMAGE_URL_UNKNOWN;

            switch(remoteActionType)
            {
                case Evtaria.Models.RemoteActions.RemoteActionTypes.TaskScheduler:
                    url = IMAGE_URL_ACTION_TYPE_TASK_SCHEDULER;
                    break;
                case Evtaria.Models.RemoteActions.RemoteActionTypes.Orchestrator:
                    url = IMAGE_URL_ACTION_TYPE_ORCHESTRATOR;
                    break;
                case Evtaria.Models.RemoteActions.RemoteActionTypes.HPSMTask:
                    url = IMAGE_URL_ACTION_TYPE_HPOO;
                    break;
                case Evtaria.Models.RemoteActions.RemoteActionTypes.HPOOFlow:
                    url = IMAGE_URL_ACTION_TYPE_HPOO;
                    break;
                case Evtaria.Models.RemoteActions.RemoteActionTypes.ServiceNow:
                    url = IMAGE_URL_ACTION_TYPE_SERVICENOW;
                    break;
                case Evtaria.Models.RemoteActions.RemoteActionTypes.Script:
                    url = IMAGE_URL_ACTION_TYPE_SCRIPT;
                    break;
                case Evtaria.Models.RemoteActions.RemoteActionTypes.BMCRTask:
                    url = IMAGE_URL_ACTION_TYPE_BMCR;
                    break;
            }

            return new Image
            { 
                ImageUrl = url,
                ToolTip = GetActionTypeText(remoteActionType)
            };
        }
        #endregion

        #region Executor Type
        /// <summary>
        /// An ExecutorType of 0 gives the app image. A positive value is cast to a media type and
        /// looked up. A negative value, or a null action, keeps the unknown image.
        /// </summary>
        public static Image GetExecutorTypeImage(RemoteAction remoteAction)
        {
            string url = IMAGE_URL_UNKNOWN;

            if(remoteAction != null)
            {
                // Both ifs run, but 0 and positive values exclude each other, so only one of them
                // can set the URL.
                if(remoteAction.ExecutorType == 0)
                {
                    url = IMAGE_URL_EXECUTOR_TYPE_APP;
                }

                if(remoteAction.ExecutorType > 0)
                {                    
                    try
                    {
                        // Casting an int to an enum does not throw. The catch therefore covers
                        // failures inside GetMediaTypeImage, or a null result when ImageUrl is
                        // read, and falls back to the unknown image.
                        url = MediaChannelManager.GetMediaTypeImage((Evtaria.Common.Definitions.MediaType.MediaTypes)remoteAction.ExecutorType).ImageUrl;
                    }
                    catch
                    {
                        url = IMAGE_URL_UNKNOWN;
                    }
                }
            }

            return new Image
            {
                ImageUrl = url,
                ToolTip = GetExecutorTypeText(remoteAction)
            };
        }

        /// <summary>
        /// The UseJalrolio job option takes priority over the executor type of the action history.
        /// </summary>
        public static Image GetExecutorTypeImage(RemoteJobsHistory remoteJob)
        {
            // A null JobOptions reads as 0, which has no flags set. When the CreatedFromCloudTeam
            // flag is set, that image wins over the history's executor type.
            if(remoteJob != null && ((Evtaria.Models.RemoteActions.RemoteJobOptions)remoteJob.JobOptions.GetValueOrDefault()).HasFlag(Evtaria.Models.RemoteActions.RemoteJobOptions.CreatedFromCloudTeam))
            {
                return new Image
                {
                    ImageUrl = IMAGE_URL_EXECUTOR_TYPE_JALROLIO,
                    ToolTip = GetExecutorTypeText(remoteJob)
                };
            }

            // The null-conditional passes null when remoteJob is null, which yields the unknown
            // image and tooltip.
            return GetExecutorTypeImage(remoteJob?.RemoteActionsHistory);
        }

        /// <summary>
        /// Same mapping as the RemoteAction overload, applied to a history record.
        /// </summary>
        public static Image GetExecutorTypeImage(RemoteActionsHistory remoteAction)
        {
            string url = IMAGE_URL_UNKNOWN;

            if(remoteAction != null)
            {
                if(remoteAction.ExecutorType == 0)
                {
                    url = IMAGE_URL_EXECUTOR_TYPE_APP;
                }

                if(remoteAction.ExecutorType > 0)
                {                    
                    try
                    {
                        // Any exception from the media lookup leaves the unknown image, as in the
                        // RemoteAction overload.
                        url = MediaChannelManager.GetMediaTypeImage((Evtaria.Common.Definitions.MediaType.MediaTypes)remoteAction.ExecutorType).ImageUrl;
                    }
                    catch
                    {
                        url = IMAGE_URL_UNKNOWN;
                    }
                }
            }

            return new Image
            {
                ImageUrl = url,
                ToolTip = GetExecutorTypeText(remoteAction)
            };
        }

        /// <summary>
        /// Checks the same flag, with the same priority, as
        /// GetExecutorTypeImage(RemoteJobsHistory), so the image and its tooltip agree.
        /// </summary>
        public static string GetExecutorTypeText(RemoteJobsHistory remoteJob)
        {
            if(remoteJob == null)
            {
                return Resources.StringTable.REMOTE_ACTION_EXECUTOR_TYPE_UNKNOWN;
            }

            if(((Evtaria.Models.RemoteActions.RemoteJobOptions)remoteJob.JobOptions.GetValueOrDefault()).HasFlag(Evtaria.Models.RemoteActions.RemoteJobOptions.CreatedFromCloudTeam))
            {
                return Resources.StringTable.REMOTE_ACTION_EXECUTOR_TYPE_JALROLIO;
            }

            return GetExecutorTypeText(remoteJob.RemoteActionsHistory);
        }

        /// <summary>
        /// 0 gives the app text, and a positive value gives the media type name. A negative value,
        /// or an exception from MediaTypesToString, falls through to the unknown text.
        /// </summary>
        public static string GetExecutorTypeText(RemoteAction remoteAction)
        {
            if(remoteAction == null)
            {
                return Resources.StringTable.REMOTE_ACTION_EXECUTOR_TYPE_UNKNOWN;
            }

            if(remoteAction.ExecutorType == 0)
            {
                return Resources.StringTable.REMOTE_ACTION_EXECUTOR_TYPE_APP;
            }

            if(remoteAction.ExecutorType > 0)
            {
                try
                {
                    // A failure here is swallowed, and control continues to the unknown text after
                    // the if.
                    return Evtaria.Common.Definitions.MediaType.MediaTypesToString((Evtaria.Common.Definitions.MediaType.MediaTypes)remoteAction.ExecutorType);
                }
                catch
                {

                }
            }

            return Resources.StringTable.REMOTE_ACTION_EXECUTOR_TYPE_UNKNOWN;
        }

        /// <summary>
        /// Mirrors the RemoteAction overload for history records, including the swallowed
        /// exception.
        /// </summary>
        public static string GetExecutorTypeText(RemoteActionsHistory remoteAction)
        {
            if(remoteAction == null)
            {
                return Resources.StringTable.REMOTE_ACTION_EXECUTOR_TYPE_UNKNOWN;
            }

            if(remoteAction.ExecutorType == 0)
            {
                return Resources.StringTable.REMOTE_ACTION_EXECUTOR_TYPE_APP;
            }

            if(remoteAction.ExecutorType > 0)
            {
                try
                {
                    return Evtaria.Common.Definitions.MediaType.MediaTypesToString((Evtaria.Common.Definitions.MediaType.MediaTypes)remoteAction.ExecutorType);
                }
                catch
                {

                }
            }

            return Resources.StringTable.REMOTE_ACTION_EXECUTOR_TYPE_UNKNOWN;
        }
        #endregion

        #region Action Type
        /// <summary>
        /// An action with no definition, or one that is Invalid, shows the invalid-definition text
        /// in place of its type. The test matches the status methods.
        /// </summary>
        public static string GetActionTypeText(RemoteAction remoteAction)
        {
            if(remoteAction == null)
            {
                return Resources.StringTable.REMOTE_ACTION_TYPE_UNKNOWN;
            }

            if(remoteAction.ActionDefinitionID == null || remoteAction.RemoteActionDefinition.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid
                || remoteAction.ActionStatus == Evtaria.Models.RemoteActions.RemoteActionStatus.Invalid)
            {
                return Resources.StringTable.REMOTE_ACTIONS_DEFINITION_INVALID;
            }

            return GetActionTypeText(remoteAction.ActionType);
        }

        /// <summary>
        /// Script actions use the scripting host's display name. A type not listed returns the
        /// unknown text.
        /// </summary>
        public static string GetActionTypeText(Evtaria.Models.RemoteActions.RemoteActionTypes remoteActionType)
        {
            switch(remoteActionType)
            {
                case Evtaria.Models.RemoteActions.RemoteActionTypes.TaskScheduler:
                    return Resources.StringTable.REMOTE_ACTIONS_TYPE_SCHEDULER;
                case Evtaria.Models.RemoteActions.RemoteActionTypes.Orchestrator:
                    return Resources.StringTable.REMOTE_ACTIONS_TYPE_ORCHESTRATOR;
                case Evtaria.Models.RemoteActions.RemoteActionTypes.HPSMTask:
                    return Resources.StringTable.REMOTE_ACTIONS_TYPE_HPSM;
                case Evtaria.Models.RemoteActions.RemoteActionTypes.HPOOFlow:
                    return Resources.StringTable.REMOTE_ACTIONS_TYPE_HPOO;
                case Evtaria.Models.RemoteActions.RemoteActionTypes.ServiceNow:
                    return Resources.StringTable.REMOTE_ACTIONS_TYPE_SERVICENOW;
                case Evtaria.Models.RemoteActions.RemoteActionTypes.Script:
                    return Resources.StringTable.COMPONENT_DISPLAYNAME_SCRIPTINGHOST;
                case Evtaria.Models.RemoteActions.RemoteActionTypes.BMCRTask:
                    return Resources.StringTable.REMOTE_ACTIONS_TYPE_BMCR;
            }

            return Resources.StringTable.REMOTE_ACTION_TYPE_UNKNOWN;
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// Flat copy of a database RemoteAction with an edit flag. It also keeps the original object in
    /// RemoteAction.
    /// </summary>
    public class RemoteActionViewInfo
    {
        #region Properties
        public int AccessControlItemID { get; set; }
        public int? ActionDefinitionID { get; set; }
        public Evtaria.Models.RemoteActions.RemoteActionStatus ActionStatus { get; set; }
        public Evtaria.Models.RemoteActions.RemoteActionStatus ActionDefinitionStatus { get; set; }
        public string ActionTagString { get; set; }
        public Evtaria.Models.RemoteActions.RemoteActionTypes ActionType { get; set; }
        public string ActionTypeDisplay { get; set; }
        public DateTime Created { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedByProfName { get; set; }
        public int? CredentialsID { get; set; }
        public string Description { get; set; }
        public int ExecutorType { get; set; }
        public string ExecutorTypeDisplay { get; set; }
        public int ID { get; set; }
        public DateTime? LastExecuted { get; set; }
        public string LastExecutedBy { get; set; }
        public string LastExecutedByProfName { get; set; }
        public int? LastExecutedByProfId { get; set; }
        public int? LastExecutedByRoleId { get; set; }
        public Evtaria.Models.RemoteActions.RemoteJobStatus LastExecutedStatus { get; set; }
        public string Name { get; set; }
        public int Options { get; set; }
        public int? ServerID { get; set; }
        public int Status { get; set; }
        public string StatusDescription { get; set; }

        public RemoteAction RemoteAction { get; set; }
        public bool CanEdit { get; set; }
        #endregion

        #region Construction
        public RemoteActionViewInfo(UserInfo userInfo, Evtaria.DataAccess.EA.Database.RemoteAction remoteAction)
        {
            RemoteAction = remoteAction;

            AccessControlItemID = remoteAction.AccessControlItemID;
            ActionDefinitionID = remoteAction.ActionDefinitionID;
            ActionStatus = remoteAction.ActionStatus;
            // A null definition status, options value or last job status becomes the enum's or
            // int's zero value through GetValueOrDefault.
            ActionDefinitionStatus = remoteAction.ActionDefinitionStatus.GetValueOrDefault();
            ActionTagString = remoteAction.ActionTagString;
            ActionType = remoteAction.ActionType;
            ActionTypeDisplay = remoteAction.ActionTypeDisplay;
            Created = remoteAction.Created;
            CreatedByProfName = remoteAction.CreatedByProfName;
            CredentialsID = remoteAction.CredentialsID;
            Description = remoteAction.Description;
            ExecutorType = remoteAction.ExecutorType;
            ExecutorTypeDisplay = remoteAction.ExecutorTypeDisplay;
            ID = remoteAction.ID;
            LastExecuted = remoteAction.LastExecuted;
            LastExecutedBy = remoteAction.LastExecutedBy;
            LastExecutedByRoleId = remoteAction.LastExecutedByRoleId;
            LastExecutedStatus = remoteAction.LastExecutedStatus.GetValueOrDefault();
            LastExecutedByProfName = remoteAction.LastExecutedByProfName;
            LastExecutedByProfId = remoteAction.LastExecutedByProfId;
            Name = remoteAction.Name;
            Options = remoteAction.Options.GetValueOrDefault();
            ServerID = remoteAction.ServerID;
            Status = remoteAction.Status;
            StatusDescription = remoteAction.StatusDescription;

            // Permission is checked once, in the constructor. Each view made costs one RoleManager
            // call, and later role changes are not reflected in CanEdit.
            CanEdit = RoleManager.HasEditRemoteActionPermissions(userInfo, remoteAction.ID);
        }
        #endregion
    }
}
