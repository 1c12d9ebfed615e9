/*
 * Bridges an OPC UA connection to the alerting message pipeline. During initialization it gathers
 * subscription nodes from a legacy parameter table and from OPC objects read off the connection,
 * saves them with default property settings, and records counts and failures in SubscriptionStatus
 * for the status page and the service health. Changed node values arrive through RaiseEAEvents,
 * are grouped by object and event group, sorted into alert, reset and update triggers by
 * GetTriggerNodes, and sent as messages through the main module. Subscribed OPC UA events take a
 * separate path through the RaiseEAEvent overload that takes an event subscription. That path
 * matches conditions against the event fields, tracks open alerts by external id and registers
 * unseen parameter names in the database.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Evtaria.Models.Opc;
using Evtaria.Modules.EA;
using Evtaria.Modules.OPCConnector.OpcUa;
using Evtaria.Xml;
using Opc.Ua;

namespace Evtaria.Modules.OPCConnector;


/// <summary>
/// Implements all OPC functions for the local OPC Client thread.
/// </summary>
internal class OpcServiceUaV2 : OpcServiceUaBase
{
  /// <summary>
  /// Provider id of the "OPCConnector" event provider. It is looked up lazily by
  /// InsertMissingEventParameters and stays at 0 until the first successful lookup.
  /// </summary>
  private int _EventProviderId;
  /// <summary>
  /// Cache of parameter names already registered for the provider under "OpcUA". It is loaded once,
  /// and names registered later are appended so they are not inserted again.
  /// </summary>
  private List<string> _RegisteredEAEventParameterNames;

  /// <summary>
  /// Counts and invalid id lists shown by AddDynamicProperties. Initialize replaces it with a new
  /// instance, and ImportSubscriptionNodesFromUaObjects fills its object fields.
  /// </summary>
  private SubscriptionStatus SubscriptionStatus { get; set; } = new SubscriptionStatus();

	#region Ctor and Init

	public OpcServiceUaV2(OPCConnectorSubService subService) : base (subService)
	{
  }

  /// <summary>
  /// Every key is reset to an empty string first, so the keys exist with blank values even when the
  /// service is inactive or a section does not apply.
  /// </summary>
  protected internal override void AddDynamicProperties(NameValueCollection properties, CultureInfo culture)
  {
    properties["Nodes"] = "";
    properties["SubscribedNodes"] = "";
    properties["InvalidNodes"] = "";
    properties["InvalidObjects"] = "";
    properties["Objects"] = "";
    properties["SubscribedEvents"] = "";
    properties["InvalidEvents"] = "";

    if (!SubService.IsActive) return;

    // "Nodes" shows "0" only when neither nodes nor events are configured. Otherwise the
    // subscribed/total pairs are shown, e.g. "12 / 15".
    if (SubscriptionStatus.Nodes == 0 && SubscriptionStatus.Events == 0)
      properties["Nodes"] = "0";
    else
    {
      if (SubscriptionStatus.Nodes > 0)
      {
        properties["SubscribedNodes"] = $"{SubscriptionStatus.NodesSubscribed} / {SubscriptionStatus.Nodes}";
      }

      if (SubscriptionStatus.Events > 0)
      {
        properties["SubscribedEvents"] = $"{SubscriptionStatus.EventsSubscribed} / {SubscriptionStatus.Events}";
      }

      // Invalid lists show at most five ids. For example, 8 invalid nodes give five ids followed
      // by "+ 3" and the localized "MORE" text.
      if (SubscriptionStatus.NodesInvalid?.Any() == true)
      {
        properties["InvalidNodes"] = string.Join(",\r\n", SubscriptionStatus.NodesInvalid.Take(5));
        if (SubscriptionStatus.NodesInvalid.Count > 5)
          properties["InvalidNodes"] += $",\r\n+ {SubscriptionStatus.NodesInvalid.Count - 5} {StringTable.ResourceManager.GetString("MORE", culture)}...";
      }

      if (SubscriptionStatus.EventsInvalid?.Any() == true)
      {
        properties["InvalidEvents"] = string.Join(",\r\n", SubscriptionStatus.EventsInvalid.Take(5));
        if (SubscriptionStatus.EventsInvalid.Count > 5)
          properties["InvalidEvents"] += $",\r\n+ {SubscriptionStatus.EventsInvalid.Count - 5} {StringTable.ResourceManager.GetString("MORE", culture)}...";
      }
    }

    // The plain object count is shown only when no object failed. Otherwise only the invalid
    // object ids are listed.
    if (SubscriptionStatus.Objects > 0)
    {
      if (SubscriptionStatus.ObjectsInvalid?.Any() == true)
      {
        properties["InvalidObjects"] = string.Join(",\r\n", SubscriptionStatus.ObjectsInvalid.Take(5));
        if (SubscriptionStatus.ObjectsInvalid.Count > 5)
          properties["InvalidObjects"] += $",\r\n+ {SubscriptionStatus.ObjectsInvalid.Count - 5} {StringTable.ResourceManager.GetString("MORE", culture)}...";
      }
      else
        properties["Objects"] = $"{SubscriptionStatus.Objects}";
    }
  }

	/// <summary>
	/// A fresh status is created before base initialization, so no counts or invalid lists from an
	/// earlier initialization remain.
	/// </summary>
	public override void Initialize()
	{
    SubscriptionStatus = new();

    base.Initialize();

    if (OpcConnection != null)
    {
      // The error lists are read once into locals and reused for the status lists, the log output
      // and the health decision below.
      var errorNodes = OpcConnection.ErrorNodes;
      var errorEvents = OpcConnection.ErrorEvents;

      SubscriptionStatus.Nodes = OpcConnection.SubscriptionNodes?.Count ?? 0;
      SubscriptionStatus.NodesInvalid = errorNodes.Select(n => n.SubscriptionNode.NodeId).ToList();
      SubscriptionStatus.NodesSubscribed = OpcConnection.SubscribedNodes.Count;

      SubscriptionStatus.Events = OpcConnection.SubscriptionEvents?.Count ?? 0;
      SubscriptionStatus.EventsSubscribed = OpcConnection.SubscribedEvents.Count;
      SubscriptionStatus.EventsInvalid = errorEvents.Select(n => n.SubscriptionEvent.NodeId).ToList();

      if (errorNodes.Any())
      {
        // Failures are logged per result kind. Each entry shows the node's ID, its NodeId and its
        // namespace, and entries are joined on separate lines.
        var hasNodeId = errorNodes.Where(n => n.CallResult == ServerCallResults.BadNodeId);
        if (hasNodeId.Any())
        {
          var ids = string.Join(",\r\n", hasNodeId.Select(n => $"[{(n.SubscriptionNode as OpcUaNodeInfo)?.ID}] {n.SubscriptionNode.NodeId} ({n.SubscriptionNode.Namespace})"));
          Logger.LogError($"One or more node subscriptions reported {ServerCallResults.BadNodeId}: {ids}.");
        }

        var hasError = errorNodes.Where(n => n.CallResult == ServerCallResults.ConnectionError);
        if (hasError.Any())
        {
          var ids = string.Join(",\r\n", hasError.Select(n => $"[{(n.SubscriptionNode as OpcUaNodeInfo)?.ID}] {n.SubscriptionNode.NodeId} ({n.SubscriptionNode.Namespace})"));
          Logger.LogError($"One or more node subscriptions reported {ServerCallResults.ConnectionError}: {ids}.");
        }
      }

      // For events, only BadNodeId failures are logged. Other failure kinds still count toward
      // EventsInvalid and the warning.
      if (errorEvents.Any())
      {
        var hasNodeId = errorEvents.Where(n => n.CallResult == ServerCallResults.BadNodeId);
        if (hasNodeId.Any())
        {
          var ids = string.Join(",\r\n", hasNodeId.Select(n => $"[{n.SubscriptionEvent?.ID}] {n.SubscriptionEvent.NodeId} ({n.SubscriptionEvent.Namespace})"));
          Logger.LogError($"One or more event subscriptions reported {ServerCallResults.BadNodeId}: {ids}.");
        }
      }

      // The service goes to Warning when anything is invalid. With both kinds present, one
      // combined count is reported, e.g. 2 nodes + 3 events gives 5. If nothing is invalid, the
      // health status is not touched here.
      if (SubscriptionStatus.NodesInvalid.Any() && SubscriptionStatus.EventsInvalid.Any())
        SubService.SetServiceStatus(ServiceHealths.Warning, "STATUS_WARNING_INVALID_NODES_OR_EVENTS", SubscriptionStatus.NodesInvalid.Count + SubscriptionStatus.EventsInvalid.Count);
      else if (SubscriptionStatus.NodesInvalid.Any())
        SubService.SetServiceStatus(ServiceHealths.Warning, "STATUS_WARNING_INVALID_NODES", SubscriptionStatus.NodesInvalid.Count);
      else if (SubscriptionStatus.EventsInvalid.Any())
        SubService.SetServiceStatus(ServiceHealths.Warning, "STATUS_WARNING_INVALID_EVENTS", SubscriptionStatus.EventsInvalid.Count);
    }
	}

  protected override void UpdateSubscription()
  {
    OpcConnection?.UpdateSubscription(false);
  }

  /// <summary>
  /// Both imports run before the node list is read, so nodes they write to the database are in the
  /// returned list. The list is cast to the base subscription type, and null is passed on if the
  /// data manager returns null.
  /// </summary>
  protected override List<OpcUaSubscriptionNode> RefreshSubscriptionNodes()
  {
    ImportSubscriptionNodesFromV1SubscriptionParameters();
    ImportSubscriptionNodesFromUaObjects();

    List<OpcUaNodeInfo> nodes = DataAccess.EA.OPC.OpcUaDataManager.GetNodes(SubService.ServiceID);
    return nodes?.ToList<OpcUaSubscriptionNode>();
  }

  protected override List<OpcUaEventSubscriptionInfo> RefreshSubscriptionEvents()
  {
    List<OpcUaEventSubscriptionInfo> nodes = DataAccess.EA.OPC.OpcUaDataManager.GetEvents(SubService.ServiceID);
    return nodes;
  }

	/// <summary>
	/// A database failure is logged and not rethrown, so the caller continues with the in-memory
	/// event info.
	/// </summary>
	protected internal override void OnEventInfoUpdated(OpcUaEventSubscriptionInfo eventInfo)
  {
    try
    {
      DataAccess.EA.OPC.OpcUaDataManager.UpdateEvent(eventInfo);
    }
    catch (Exception ex)
    {
      Logger.LogError("Error updating event object " + eventInfo.ObjectName + " in database: " + Logger.FormatExceptionLogString(ex));
    }
	}

	#endregion

	#region Import Subscription Nodes

	/// <summary>
	/// Migrates the first-version subscription parameters, but only when the service has no node
	/// records yet, so it runs at most until the first successful SetNodes. Each legacy row becomes
	/// one node record with the same namespace, id, deadband and event settings. Any failure is
	/// logged and swallowed.
	/// </summary>
	private void ImportSubscriptionNodesFromV1SubscriptionParameters()
	{
		try
		{
			List<OpcUaNodeInfo> nodes = DataAccess.EA.OPC.OpcUaDataManager.GetNodes(SubService.ServiceID);
			if (nodes.Any()) return;

			List<OpcUaSubscriptionParameterInfo> subscriptionParameters = DataAccess.EA.OPC.OpcSubscriptionDataManager.GetSubscribedNodesForService(SubService.UniqueID);
			if (!subscriptionParameters.Any()) return;

			Logger.LogInfo(this, nameof(ImportSubscriptionNodesFromV1SubscriptionParameters), SubService.Name, 
        $"Importing {subscriptionParameters.Count} subscription nodes from obsolete OPCSubscriptionParameter table (V1)...");
			nodes = subscriptionParameters.Select(p => new OpcUaNodeInfo()
			{
				ModuleServiceGuid = SubService.ServiceID,
				Namespace = p.Namespace,
				NodeId = p.NodeId,
				NodeIdType = p.NodeIdType,
				Deadband = p.Deadband,
				DeadbandType = p.DeadbandType,
				GenerateEvents = p.GenerateEvents,
				EventParameter = p.EventParameterName
			}).ToList();

			DataAccess.EA.OPC.OpcUaDataManager.SetNodes(SubService.ServiceID, nodes);
      Logger.LogInfo(this, nameof(ImportSubscriptionNodesFromV1SubscriptionParameters), SubService.Name, 
        $"{subscriptionParameters.Count} subscription nodes from obsolete OPCSubscriptionParameter table (V1) imported.");
		}
		catch (Exception ex)
		{
			Logger.LogError(this, nameof(ImportSubscriptionNodesFromV1SubscriptionParameters), SubService.Name,
				"Error importing subscription nodes from obsolete OPCSubscriptionParameter table (V1): " + Logger.FormatExceptionLogString(ex));
		}
	}

	/// <summary>
	/// Objects loaded during the last import. RaiseEAEvents later uses this list to resolve an
	/// incoming value's object name to its definition.
	/// </summary>
	private List<OpcUaObjectInfo> OpcUaObjects { get; set; }
	/// <summary>
	/// Counters are cleared before the connection check, so an unconnected service reports no
	/// objects rather than stale ones.
	/// </summary>
	private void ImportSubscriptionNodesFromUaObjects()
	{
		SubscriptionStatus.Objects = 0;
		SubscriptionStatus.ObjectsInvalid = [];
		if (OpcConnection == null) return;

		try
		{
			// Default properties per type name, shared with GetOpcUaObjectDefaultPropertyInfo for
			// this import. Each type is read from the database at most once.
			Dictionary<string, List<OpcUaObjectDefaultPropertyInfo>> defaultPropertiesCache = [];

			OpcUaObjects = DataAccess.EA.OPC.OpcUaDataManager.GetObjects(SubService.ServiceID);
			if (!OpcUaObjects.Any()) return;

			SubscriptionStatus.Objects = OpcUaObjects.Count;

			Logger.LogInfo(this, nameof(ImportSubscriptionNodesFromUaObjects), SubService.Name,
				$"Importing subscription nodes from {OpcUaObjects.Count} OPC Objects...");

			// Each object is handled in its own try block, so one failing object is recorded in
			// ObjectsInvalid while the remaining objects are still imported.
			foreach (OpcUaObjectInfo o in OpcUaObjects)
			{
				Logger.LogInfo(this, nameof(ImportSubscriptionNodesFromUaObjects), SubService.Name,
					$"Loading object {o.NodeId} from connection...");

				try
				{
					// The object details come from the live connection and not from the database.
					// A connection failure here marks only this object as invalid.
					var details = OpcConnection.GetObjectDetails(o);

					Logger.LogDebug(this, nameof(ImportSubscriptionNodesFromUaObjects), SubService.Name,
						$"Object {o.NodeId} from connection with {details.Properties.Count} properties loaded.");

					DataAccess.EA.OPC.OpcUaDataManager.UpdateObject(o);

					// The object's own type defaults are loaded before looking for new properties.
					// This lets properties that already have a stored default be skipped.
					if (!defaultPropertiesCache.TryGetValue(o.ObjectType, out var defaultProperties))
					{
						defaultProperties = DataAccess.EA.OPC.OpcUaDataManager.GetObjectDefaultProperties(o.ObjectType);
						defaultPropertiesCache.Add(o.ObjectType, defaultProperties);
          }

          // Only properties without a stored default for this object type get a new default built
          // through the type hierarchy and parent lookup.
          var newDefaults = details.Properties
            .Where(p => !defaultProperties.Exists(d => d.Property == p.Name))
            .Select(p => GetOpcUaObjectDefaultPropertyInfo(defaultPropertiesCache, details, p))
            .ToList();

          Logger.LogDebug(this, nameof(ImportSubscriptionNodesFromUaObjects), SubService.Name,
            $"Saving new {newDefaults.Count} default properties to database...");
          DataAccess.EA.OPC.OpcUaDataManager.AddNewObjectDefaultProperties(o.ObjectType, newDefaults);
					// The list is the same instance held in the cache, so the new defaults are
					// visible to later objects of the same type and are not added twice.
					defaultProperties.AddRange(newDefaults);

          Logger.LogDebug(this, nameof(ImportSubscriptionNodesFromUaObjects), SubService.Name,
            $"Saving {defaultProperties.Count} object properties to database...");
          // Object properties are saved together with the full default list, which now covers
          // every property of the object.
          DataAccess.EA.OPC.OpcUaDataManager.AddNewObjectProperties(o, details.Properties.ToList<OpcUaPropertyInfo>(), defaultProperties);
				}
				catch (Exception ex)
				{
					Logger.LogError(this, nameof(ImportSubscriptionNodesFromUaObjects), SubService.Name,
						"Error importing object " + o.NodeId + ": " + Logger.FormatExceptionLogString(ex));

					SubscriptionStatus.ObjectsInvalid.Add(o.NodeId);
				}
			}
		}
		catch (Exception ex)
		{
			Logger.LogError(this, nameof(ImportSubscriptionNodesFromUaObjects), SubService.Name,
				"Error importing subscription nodes from OPC Objects: " + Logger.FormatExceptionLogString(ex));
		}
	}

	/// <summary>
	/// Resolves a default in three stages, and the first hit wins. The first stage is an exact
	/// parameter-name match in the object's own definition hierarchy. The second is a suffix match
	/// in the hierarchies of the property's parents. The third builds defaults from the property's
	/// value type. Cached type lists are filled on demand in the shared dictionary.
	/// </summary>
	private OpcUaObjectDefaultPropertyInfo GetOpcUaObjectDefaultPropertyInfo(Dictionary<string, List<OpcUaObjectDefaultPropertyInfo>> defaultPropertiesCache, UaObjectDetails objectDetails, UaPropertyDetails property)
	{
    OpcUaObjectDefaultPropertyInfo nodeInfo;

    foreach (var definitionType in objectDetails.DefinitionHierarchy)
		{
			if (!defaultPropertiesCache.TryGetValue(definitionType, out var defaultProperties))
			{
				defaultProperties = DataAccess.EA.OPC.OpcUaDataManager.GetObjectDefaultProperties(definitionType);
				defaultPropertiesCache.Add(definitionType, defaultProperties);
			}

			// The stored default is compared with the property name after its object-key
			// placeholder is stripped. For example, a property "{ObjectKey}.Temp" matches a stored
			// default "Temp".
			var defaultProp = defaultProperties.FirstOrDefault(p => p.Property == GetParameterName(property.Name));
			if (defaultProp != null)
			{
				Logger.LogDebug(this, nameof(GetOpcUaObjectDefaultPropertyInfo), SubService.Name,
					$"Default property info found for {property.Name} ({property.NodeId}) in definition type {definitionType}.");

				nodeInfo = new OpcUaObjectDefaultPropertyInfo()
        {
          ObjectType = objectDetails.ObjectType,
          Property = property.Name,
          EventParameter = defaultProp.EventParameter,
          EventGroup = defaultProp.EventGroup,
          Deadband = defaultProp.Deadband,
          DeadbandType = defaultProp.DeadbandType,
          Ignore = defaultProp.Ignore,
          GenerateEvents = defaultProp.GenerateEvents,
          AlertCondition = defaultProp.AlertCondition,
					ResetCondition = defaultProp.ResetCondition,
					Options = defaultProp.Options
				};

				// Jumps past the parent and fallback stages straight to the return.
				goto cleanup; //bypass all other blocks and return object
			}
		}

		if (property.Parent != null)
		{
			// Parent types are searched nearest first, so the closest parent's default takes
			// precedence.
			var parentDefinitionHierarchy = GetDefinitionHierarchyOfAllParents(property);

			foreach (var definitionType in parentDefinitionHierarchy)
			{
				if (!defaultPropertiesCache.TryGetValue(definitionType, out var defaultProperties))
				{
					defaultProperties = DataAccess.EA.OPC.OpcUaDataManager.GetObjectDefaultProperties(definitionType);
					defaultPropertiesCache.Add(definitionType, defaultProperties);
				}

				// A parent default matches when the property name ends in "." plus the default's
				// stripped name. For example, a stored "{ObjectKey}.Speed" matches the property
				// "Motor.Speed".
				var defaultProp = defaultProperties.FirstOrDefault(p => property.Name.EndsWith("." + GetParameterName(p.Property)));
				if (defaultProp != null)
				{
					Logger.LogDebug(this, nameof(GetOpcUaObjectDefaultPropertyInfo), SubService.Name,
						$"Default property info found for {property.Name} ({property.NodeId}) in parent definition type {definitionType}.");

					nodeInfo = new OpcUaObjectDefaultPropertyInfo()
          {
            ObjectType = objectDetails.ObjectType,
            Property = property.Name,
            EventParameter = defaultProp.EventParameter,
            EventGroup = GetEventGroup(property.Name),
            Deadband = defaultProp.Deadband,
            DeadbandType = defaultProp.DeadbandType,
            Ignore = defaultProp.Ignore,
            GenerateEvents = defaultProp.GenerateEvents,
            AlertCondition = defaultProp.AlertCondition,
						ResetCondition = defaultProp.ResetCondition,
						Options = defaultProp.Options
					};

					goto cleanup; //bypass all other blocks and return object
				}
			}
		}

		Logger.LogDebug(this, nameof(GetOpcUaObjectDefaultPropertyInfo), SubService.Name,
			$"Default property info not found for {property.Name} ({property.NodeId}). Creating defaults.");

		// Fallback values depend only on the property's value type. The event parameter is the
		// stripped property name, and the deadband type enum is stored as its integer value, or
		// null.
		var (deadband, deadbandType) = UaPropertyTypeDefaults.Deadband(property.ValueType);
		nodeInfo = new OpcUaObjectDefaultPropertyInfo()
    {
      ObjectType = objectDetails.ObjectType,
      Property = property.Name,
      EventParameter = GetParameterName(property.Name),
      EventGroup = GetEventGroup(property.Name),
      Deadband = deadband,
      DeadbandType = deadbandType == null ? null : (int)deadbandType.Value,
      Ignore = UaPropertyTypeDefaults.Ignore(property.ValueType),
      GenerateEvents = UaPropertyTypeDefaults.GenerateEvents(property.ValueType),
      AlertCondition = UaPropertyTypeDefaults.AlertCondition(property.ValueType),
			ResetCondition = UaPropertyTypeDefaults.ResetCondition(property.ValueType),
			Options = UaPropertyTypeDefaults.Options(property.ValueType)
		};

	cleanup:
		return nodeInfo;
	}

	/// <summary>
	/// Walks up the parent chain and, for each parent, adds its name followed by its own definition
	/// hierarchy. For example, parent "Motor" with hierarchy [MotorType, BaseType] under a parent
	/// "Line" with none gives [Motor, MotorType, BaseType, Line].
	/// </summary>
	private List<string> GetDefinitionHierarchyOfAllParents(UaPropertyDetails property)
	{
		var parent = property.Parent;
		var definitions = new List<string>();
		while (parent != null) 
		{
			definitions.Add(parent.Name);
			if (parent.DefinitionHierarchy?.Any() == true)
				definitions.AddRange(parent.DefinitionHierarchy);

			parent = parent.Parent;
		}

		return definitions;
	}

	/// <summary>
	/// The group is the first dot-separated segment of the stripped name. For example,
	/// "{ObjectKey}.Pump.Speed" is stripped to "Pump.Speed" and gives "Pump". A name without a dot,
	/// or one starting with a dot, is returned whole.
	/// </summary>
	private string GetEventGroup(string property)
	{
		if (string.IsNullOrEmpty(property)) return null;

		var param = GetParameterName(property);

		var idx = param.IndexOf('.');
		if (idx > 0)
			return param.Substring(0, idx);

		return param;
	}

	/// <summary>
	/// Names without the placeholder are returned unchanged. A name that is only "{ObjectKey}"
	/// meets neither condition below and is also returned unchanged.
	/// </summary>
	private string GetParameterName(string property)
	{
		if (string.IsNullOrEmpty(property)) return null;

		var idx = property.IndexOf("{ObjectKey}");
		if (idx < 0) return property;
		// Strips the "{ObjectKey}" placeholder plus one separator character. When text follows the
		// placeholder, the part after the placeholder and separator is kept, e.g. "{ObjectKey}.Temp"
		// gives "Temp". Otherwise the part before the separator is kept, e.g. "Motor.{ObjectKey}"
		// gives "Motor".
		if (idx + "{ObjectKey}".Length + 1 < property.Length)
			return property.Substring(idx + "{ObjectKey}".Length + 1);

		if (idx > 0)
			return property.Substring(0, idx - 1);

		return property;
	}

	#endregion

	#region RaiseEAEvent

	/// <summary>
	/// Values are grouped twice, first by object name and then by event group. Each group's values
	/// act as triggers, while the event carries the values of the whole object, so sibling
	/// properties of other groups travel as parameters too.
	/// </summary>
	protected internal override void RaiseEAEvents(List<UaNodeChangeInfo> nodeValues, ReadValueType readValueType)
	{
		//Separate Object-nodes from others
		var propertyGroups = nodeValues.GroupBy(nv => (nv.SubscriptionNode as OpcUaNodeInfo).Object);

		foreach (var objValues in propertyGroups)
		{
			//Find Object definition
			var opcObject = OpcUaObjects?.FirstOrDefault(o => o.ObjectName?.Equals(objValues.Key, StringComparison.InvariantCultureIgnoreCase) == true);
			// An unknown, non-empty object name gets a bare placeholder object, so the object name
			// is still used for the external id and parameters. Values without an object name keep
			// a null object.
			if (opcObject == null && !string.IsNullOrEmpty(objValues.Key))
			{
				opcObject = new OpcUaObjectInfo { ObjectName = objValues.Key };
				Logger.LogDebug($"No definition for Object {objValues.Key}."); //We only log this as debug, not to fill up the log
			}

			//Separate Object-nodes matching an EventGroup
			var eventGroups = objValues.GroupBy(nv => (nv.SubscriptionNode as OpcUaNodeInfo).EventGroup);
			foreach (var eventGroup in eventGroups)
			{
				// Each event group triggers a separate RaiseEAEvent call. Ungrouped nodes share
				// the null group key.
				RaiseEAEvent(opcObject, eventGroup.Key, eventGroup.ToList(), objValues.ToList(), readValueType);
			}
		}
	}

	/// <summary>
	/// The initial read after subscribing only logs and sends nothing, so the first values received
	/// never open alerts.
	/// </summary>
	private void RaiseEAEvent(OpcUaObjectInfo opcObject, string eventGroup, List<UaNodeChangeInfo> triggerNodeValues, List<UaNodeChangeInfo> nodeValues, ReadValueType readValueType)
	{
		if (readValueType == ReadValueType.InitialRead)
		{
			if (opcObject != null)
				Logger.LogInfo($"Initial read for object {opcObject.ObjectName}, type {opcObject.ObjectType} with {nodeValues.Count} nodes...");
			else
				Logger.LogInfo($"Initial read with {nodeValues.Count} nodes...");

			return;
		}

		// One call can send up to three messages, in the order New, Reset and Update, depending on
		// which trigger lists are non-empty.
		GetTriggerNodes(triggerNodeValues, out var alertTrigger, out var resetTrigger, out var updates);

		//We currently use external ids only if configured
		var externalIdValue = triggerNodeValues.FirstOrDefault(nv => (nv.SubscriptionNode as OpcUaNodeInfo)?.Options.HasFlag(OpcUaNodeOptions.IsExternalEventId) == true)?.Value?.GetStringValue();
		if (string.IsNullOrEmpty(externalIdValue))
		{
			//We currently use external ids only if configured. Example: Object_EventGroup
			if (opcObject != null)
			{
				// Otherwise the id is composed from the service id, the object name and the event
				// group. For example, object "Pump1" with group "Motor" gives
				// "<ServiceID>_Pump1_Motor", and without a group it gives "<ServiceID>_Pump1".
				if (string.IsNullOrEmpty(eventGroup))
					externalIdValue = $"{SubService.ServiceID}_{opcObject.ObjectName}";
				else
					externalIdValue = $"{SubService.ServiceID}_{opcObject.ObjectName}_{eventGroup}";
			}
			else if (!string.IsNullOrEmpty(eventGroup))
			{
				externalIdValue = $"{SubService.ServiceID}_{eventGroup}";
			}
		}

		if (alertTrigger.Any())
		{
			if (opcObject != null)
				Logger.LogInfo($"Raising event for object {opcObject.ObjectName}, type {opcObject.ObjectType}, event group {eventGroup} with {nodeValues.Count} parameters...");
			else
				Logger.LogInfo($"Raising event for event group {eventGroup} with {nodeValues.Count} parameters...");

			// With neither an object nor a group, the first trigger node's NodeId becomes the id.
			// The value assigned here is reused by the later Reset and Update sends in the same
			// call.
			if (string.IsNullOrEmpty(externalIdValue))
				externalIdValue = alertTrigger.First().NodeId;

			RaiseEAEvent(opcObject, eventGroup, nodeValues, readValueType, externalIdValue, alertTrigger, EventTypes.New);
		}

		if (resetTrigger.Any())
		{
			if (opcObject != null)
				Logger.LogInfo($"Sending Reset event for object {opcObject.ObjectName}, type {opcObject.ObjectType}, event group {eventGroup} with {nodeValues.Count} parameters...");
			else
				Logger.LogInfo($"Sending Reset event for event group {eventGroup} with {nodeValues.Count} parameters...");

			if (string.IsNullOrEmpty(externalIdValue))
				externalIdValue = resetTrigger.First().NodeId;

			RaiseEAEvent(opcObject, eventGroup, nodeValues, readValueType, externalIdValue, resetTrigger, EventTypes.Reset);
		}

		if (updates.Any())
		{
			if (opcObject != null)
				Logger.LogInfo($"Sending Update event for object {opcObject.ObjectName}, type {opcObject.ObjectType}, event group {eventGroup} with {nodeValues.Count} parameters...");
			else
				Logger.LogInfo($"Sending Update event for event group {eventGroup} with {nodeValues.Count} parameters...");

			if (string.IsNullOrEmpty(externalIdValue))
				externalIdValue = updates.First().NodeId;

			RaiseEAEvent(opcObject, eventGroup, nodeValues, readValueType, externalIdValue, updates, EventTypes.Update);
		}
	}

	/// <summary>
	/// Builds and sends one message. Every value of the object becomes a parameter, while
	/// triggerNodes only fills the TriggerNodes list.
	/// </summary>
	private void RaiseEAEvent(OpcUaObjectInfo opcObject, string eventGroup, List<UaNodeChangeInfo> nodeValues, ReadValueType readValueType, string externalId, List<OpcUaNodeInfo> triggerNodes, EventTypes eventType)
	{
		// The value with the newest source timestamp is chosen, but its server timestamp becomes
		// the event time. If no value exists, the current UTC time is used.
		var timestampValue = nodeValues.Where(m => m.Value != null).OrderByDescending(m => m.Value.SourceTimestamp).FirstOrDefault();
		var eventTime = DateTime.UtcNow;
		if (timestampValue == null)
			Logger.LogWarn("A timestamp could not be retrieved for generating an event");
		else
			eventTime = timestampValue.Value.ServerTimestamp;

		CXMLMessage oMsg = CXMLMessage.CreateEventMessage(SubService.MainModule.GetServiceFrom(SubService), string.Empty, "ConnectorEvent", "NewConnectorEvent", 0, string.Empty, string.Empty, string.Empty);
		oMsg.SetTimestamp(eventTime);

		XmlEventParameterCollection oEventParams = new XmlEventParameterCollection();

		oEventParams.SetParam("ReadType", readValueType.ToString());
		if (opcObject != null)
		{
			oEventParams.SetParamIfNotEmpty("ObjectName", opcObject.ObjectName, XmlEventParameterTypes.Undefined);
			oEventParams.SetParamIfNotEmpty("ObjectNamespace", opcObject.Namespace, XmlEventParameterTypes.Undefined);
			oEventParams.SetParamIfNotEmpty("ObjectNodeId", opcObject.NodeId, XmlEventParameterTypes.Undefined);
			oEventParams.SetParamIfNotEmpty("ObjectType", opcObject.ObjectType, XmlEventParameterTypes.Undefined);
		}
		oEventParams.SetParamIfNotEmpty("EventGroup", eventGroup, XmlEventParameterTypes.Undefined);
		// Trigger node ids are joined with ";" into a single parameter.
		oEventParams.SetParamIfNotEmpty("TriggerNodes", triggerNodes.Select(n => n.NodeId).ToArray(), ";", XmlEventParameterTypes.Undefined);

		foreach (var node in nodeValues)
		{
			//Retrieve nodes
			var info = node.SubscriptionNode as OpcUaNodeInfo;
			// DateTime values keep a typed DateTime parameter. All other values are passed as
			// strings and skipped when empty.
			var paramName = info.GetEventParameterName(true);

			if (node.Value?.Value != null && node.Value.Value.GetType() == typeof(DateTime))
				oEventParams.SetParamIfHasValue(paramName, (DateTime?)node.Value.Value, Evtaria.Xml.XmlEventParameterTypes.DateTime);
			else
				oEventParams.SetParamIfNotEmpty(paramName, node.Value.GetStringValue(), Evtaria.Xml.XmlEventParameterTypes.Undefined);
		}

		if (!string.IsNullOrEmpty(externalId))
			oMsg.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", externalId);
    oMsg.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EventType\"]/value", "OpcUA");

    // Reset sets the closed status and then falls into the Update case, so a reset is sent as an
    // AlertUpdate that closes the alert.
    switch (eventType)
    {
      case EventTypes.New:
        oMsg.SetNodeValue("mm_message/mm_event/@name", "NewAlert");
				oEventParams.SetParam("EAEventIsNew", "1");
				break;
			case EventTypes.Reset:
				oEventParams.SetParam("EANewAlertStatus", "closed");
				goto case EventTypes.Update;
      case EventTypes.Update:
        oMsg.SetNodeValue("mm_message/mm_event/@name", "AlertUpdate");
				oEventParams.SetParam("EAEventIsUpdate", "1");
				break;
    }

    // The parameters are written after the switch so that the flags set there are included.
    oMsg.PutEventParameters(oEventParams, true);
    oMsg.PutNode("mm_message/mm_header/@service_from_guid", SubService.ServiceID.ToString());
    SubService.MainModule.SendMessage(oMsg, eventTime, SubService);
  }

	/// <summary>
	/// Only changed values of nodes with GenerateEvents are considered. Each such node lands in at
	/// most one list. The reset condition is checked first, and it fires only on the transition
	/// into a matching value.
	/// </summary>
	private void GetTriggerNodes(List<UaNodeChangeInfo> nodeValues, out List<OpcUaNodeInfo> alertTrigger, out List<OpcUaNodeInfo> resetTrigger, out List<OpcUaNodeInfo> updates)
	{
		alertTrigger = [];
		resetTrigger = [];
		updates = [];

		//Only send for nodes that have values changed
		foreach (var nodeValue in nodeValues)
		{
			if (!nodeValue.ValueChanged) continue;

			var node = nodeValue.SubscriptionNode as OpcUaNodeInfo;
			if (node == null) continue;
			if (!node.GenerateEvents) continue;

			if (NodeConditionMatches(node.ResetCondition, nodeValue.NodeId, nodeValue.Value) 
					&& !NodeConditionMatches(node.ResetCondition, nodeValue.NodeId, nodeValue.OldValue))
			{
				//resetting property matches and term has not been fulfilled before: Add to ResetNodes
				resetTrigger.Add(node);
			}
			else if (string.IsNullOrWhiteSpace(node.AlertCondition))
			{
				//Trigger always fires for every node change if no alert/reset condition is defined (old behaviour)
				alertTrigger.Add(node);
			}
			else
			{
				// Worked case with alert "> 80" and reset "< 50": 70→85 gives an alert, 85→90 an
				// update, 90→60 nothing because a reset condition exists, and 60→40 a reset.
				// Without the reset condition, 90→60 would give a reset.
				var alertTermMatch = NodeConditionMatches(node.AlertCondition, nodeValue.NodeId, nodeValue.Value);
				var oldValueMatched = NodeConditionMatches(node.AlertCondition, nodeValue.NodeId, nodeValue.OldValue);
				if (alertTermMatch)
				{
					//new alert term has not been fulfilled before: Create new alert, otherwise Update old alert
					if (!oldValueMatched)
					{
						alertTrigger.Add(node);
					}
					else
						updates.Add(node);
				}
				else if (oldValueMatched)
				{
					//Term not fulfilled anymore, but it has been before: Send reset if a reset condition is not defined or leave open if we have a reset condition
					if (string.IsNullOrWhiteSpace(node.ResetCondition))
					{
						resetTrigger.Add(node);
					}
				}

				//No changes should be triggered, if term is not fulfilled
			}
		}
	}

	/// <summary>
	/// The value type decides the comparison. Booleans need a condition of "True" or "False".
	/// Numbers accept a plain number for equality, or "&lt;" or "&gt;" followed by a number. Any
	/// other value is compared with the whole condition as a string, ignoring case. An empty
	/// condition never matches.
	/// </summary>
	private bool NodeConditionMatches(string condition, NodeId nodeId, DataValue match)
	{
		if (string.IsNullOrWhiteSpace(condition)) return false;
		condition = condition.Trim();

		//Is node a boolean-node?
		var boolValue = match.GetBooleanValue();
		if (boolValue.HasValue)
		{
			if (condition.Trim().Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase)
				|| condition.Trim().Equals(bool.FalseString, StringComparison.InvariantCultureIgnoreCase))
			{
				// For example, the condition "true" matches a value of true, because both sides
				// are compared ignoring case.
				return condition.Equals(boolValue.Value.ToString(), StringComparison.InvariantCultureIgnoreCase);
			}
			else
			{
				Logger.LogError($"Condition is invalid for comparing boolean value (it must be 'True' or 'False'): {condition}. NodeId: {nodeId.Identifier}");
				return false;
			}
		}

		//Is node a decimal-node?
		{
			var decimalValue = match.GetDecimalValue();
			if (decimalValue.HasValue)
			{
				// A plain number such as "80" means equality. Otherwise the first character is
				// treated as the operator, so "> 80" compares against 80, while "=80" parses but
				// is rejected as an invalid operator.
				if (decimal.TryParse(condition.Trim(), out var decimalTerm)) //operator "="
				{ 
					return decimalValue.Value == decimalTerm;
				}

				if (decimal.TryParse(condition.Substring(1).Trim(), out var decimalValueTerm))
				{
					if (condition.StartsWith(">"))
						return decimalValue.Value > decimalValueTerm;

					if (condition.StartsWith("<"))
						return decimalValue.Value < decimalValueTerm;

					Logger.LogError($"Condition has invalid operator for comparing decimal value (it must be '[decimal]' or '< [decimal]' or '> [decimal]'): {condition}. NodeId: {nodeId.Identifier}");
					return false;
				}

				Logger.LogError($"Condition is invalid for comparing decimal value (it must be '[decimal]' or '< [decimal]' or '> [decimal]'): {condition}. NodeId: {nodeId.Identifier}");
				return false;
			}
		}

		//use other data types are strings and </> not supported				
		return condition.Equals(match.GetStringValue(), StringComparison.InvariantCultureIgnoreCase);
	}

	/// <summary>
	/// Turns one OPC UA event notification into a message. The event fields become parameters, and
	/// when conditions and an external id are configured, open alerts are tracked in the service's
	/// processing store to choose between New, Update and Reset.
	/// </summary>
	protected internal override void RaiseEAEvent(OpcUaEventSubscriptionInfo subscriptionEvent, Dictionary<string, object> eventFields)
	{
		DateTime dtValue;
		var eamsg = CXMLMessage.CreateEventMessage(SubService.MainModule.GetServiceFrom(SubService), string.Empty, "ConnectorEvent", "NewConnectorEvent", 0, string.Empty, string.Empty, string.Empty);
		var eventParams = new XmlEventParameterCollection();

		eventParams.SetParam("ReadType", ReadValueType.NewEvent.ToString());
		eventParams.SetParamIfNotEmpty("ObjectName", subscriptionEvent.ObjectName, XmlEventParameterTypes.Undefined);
		eventParams.SetParamIfNotEmpty("ObjectNamespace", subscriptionEvent.Namespace, XmlEventParameterTypes.Undefined);
		eventParams.SetParamIfNotEmpty("ObjectNodeId", subscriptionEvent.NodeId, XmlEventParameterTypes.Undefined);

		foreach (var eventField in eventFields)
		{
      // Field paths become parameter names by trimming the outer slashes and replacing the inner
      // ones with dots, e.g. "/EnabledState/Id" becomes "EnabledState.Id".
      var fieldName = eventField.Key.Trim('/').Replace("/", ".");

			// A DateTime gets a typed parameter here. The branches below handle all other values.
			if (eventField.Value is DateTime dt)
			{
        dtValue = dt;
        eventParams.SetParamIfValid(fieldName, dtValue);
      }

			else if (eventField.Value is byte[] hex)
				eventParams.SetParam(fieldName, Evtaria.Common.Conversion.Converter.BytesToHex(hex, true));
			else
				eventParams.SetParamIfNotEmpty(fieldName, eventField.Value?.ToString(), Evtaria.Xml.XmlEventParameterTypes.Undefined);
		}

		// The event time comes from the field that ends up named "Time". If that field is missing
		// or cannot be read as a date, the current UTC time is used.
		var eventTime = eventParams.GetParamDateTimeValue("Time");
		if (eventTime == null)
		{
      Logger.LogWarn("A timestamp could not be retrieved for generating an event");
			eventTime = DateTime.UtcNow;
		}

		eamsg.SetTimestamp(eventTime.Value);

		var externalId = CreateExternalId(subscriptionEvent.ExternalId, eventFields);
		if (!string.IsNullOrEmpty(externalId))
      eamsg.AddNodeRecursive("mm_message/mm_meta/item[@name=\"ExternalTicketID\"]/value", externalId);
    eamsg.AddNodeRecursive("mm_message/mm_meta/item[@name=\"EventType\"]/value", "OpcUA");

    var eventInfo = string.Format("Id: {0}, type: {1}, time: {2}", externalId, eventParams.GetParamValue("EventTypeName"), eventTime.Value);

		var eventType = EventTypes.New;
		// Without an external id or any condition, the event is always sent as New and no alert
		// state is tracked.
		if (!string.IsNullOrEmpty(externalId) && (!string.IsNullOrEmpty(subscriptionEvent.AlertCondition) || !string.IsNullOrEmpty(subscriptionEvent.ResetCondition)))
		{
			// A matching reset condition wins over the alert condition. An alert condition that is
			// set but not matched turns the event into an update candidate.
			if (EventConditionMatches(subscriptionEvent.ResetCondition, eventFields))
			{
				eventType = EventTypes.Reset;
			}
			else if (!string.IsNullOrEmpty(subscriptionEvent.AlertCondition)
				&& !EventConditionMatches(subscriptionEvent.AlertCondition, eventFields))
			{
				eventType = EventTypes.Update;
			}

			// A reset removes the stored alert for this id, so a later matching event opens a new
			// alert again.
			if (eventType == EventTypes.Reset)
			{
				((SubServiceEA)SubService).Processing.DeleteServiceEvent(externalId);
			}
			else if (eventType == EventTypes.New || eventType == EventTypes.Update)
			{
				var existingEvent = ((SubServiceEA)SubService).Processing.GetServiceEvent(externalId);

				if (existingEvent != null)
				{
					// An existing alert turns both New and Update into an Update and refreshes its
					// stored times. Only a New with no stored alert inserts one.
					eventType = EventTypes.Update;
					((SubServiceEA)SubService).Processing.UpdateServiceEvent(externalId, (byte)eventType, eventTime.Value, DateTime.UtcNow);
				}
				else if (eventType == EventTypes.New)
				{
					((SubServiceEA)SubService).Processing.InsertServiceEvent(externalId, (byte)eventType, eventTime.Value, DateTime.UtcNow);
				}
				else
				{
					// No alert exists for this id and the condition does not match, so nothing is
					// sent.
					Logger.LogInfo("New event " + eventInfo + " will not be forwarded. Alert Condition does not match.");
					return;
				}
			}
		}
		
		switch (eventType)
		{
			case EventTypes.New:
				eamsg.SetNodeValue("mm_message/mm_event/@name", "NewAlert");
				eventParams.SetParam("EAEventIsNew", "1");
				break;
			// As with node events, Reset adds the closed status and continues into the Update
			// case.
			case EventTypes.Reset:
				eventParams.SetParam("EANewAlertStatus", "closed");
				goto case EventTypes.Update;
			case EventTypes.Update:
				eamsg.SetNodeValue("mm_message/mm_event/@name", "AlertUpdate");
				eventParams.SetParam("EAEventIsUpdate", "1");
				break;
		}

		eamsg.PutEventParameters(eventParams, true);
		// Unknown parameter names are registered after the parameters are placed in the message. A
		// registration failure is only logged and does not stop the send.
		InsertMissingEventParameters(eventParams);

    eamsg.PutNode("mm_message/mm_header/@service_from_guid", SubService.ServiceID.ToString());
    var status = SubService.MainModule.SendMessage(eamsg, eventTime, SubService);
		var type = eventType.ToString();
		// The send status only affects logging. Duplicates handled by another server and a
		// suspended instance are not treated as errors.
		switch (status.StatusCode)
		{
			case MainModule.SendMessageStatusCodes.DuplicateDetected: Logger.LogDebug(type + " Event " + eventInfo + " will not be forwarded. It is processed by another server."); break;
			case MainModule.SendMessageStatusCodes.Error: Logger.LogError("Error on forwarding " + type.ToLower() + " event " + eventInfo + "."); break;
			case MainModule.SendMessageStatusCodes.InstanceSuspended: Logger.LogWarn(type + " Event " + eventInfo + " will not be forwarded. Server is suspended."); break;
			default: Logger.LogInfo(type + " Event " + eventInfo + " successfully forwarded."); break;
		}
	}

	/// <summary>
	/// Fills the pattern's placeholders with event field values, keyed by field path with the outer
	/// slashes trimmed (inner slashes kept). DateTimes are converted to UTC strings and byte arrays
	/// to hex. An empty or whitespace pattern is returned as it is.
	/// </summary>
	string CreateExternalId(string pattern, Dictionary<string, object> eventFields)
	{
		if (string.IsNullOrWhiteSpace(pattern)) return pattern;

		var names = eventFields
			.Select(kv => new KeyValuePair<string, string>(kv.Key.Trim('/'), 
				kv.Value is DateTime dt ? CXMLMessage.DateTimeToString(dt.ToUniversalTime()) : 
				kv.Value is byte[] hex ? Evtaria.Common.Conversion.Converter.BytesToHex(hex, true) : 
				kv.Value?.ToString()))
			.ToDictionary(kv => kv.Key, kv => kv.Value);

		var placeholder = new Evtaria.Common.PlaceHolders.PlaceHolderManager();
		return placeholder.ReplacePlaceHolders(pattern, names);
	}

	/// <summary>
	/// Placeholders are first filled with field values the same way as in CreateExternalId, and the
	/// resulting text is then split at an operator into a left and a right operand.
	/// </summary>
	private bool EventConditionMatches(string condition, Dictionary<string, object> eventFields)
	{
		if (string.IsNullOrWhiteSpace(condition)) return false;

		condition = condition.Trim();
		var names = eventFields
			.Select(kv => new KeyValuePair<string, string>(kv.Key.Trim('/'),
				kv.Value is DateTime dt ? CXMLMessage.DateTimeToString(dt.ToUniversalTime()) :
				kv.Value is byte[] hex ? Evtaria.Common.Conversion.Converter.BytesToHex(hex, true) :
				kv.Value?.ToString()))
			.ToDictionary(kv => kv.Key, kv => kv.Value);

		var placeholder = new Evtaria.Common.PlaceHolders.PlaceHolderManager();
		condition = placeholder.ReplacePlaceHolders(condition, names);

		// Operators are tried in this list order and not by position, so "!=" and "<>" are found
		// before their single characters. For example, "a != b" is never read as "=". The first
		// occurrence of the chosen operator splits the text.
		var operators = new[] { "!=", "<>", "<", ">", "=" };
		int pos = -1;
		int opLen = 0;
		foreach (var op in operators)
		{
			pos = condition.IndexOf(op);
			if (pos >= 0)
			{
				opLen = op.Length;
				break;
			}
		}

		if (pos < 0)
		{
			Logger.LogError("Condition '" + condition + "' has no operator like '<', '>', '=', '!='.");
			return false;
		}

		var oper = condition.Substring(pos, opLen);
		var left = pos == 0 ? "" : condition.Substring(0, pos).Trim();
		var right = condition.Substring(pos + opLen).Trim();

		switch (oper)
		{
			case "=":
				// Equality and inequality compare the trimmed operands as text, ignoring case, so
				// "Closed = closed" is true.
				return left.Equals(right, StringComparison.OrdinalIgnoreCase);
			case "!=" or "<>":
				return !left.Equals(right, StringComparison.OrdinalIgnoreCase);
			case "<" or ">":

				// For "<" and ">" an empty operand counts as 0. For example, "> 5" with nothing on
				// the left compares 0 > 5, which is false.
				left = !string.IsNullOrEmpty(left) ? left : "0";
				right = string.IsNullOrEmpty(right) ? "0" : right;

				if (!decimal.TryParse(left, out var leftDecimal))
				{
					Logger.LogError("Condition is invalid for comparing decimal values. First operand is not a decimal number: " + condition + ".");
					return false;
				}
				if (!decimal.TryParse(right, out var rightDecimal))
				{
					Logger.LogError("Condition is invalid for comparing decimal values. Second operand is not a decimal number: " + condition + ".");
					return false;
				}

				// Worked case: "700 > 500" parses both sides and returns true. A non-numeric
				// operand is logged and gives false.
				return oper == "<" ? leftDecimal < rightDecimal : leftDecimal > rightDecimal;
			default:
				Logger.LogError("Condition '" + condition + "' has no operator like '<', '>', '=', '!='.");
				return false;
		}
	}

	/// <summary>
	/// Registers every message parameter whose name is not yet known for the provider, ignoring
	/// case. The provider id and the name list are cached across calls, and any failure, including
	/// a missing provider, is logged and swallowed.
	/// </summary>
	void InsertMissingEventParameters(XmlEventParameterCollection parameters)
	{
		try
		{
			if (_EventProviderId <= 0)
			{
				var providerId = DataAccess.EA.Events.EventProviderDataManager.GetEventProviderId("OPCConnector", Evtaria.Common.Definitions.EnterpriseAlert.EventProviderTypes.InternalConnectorModule);
				// Without a provider id no parameters can be registered, so the exception is
				// caught below and logged.
				if (providerId == null) throw new ApplicationException("Event Provider 'OPCConnector' not found in database.");
				_EventProviderId = providerId.Value;
			}


			if (_RegisteredEAEventParameterNames == null)
			{
				var alertParameters = DataAccess.EA.Events.EventProviderDataManager.GetEventParameters(_EventProviderId, "OpcUA");
				_RegisteredEAEventParameterNames = alertParameters.Select(p => p.Name).ToList();
			}

			var unknown = parameters
				.Where(p => !_RegisteredEAEventParameterNames.Contains(p.Name, StringComparer.OrdinalIgnoreCase))
				.Select(p => new Evtaria.Models.Events.EventParameterInfo
				{
					ProviderID = _EventProviderId,
					Name = p.Name,
					DisplayName = p.Name
				}).ToList();

			if (!unknown.Any()) return;

			Logger.LogInfo("Registering new parameters in database: " + string.Join(", ", unknown.Select(p => p.Name)));
			DataAccess.EA.Events.EventProviderDataManager.InsertOrUpdateEventParameters(_EventProviderId, unknown, "OpcUA");
			// Registered names are appended to the cache, so each new name is inserted only once
			// per service instance.
			_RegisteredEAEventParameterNames.AddRange(unknown.Select(p => p.Name));
		}
		catch (Exception ex)
		{
			Logger.LogError("Error registering new parameters in database: " + Logger.FormatExceptionLogString(ex));
		}
	}
	#endregion
}
