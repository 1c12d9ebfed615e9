/*
 * Resolves alert destinations to entity records and maps entity types to the text, icons and page
 * links the web UI shows for them. GetEntity and EntityEquals apply the same rewrite to schedule
 * destinations before they look up or compare an entity. GetAlertCenterFilterEntities builds one
 * query parameter object, runs it through GetEntitiesWithAlertCounts once or four times, then
 * drops entities without an ID and sorts the result by display name. The id-based overloads of the
 * icon and type-name lookups fetch the module service first and pass its configuration type to the
 * matching overload. When no case matches, the lookups return an empty string or a generic default
 * string.
 */
using Evtaria.DataAccess.EA;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Has only static methods and no fields, so calls share no state here. Each call builds what
    /// it needs from its arguments and the manager classes it calls.
    /// </summary>
    public class EntityManager
    {
        /// <summary>
        /// Gets the entity.
        /// </summary>
        /// <param name="type">Type of the alert.</param>
        /// <param name="nIconSize">Size of the icon.</param>
        /// <param name="destinationId">The destination id.</param>
        public static Models.Entity GetEntity(Common.Definitions.EnterpriseAlert.AlertTypes type, int? destinationId, int nIconSize, int? containerId = null)
        {
            // The alert type is mapped to an entity type first, because later steps branch on the
            // entity type, not on the alert type.
            var entityType = Models.Entity.AlertTypeToEntityType(type);

            // A schedule destination is rewritten before the lookup. With a container id, the
            // container id replaces the destination id and the type stays Schedule. Without one,
            // the destination id is kept and the type becomes Team. Example: destinationId 7 and
            // containerId 3 look up Schedule 3, while destinationId 7 and no container id look up
            // Team 7.
            if (entityType == Common.Definitions.EnterpriseAlert.EntityTypes.Schedule)
            {
                if (containerId.HasValue)
                {
                    destinationId = containerId;
                }
                else
                {
                    entityType = Common.Definitions.EnterpriseAlert.EntityTypes.Team;
                }
            }

            // The check runs after the schedule rewrite, so a schedule alert with no destination
            // id but a container id still resolves to an entity. With neither id the method
            // returns null and queries nothing.
            if (destinationId.HasValue == false)
            {
                return null;
            }

            // A null result from the data layer flows through the null-conditional check below and
            // is returned as null.
            var entity = EntityDataManager.GetEntity(entityType, destinationId.Value);
            // User entities are passed to the user manager together with the requested icon size.
            // Every other type is returned as the data layer delivered it.
            if (entity?.Type == Common.Definitions.EnterpriseAlert.EntityTypes.User)
            {
                return Users.UserManager.GetUserEntity(entity, nIconSize);
            }

            return entity;
        }

        /// <summary>
        /// Repeats the schedule rewrite from GetEntity, so an entity returned by GetEntity for the
        /// same arguments passes this test. If one method's rewrite changes and the other's does
        /// not, the two stop agreeing.
        /// </summary>
        public static bool EntityEquals(Models.Entity entity, Common.Definitions.EnterpriseAlert.AlertTypes type, int? destinationId, int? containerId = null)
        {
            var entityType = Models.Entity.AlertTypeToEntityType(type);
            if (entityType == Common.Definitions.EnterpriseAlert.EntityTypes.Schedule)
            {
                if (containerId.HasValue)
                {
                    destinationId = containerId;
                }
                else
                {
                    entityType = Common.Definitions.EnterpriseAlert.EntityTypes.Team;
                }
            }

            if (destinationId.HasValue == false)
            {
                // With no destination to match, an absent entity or an entity without an ID counts
                // as equal. Any entity that has an ID does not.
                return entity == null || entity.ID.HasValue == false;
            }

            // Both ID and type must match. Example: a schedule alert with destinationId 7 and no
            // container id equals a Team entity with ID 7, but not a Schedule entity with ID 7.
            return entity != null && entity.ID == destinationId && entity.Type == entityType;
        }

        /// <summary>
        /// Hands the parameters and alert-view scope to the data layer unchanged.
        /// </summary>
        public static System.Collections.Generic.List<Models.Entity> GetEntitiesWithAlertCounts(EntityDataManager.QueryEntitiesParameters queryParams, Models.AccessControl.ScopeTypes scopeViewAlerts)
        {
            return EntityDataManager.GetEntitiesWithAlertCounts(queryParams, scopeViewAlerts);
        }

        /// <summary>
        /// Builds the entity list for the alert center filter. The entity type picks between a
        /// single query and four per-type queries. The result is always filtered to entities that
        /// have an ID and sorted by display name.
        /// </summary>
        public static System.Collections.Generic.List<Models.Entity> GetAlertCenterFilterEntities(Models.Profiles.UserInfo userInfo, bool isGSA, Common.Definitions.EnterpriseAlert.EntityTypes entityType, Models.AccessControl.ScopeTypes scopeViewAlerts, string search, int? take = null)
        {
            var destinationEntities = new System.Collections.Generic.List<Models.Entity>();

            // The query scope is System for a GSA caller and Tenant otherwise. The GSA flag is
            // also passed to the parameter object on its own.
            var scopeType = isGSA ? Models.AccessControl.ScopeTypes.System : Models.AccessControl.ScopeTypes.Tenant;

            // This one parameter object is reused and changed between the per-type queries below.
            // Each query sees whatever EntityTypes and WithPublicTenantEntities values were set
            // just before it.
            var queryParams = new EntityDataManager.QueryEntitiesParameters(userInfo, scopeType, isGSA)
            {
                EntityTypes = entityType,
                SearchText = search,
                Take = take
            };

            // For All, nothing is queried unless there is search text. An empty or null search
            // returns an empty list.
            if (entityType == Common.Definitions.EnterpriseAlert.EntityTypes.All)
            {
                if (!string.IsNullOrEmpty(search))
                {
                    // Team and OnCall are queried with public tenant entities included. The flag
                    // is turned off before User and Tag, so those two see only the caller's own
                    // scope. The same Take value goes to every query, and the merged list is not
                    // cut back to Take here.
                    queryParams.EntityTypes = Common.Definitions.EnterpriseAlert.EntityTypes.Team;
                    queryParams.WithPublicTenantEntities = true;
                    destinationEntities.AddRange(GetEntitiesWithAlertCounts(queryParams, scopeViewAlerts));

                    queryParams.EntityTypes = Common.Definitions.EnterpriseAlert.EntityTypes.OnCall;
                    destinationEntities.AddRange(GetEntitiesWithAlertCounts(queryParams, scopeViewAlerts));

                    queryParams.WithPublicTenantEntities = false;
                    queryParams.EntityTypes = Common.Definitions.EnterpriseAlert.EntityTypes.User;
                    destinationEntities.AddRange(GetEntitiesWithAlertCounts(queryParams, scopeViewAlerts));

                    queryParams.EntityTypes = Common.Definitions.EnterpriseAlert.EntityTypes.Tag;
                    destinationEntities.AddRange(GetEntitiesWithAlertCounts(queryParams, scopeViewAlerts));
                }
            }
            else
            {
                // A single Team or OnCall type also includes public tenant entities, matching the
                // All branch. Other types leave the flag at its default.
                if (entityType == Common.Definitions.EnterpriseAlert.EntityTypes.Team ||
                    entityType == Common.Definitions.EnterpriseAlert.EntityTypes.OnCall)
                {
                    queryParams.WithPublicTenantEntities = true;
                }

                // The list returned by the data layer replaces the empty list created above. The
                // filter and sort below then work on that returned list.
                destinationEntities = GetEntitiesWithAlertCounts(queryParams, scopeViewAlerts);
            }

            // Entities without an ID are removed after all queries have been merged, so this holds
            // for both branches.
            destinationEntities.RemoveAll(e => e.ID.HasValue == false);
            // The sort uses string.Compare with the current culture, so a null DisplayName sorts
            // before any named entity. Results from the four All queries end up mixed together by
            // name rather than grouped by type.
            destinationEntities.Sort((x, y) => string.Compare(x.DisplayName, y.DisplayName));

            return destinationEntities;
        }

        /// <summary>
        /// Hands the parameters to the data layer unchanged and returns its list without alert
        /// counts.
        /// </summary>
        public static System.Collections.Generic.List<Models.Entity> GetEntities(EntityDataManager.QueryEntitiesParameters queryParams)
        {
            return EntityDataManager.GetEntities(queryParams);
        }

        /// <summary>
        /// Returns a relative page path with query string for editing the given entity. entityName
        /// is used only for CloudTeam. Types with no case, and lookups that find nothing, return an
        /// empty string.
        /// </summary>
        public static string GetEntityEditUrl(Common.Definitions.EnterpriseAlert.EntityTypes entityType, int entityId, string entityName)
        {
            switch (entityType)
            {
                case Common.Definitions.EnterpriseAlert.EntityTypes.User:
                    return string.Format("pages/Users.aspx?action=edit&id={0}", entityId);

                case Common.Definitions.EnterpriseAlert.EntityTypes.SubscriptionUser:
                    return string.Format("pages/SubscriptionUsers.aspx?action=edit&id={0}", entityId);

                case Common.Definitions.EnterpriseAlert.EntityTypes.Team:
                // Team and OnCall open the same team page with the same id.
                case Common.Definitions.EnterpriseAlert.EntityTypes.OnCall:
                    return string.Format("pages/ServiceTeams.aspx?action=edit&id={0}", entityId);

                case Common.Definitions.EnterpriseAlert.EntityTypes.Schedule:
                    return string.Format("pages/ScheduleDetails.aspx?Id={0}", entityId);

                case Common.Definitions.EnterpriseAlert.EntityTypes.Feed:
                    return string.Format("pages/SubscriptionFeedDetails.aspx?action=edit&id={0}", entityId);

                case Common.Definitions.EnterpriseAlert.EntityTypes.Policy:
                    return string.Format("pages/PolicyAlertsEdit.aspx?id={0}", entityId);

                case Common.Definitions.EnterpriseAlert.EntityTypes.RemoteAction:
                    return string.Format("pages/RemoteActions.aspx?action=edit&id={0}", entityId);

                case Common.Definitions.EnterpriseAlert.EntityTypes.Callout:
                    return string.Format("pages/CalloutsEdit.aspx?id={0}", entityId);

                // Module services and scripts need the stored module service to choose a page. The
                // id is looked up as a module service id in both cases.
                case Common.Definitions.EnterpriseAlert.EntityTypes.ModuleService:
                case Common.Definitions.EnterpriseAlert.EntityTypes.Script:
                    {
                        var ms = Modules.ModuleManager.GetModuleService(entityId);
                        if (ms != null && ms.Module != null)
                        {
                            // A service tied to a configuration item opens that item's details
                            // page, under the module's own configuration type.
                            if (ms.ConfigItemId != null)
                            {
                                return string.Format("pages/ConfigDetails.aspx?ConfigType={0}&moduleid={1}&ModuleConfigItemId={2}", (int)ms.Module.ConfigurationType, ms.Module.Id, ms.ConfigItemId);
                            }
                            else if (ms.Module.QueueName == "mmwebservice" && ms.Module.ModuleName == "EventProviderAPI")
                            {
                                return string.Format("pages/ConfigDetails.aspx?ConfigType={0}&moduleid={1}", (int)Models.Modules.ConfigurationTypes.EventSource, ms.Module.Id);
                            }
                        }
                    }
                    // Reached when the service or its module is missing, or when neither condition
                    // above matched. The method then returns an empty string.
                    break;

                // Event providers are tried in order: the standard API provider's module page,
                // then the configuration item of the provider's service, then a configuration list
                // page picked by provider type. The first branch that yields a URL wins.
                case Common.Definitions.EnterpriseAlert.EntityTypes.EventProvider:
                    {
                        var ep = Policies.EventProviderManager.GetEventProviderByID(entityId);
                        if (ep != null)
                        {
                            if (ep.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.StandardAPIEventProvider)
                            {
                                // If the EventProviderAPI module cannot be found, a standard API
                                // provider does not stop here. It goes on to the service-id check
                                // and can end at the general event source list below.
                                var module = Modules.ModuleManager.GetModule("EventProviderAPI", "mmwebservice");
                                if (module != null)
                                {
                                    return string.Format("pages/ConfigDetails.aspx?ConfigType={0}&moduleid={1}", (int)Models.Modules.ConfigurationTypes.EventSource, module.Id);
                                }
                            }

                            // Providers with a service id link to the configuration item of that
                            // module service, when it has one. Otherwise the provider-type checks
                            // below decide.
                            if (!string.IsNullOrEmpty(ep.ServiceID))
                            {
                                var ms = Modules.ModuleManager.GetModuleService(ep.ServiceID);
                                if (ms != null && ms.Module != null)
                                {
                                    if (ms.ConfigItemId != null)
                                    {
                                        return string.Format("pages/ConfigDetails.aspx?ConfigType={0}&moduleid={1}&ModuleConfigItemId={2}", (int)ms.Module.ConfigurationType, ms.Module.Id, ms.ConfigItemId);
                                    }
                                }
                            }

                            // OpsGenie links to the notification channel configuration list, not
                            // to the event source list.
                            if (ep.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.OpsGenie)
                            {
                                return string.Format("pages/Config.aspx?ConfigType={0}", (int)Models.Modules.ConfigurationTypes.NotificationChannel);
                            }
                            else if (ep.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.Nagios ||
                                ep.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.ExternalRelease ||
                                ep.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.Kintone ||
                                ep.ProviderType == Common.Definitions.EnterpriseAlert.EventProviderTypes.StandardAPIEventProvider)
                            {
                                return string.Format("pages/Config.aspx?ConfigType={0}", (int)Models.Modules.ConfigurationTypes.EventSource);
                            }
                        }
                    }
                    // Reached when the provider is missing or its type has no page. The method
                    // then returns an empty string.
                    break;

                case Common.Definitions.EnterpriseAlert.EntityTypes.MessageRoute:
                    return string.Format("pages/ConfigRouting.aspx?action=edit&id={0}", entityId);

                case Common.Definitions.EnterpriseAlert.EntityTypes.CloudTeam:
                    return string.Format("pages/Signl4TeamDetails.aspx?Id={0}&TeamName={1}", entityId, entityName);
            }

            // Empty string for every type without a case above and for failed lookups in the
            // module service and event provider cases.
            return string.Empty;
        }

        /// <summary>
        /// Only ModuleService looks at the id, to find the module's configuration type for a more
        /// specific icon. Every other type, and a module service that cannot be found, goes
        /// straight to the type-only overload.
        /// </summary>
        public static string GetEntityIcon16Url(Common.Definitions.EnterpriseAlert.EntityTypes entityType, int entityId)
        {
            if (entityType == Common.Definitions.EnterpriseAlert.EntityTypes.ModuleService)
            {
                var ms = Modules.ModuleManager.GetModuleService(entityId);
                if (ms != null && ms.Module != null)
                {
                    return GetEntityIcon16Url(entityType, ms.Module.ConfigurationType);
                }
            }

            return GetEntityIcon16Url(entityType);
        }

        /// <summary>
        /// Maps an entity type to a 16-pixel icon path. configType matters only for ModuleService
        /// and Module.
        /// </summary>
        public static string GetEntityIcon16Url(Common.Definitions.EnterpriseAlert.EntityTypes entityType, Models.Modules.ConfigurationTypes? configType = null)
        {
            switch (entityType)
            {
                // None gets the same unknown icon as the default at the end of the method.
                case Common.Definitions.EnterpriseAlert.EntityTypes.None:
                    return "images/Modules/unknown_16.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.User:
                case Common.Definitions.EnterpriseAlert.EntityTypes.SubscriptionUser:
                    return "images/user.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.Team:
                case Common.Definitions.EnterpriseAlert.EntityTypes.OnCall:
                    return "images/users_16.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.Schedule:
                    return "images/Schedules/calendar.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.Feed:
                case Common.Definitions.EnterpriseAlert.EntityTypes.Subscription:
                    return "images/Alarm/notification_feed_16.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.EventParameter:
                    return "images/Alarm/document_pulse.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.Policy:
                    return "images/Alarm/alarm_policy_blue_16.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.RemoteAction:
                    return "images/remote_action_16_b.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.Callout:
                    return "images/Callout/callouts_16_b.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.ModuleService:
                case Common.Definitions.EnterpriseAlert.EntityTypes.Module:
                    {
                        // Only IntegrationProvider, NotificationChannel and Script get their own
                        // icons. Any other configuration type, EventSource included, or no
                        // configuration type falls through to the generic exchange icon, the same
                        // icon used for EventProvider.
                        if (configType.HasValue)
                        {
                            if (configType == Models.Modules.ConfigurationTypes.IntegrationProvider)
                            {
                                return "images/Modules/server_gears_b_16.png";
                            }
                            else if (configType == Models.Modules.ConfigurationTypes.NotificationChannel)
                            {
                                return "images/Modules/user_message_16_b.png";
                            }
                            else if (configType == Models.Modules.ConfigurationTypes.Script)
                            {
                                return "images/Modules/code_javascript_16x16.png";
                            }
                        }
                    }
                    // Default icon for module services and modules whose configuration type did
                    // not match above.
                    return "images/Modules/server_client_exchange_16_b.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.EventProvider:
                    return "images/Modules/server_client_exchange_16_b.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.Script:
                    return "images/Modules/code_javascript_16x16.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.MessageRoute:
                    return "images/Modules/routing_16_b.png";

                case Common.Definitions.EnterpriseAlert.EntityTypes.CloudTeam:
                    return "images/jalrolio_16.png";
            }

            // Default for types with no case, including Tag and EventParameter's neighbours that
            // have none.
            return "images/Modules/unknown_16.png";
        }

        /// <summary>
        /// As with the icon lookup, only ModuleService uses the id, to find the module's
        /// configuration type. A missing service or module passes null, which yields the generic
        /// module service name.
        /// </summary>
        public static string EntityTypeToString(Common.Definitions.EnterpriseAlert.EntityTypes entityType, int entityId, bool plural = false)
        {
            if (entityType == Common.Definitions.EnterpriseAlert.EntityTypes.ModuleService)
            {
                var ms = Modules.ModuleManager.GetModuleService(entityId);
                if (ms != null && ms.Module != null)
                {
                    return EntityTypeToString(entityType, ms.Module.ConfigurationType, plural);
                }
            }

            return EntityTypeToString(entityType, null, plural);
        }

        /// <summary>
        /// Maps an entity type to its localized display name. plural picks the plural resource
        /// string. configType refines only ModuleService; Module, Script and EventProvider ignore
        /// it.
        /// </summary>
        public static string EntityTypeToString(Common.Definitions.EnterpriseAlert.EntityTypes entityType, Models.Modules.ConfigurationTypes? configType = null, bool plural = false)
        {
            switch (entityType)
            {
                case Common.Definitions.EnterpriseAlert.EntityTypes.User:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_USER : Resources.StringTable.ENTITY_TYPE_USERS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Team:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_TEAM : Resources.StringTable.ENTITY_TYPE_TEAMS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Schedule:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_SCHEDULE : Resources.StringTable.ENTITY_TYPE_SCHEDULES;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Feed:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_FEED : Resources.StringTable.ENTITY_TYPE_FEEDS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.SubscriptionUser:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_SUBSCRIPTION_USER : Resources.StringTable.ENTITY_TYPE_SUBSCRIPTION_USERS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.EventParameter:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_EVENT_PARAMETER : Resources.StringTable.ENTITY_TYPE_EVENT_PARAMETERS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Tag:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_TAG : Resources.StringTable.ENTITY_TYPE_TAGS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.OnCall:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_ONCALL : Resources.StringTable.ENTITY_TYPE_ONCALLS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.CloudTeam:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_CLOUD_TEAM : Resources.StringTable.ENTITY_TYPE_CLOUD_TEAMS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Policy:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_POLICY : Resources.StringTable.ENTITY_TYPE_POLICYS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.RemoteAction:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_REMOTE_ACTION : Resources.StringTable.ENTITY_TYPE_REMOTE_ACTIONS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Callout:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_CALLOUT : Resources.StringTable.ENTITY_TYPE_CALLOUTS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.EventProvider:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_EVENT_PROVIDER : Resources.StringTable.ENTITY_TYPE_EVENT_PROVIDERS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Module:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_MODULE : Resources.StringTable.ENTITY_TYPE_MODULES;

                case Common.Definitions.EnterpriseAlert.EntityTypes.ModuleService:
                    {
                        // A known configuration type picks a more specific name, for example
                        // NotificationChannel gives the channel name. Script here yields the same
                        // strings as the Script entity type below.
                        if (configType.HasValue)
                        {
                            if (configType == Models.Modules.ConfigurationTypes.IntegrationProvider)
                            {
                                return !plural ? Resources.StringTable.ENTITY_TYPE_IT_PROVIDER : Resources.StringTable.ENTITY_TYPE_IT_PROVIDERS;
                            }
                            else if (configType == Models.Modules.ConfigurationTypes.NotificationChannel)
                            {
                                return !plural ? Resources.StringTable.ENTITY_TYPE_CHANNEL : Resources.StringTable.ENTITY_TYPE_CHANNELS;
                            }
                            else if (configType == Models.Modules.ConfigurationTypes.EventSource)
                            {
                                return !plural ? Resources.StringTable.ENTITY_TYPE_EVENT_SOURCE : Resources.StringTable.ENTITY_TYPE_EVENT_SOURCES;
                            }
                            else if (configType == Models.Modules.ConfigurationTypes.Script)
                            {
                                return !plural ? Resources.StringTable.ENTITY_TYPE_SCRIPT : Resources.StringTable.ENTITY_TYPE_SCRIPTS;
                            }
                        }

                        // Fallback name for a module service with no configuration type or one not
                        // listed above.
                        return !plural ? Resources.StringTable.ENTITY_TYPE_MODULE_SERVICE : Resources.StringTable.ENTITY_TYPE_MODULE_SERVICES;
                    }

                case Common.Definitions.EnterpriseAlert.EntityTypes.Script:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_SCRIPT : Resources.StringTable.ENTITY_TYPE_SCRIPTS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.MessageRoute:
                    return !plural ? Resources.StringTable.ENTITY_TYPE_MESSAGE_ROUTE : Resources.StringTable.ENTITY_TYPE_MESSAGE_ROUTES;
            }


            // Empty string for types with no case here, such as None and Subscription.
            return "";
        }

        /// <summary>
        /// Maps a relation between entities to a localized label. Member, Manager, Owner, Source
        /// and Action ignore the entity type. Subscriber, Scheduled and Destination need it and
        /// return an empty string for entity types they do not list.
        /// </summary>
        public static string EntityRelationTypeToString(Common.Definitions.EnterpriseAlert.EntityRelationTypes relationType, Common.Definitions.EnterpriseAlert.EntityTypes entityType)
        {
            switch (relationType)
            {
                case Common.Definitions.EnterpriseAlert.EntityRelationTypes.Member:
                    return Resources.StringTable.ENTITY_TYPE_REL_MEMBER;

                case Common.Definitions.EnterpriseAlert.EntityRelationTypes.Manager:
                    return Resources.StringTable.ENTITY_TYPE_REL_MANAGER;

                case Common.Definitions.EnterpriseAlert.EntityRelationTypes.Owner:
                    return Resources.StringTable.ENTITY_TYPE_REL_OWNER;

                case Common.Definitions.EnterpriseAlert.EntityRelationTypes.Subscriber:
                    // Subscriber has labels only for users, teams and subscription users.
                    switch (entityType)
                    {
                        case Common.Definitions.EnterpriseAlert.EntityTypes.User:
                            return Resources.StringTable.ENTITY_TYPE_REL_SUBSCRIBED_USER;

                        case Common.Definitions.EnterpriseAlert.EntityTypes.Team:
                            return Resources.StringTable.ENTITY_TYPE_REL_SUBSCRIBED_TEAM;

                        case Common.Definitions.EnterpriseAlert.EntityTypes.SubscriptionUser:
                            return Resources.StringTable.ENTITY_TYPE_REL_SUBSCRIBED_SUB_USER;
                    }
                    // Reached for any other entity type under Subscriber. The method then returns
                    // an empty string.
                    break;

                case Common.Definitions.EnterpriseAlert.EntityRelationTypes.Scheduled:
                    // Scheduled has labels only for users and teams.
                    switch (entityType)
                    {
                        case Common.Definitions.EnterpriseAlert.EntityTypes.User:
                            return Resources.StringTable.ENTITY_TYPE_REL_SCHEDULED_USER;

                        case Common.Definitions.EnterpriseAlert.EntityTypes.Team:
                            return Resources.StringTable.ENTITY_TYPE_REL_SCHEDULED_TEAM;
                    }
                    break;

                case Common.Definitions.EnterpriseAlert.EntityRelationTypes.Source:
                    return Resources.StringTable.ENTITY_TYPE_REL_EVENT_SOURCE;

                case Common.Definitions.EnterpriseAlert.EntityRelationTypes.Destination:
                    // Destination has labels for users, teams, schedules, feeds, scripts and cloud
                    // teams. Any other destination type gets an empty string.
                    switch (entityType)
                    {
                        case Common.Definitions.EnterpriseAlert.EntityTypes.User:
                            return Resources.StringTable.ENTITY_TYPE_REL_DESTINATION_USER;

                        case Common.Definitions.EnterpriseAlert.EntityTypes.Team:
                            return Resources.StringTable.ENTITY_TYPE_REL_DESTINATION_TEAM;

                        case Common.Definitions.EnterpriseAlert.EntityTypes.Schedule:
                            return Resources.StringTable.ENTITY_TYPE_REL_DESTINATION_SCHEDULE;

                        case Common.Definitions.EnterpriseAlert.EntityTypes.Feed:
                            return Resources.StringTable.ENTITY_TYPE_REL_DESTINATION_FEED;

                        case Common.Definitions.EnterpriseAlert.EntityTypes.Script:
                            return Resources.StringTable.ENTITY_TYPE_REL_DESTINATION_SCRIPT;

                        case Common.Definitions.EnterpriseAlert.EntityTypes.CloudTeam:
                            return Resources.StringTable.ENTITY_TYPE_REL_DESTINATION_CLOUD_TEAM;
                    }
                    break;

                case Common.Definitions.EnterpriseAlert.EntityRelationTypes.Action:
                    return Resources.StringTable.ENTITY_TYPE_REL_REMOTE_ACTION;
            }

            // Empty string for relation types with no case and for unmatched entity types under
            // the type-dependent relations.
            return "";
        }

        /// <summary>
        /// Returns the watermark text for an entity search box. Unmatched types fall back to the
        /// generic entities watermark, not to an empty string.
        /// </summary>
        public static string GetEntityTypeSearchText(Common.Definitions.EnterpriseAlert.EntityTypes entityType, Models.Modules.ConfigurationTypes? configType = null)
        {
            switch (entityType)
            {
                case Common.Definitions.EnterpriseAlert.EntityTypes.User:
                    return Resources.StringTable.SEARCHPANEL_WATERMARK_USERS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Team:
                    return Resources.StringTable.SEARCHPANEL_WATERMARK_TEAMS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Schedule:
                    return Resources.StringTable.SEARCHPANEL_WATERMARK_SCHEDULES;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Feed:
                    return Resources.StringTable.SEARCHPANEL_WATERMARK_FEEDS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.SubscriptionUser:
                    return Resources.StringTable.SEARCHPANEL_WATERMARK_SUBSCRIPTIONUSERS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Policy:
                    return Resources.StringTable.SEARCHPANEL_WATERMARK_POLICIES;

                // Event providers and module services with the EventSource configuration type
                // share one watermark.
                case Common.Definitions.EnterpriseAlert.EntityTypes.EventProvider:
                    return Resources.StringTable.SEARCHPANEL_WATERMARK_EVENT_SOURCES;

                case Common.Definitions.EnterpriseAlert.EntityTypes.ModuleService:
                    {
                        // Only EventSource and Script refine a module service. Other configuration
                        // types, or none, break out to the generic watermark.
                        if (configType.HasValue == true)
                        {
                            if (configType == Models.Modules.ConfigurationTypes.EventSource)
                            {
                                return Resources.StringTable.SEARCHPANEL_WATERMARK_EVENT_SOURCES;
                            }
                            else if (configType == Models.Modules.ConfigurationTypes.Script)
                            {
                                return Resources.StringTable.SEARCHPANEL_WATERMARK_SCRIPTS;
                            }
                        }
                    }
                    break;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Script:
                    return Resources.StringTable.SEARCHPANEL_WATERMARK_SCRIPTS;

                case Common.Definitions.EnterpriseAlert.EntityTypes.MessageRoute:
                    return Resources.StringTable.SEARCHPANEL_WATERMARK_MESSAGE_ROUTES;
            }

            return Resources.StringTable.SEARCHPANEL_WATERMARK_ENTITIES;
        }

        /// <summary>
        /// Returns the label for assigning an entity of the given type. Unmatched types fall back
        /// to the generic assign text.
        /// </summary>
        public static string GetEntityTypeAssignText(Common.Definitions.EnterpriseAlert.EntityTypes entityType, Models.Modules.ConfigurationTypes? configType = null)
        {
            switch (entityType)
            {
                case Common.Definitions.EnterpriseAlert.EntityTypes.User:
                    return Resources.StringTable.ASSIGN_USER;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Team:
                    return Resources.StringTable.ASSIGN_TEAM;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Schedule:
                    return Resources.StringTable.ASSIGN_SCHEDULE;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Feed:
                    return Resources.StringTable.ASSIGN_FEED;

                case Common.Definitions.EnterpriseAlert.EntityTypes.SubscriptionUser:
                    return Resources.StringTable.ASSIGN_SUBSCRIPTION_USER;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Policy:
                    return Resources.StringTable.ASSIGN_POLICY;

                case Common.Definitions.EnterpriseAlert.EntityTypes.EventProvider:
                    return Resources.StringTable.ASSIGN_EVENT_SOURCE;

                case Common.Definitions.EnterpriseAlert.EntityTypes.ModuleService:
                    {
                        // Mirrors the watermark lookup: only EventSource and Script refine a
                        // module service. Anything else breaks out to the generic assign text.
                        if (configType.HasValue == true)
                        {
                            if (configType == Models.Modules.ConfigurationTypes.EventSource)
                            {
                                return Resources.StringTable.ASSIGN_EVENT_SOURCE;
                            }
                            else if (configType == Models.Modules.ConfigurationTypes.Script)
                            {
                                return Resources.StringTable.ASSIGN_SCRIPT;
                            }
                        }
                    }
                    break;

                case Common.Definitions.EnterpriseAlert.EntityTypes.Script:
                    return Resources.StringTable.ASSIGN_SCRIPT;

                case Common.Definitions.EnterpriseAlert.EntityTypes.MessageRoute:
                    return Resources.StringTable.ASSIGN_MESSAGE_ROUTE;

            }

            // Generic assign text for types with no case and for module services whose
            // configuration type is missing or not listed.
            return Resources.StringTable.ASSIGN_ENTITY;
        }
    }
}
