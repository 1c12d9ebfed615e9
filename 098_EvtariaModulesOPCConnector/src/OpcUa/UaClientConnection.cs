/*
 * Runs one OPC UA client session with a single subscription for the connector. It opens and closes
 * the session, builds monitored items for the configured data nodes and event sources, and passes
 * value changes and event notifications to the owning OpcServiceUaBase. UpdateSubscription is the
 * central entry point: it needs a session from CreateSession, then rebuilds MonitoredItems from
 * SubscriptionNodes and SubscriptionEvents, reads initial values, raises an initial-read event,
 * applies the items on the server and, when events are configured, asks for a condition refresh.
 * Data-change notifications are buffered in PublishedNotifications by the per-item handler and
 * drained by the subscription's fast data-change callback, while event notifications are decoded
 * and raised directly. Browsing helpers describe an object's properties and type hierarchy.
 */
using Evtaria.Common.Conversion;
using Evtaria.Common.Logging;
using Evtaria.Models.Opc;
using Evtaria.Modules.OPCConnector.OpcUa;
using Opc.Ua;
using Opc.Ua.Client;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
  internal class UaClientConnection
  {
    /// <summary>
    /// Client-side registry of every item built by the last UpdateSubscription. It also keeps items
    /// that were never added to the server subscription (unresolved node id, failed read, unknown
    /// event type), which is why the Subscribed* properties also check membership in
    /// Subscription.MonitoredItems.
    /// </summary>
    private List<UaClientMonitoredItem> MonitoredItems { get; } = new List<UaClientMonitoredItem>();

    private CTraceLogger Logger { get; }

    private UaLogger UaLogger { get; }

    private Session Session { get; set; }

    private Subscription Subscription { get; set; }

    private PublishedNotifications PublishedNotifications { get; set; }

    private OpcServiceUaBase OpcService { get; }

    private ConnectionSettings Settings { get; }

    /// <summary>
    /// Cached event type tree rooted at BaseEventType. It is rebuilt while event items are added
    /// and read by the notification handler, so every access goes through GetEventTypesTree under
    /// _EventTypesTreeLock.
    /// </summary>
    private UaTypeTree _EventTypesTree = null;

    private readonly object _EventTypesTreeLock = new object();

    /// <summary>
    /// Must be non-null before UpdateSubscription runs, because its Any() is called there without a
    /// null check; the same applies to SubscriptionEvents.
    /// </summary>
    public List<Evtaria.Models.Opc.OpcUaSubscriptionNode> SubscriptionNodes { get; set; }

    public List<UaClientMonitoredItem> ErrorNodes => MonitoredItems.Where(m => !m.IsLastServerCallOK && m.SubscriptionNode != null).ToList();

    /// <summary>
    /// Lists only items that are in the live subscription with a successful last call. Configured
    /// nodes merged into another item as duplicates are not listed, because only each item's own
    /// SubscriptionNode is selected.
    /// </summary>
    public List<Evtaria.Models.Opc.OpcUaSubscriptionNode> SubscribedNodes =>
        MonitoredItems.Where(i => Subscription?.MonitoredItems.Contains(i.MonitoredItem) == true && i.SubscriptionNode != null && i.IsLastServerCallOK)
            .Select(i => i.SubscriptionNode).ToList();

    public List<Evtaria.Models.Opc.OpcUaEventSubscriptionInfo> SubscriptionEvents { get; set; }

    public List<UaClientMonitoredItem> ErrorEvents => MonitoredItems.Where(m => !m.IsLastServerCallOK && m.SubscriptionEvent != null).ToList();

    public List<Evtaria.Models.Opc.OpcUaEventSubscriptionInfo> SubscribedEvents =>
        MonitoredItems.Where(i => Subscription?.MonitoredItems.Contains(i.MonitoredItem) == true && i.SubscriptionEvent != null && i.IsLastServerCallOK)
            .Select(i => i.SubscriptionEvent).ToList();

    /// <summary>
    /// Only stores dependencies; no server contact happens until CreateSession.
    /// </summary>
    public UaClientConnection(OpcServiceUaBase service, ConnectionSettings settings)
    {
      OpcService = service;
      Logger = service.Logger;
      UaLogger = new UaLogger(Logger);
      Settings = settings;
    }

    /// <summary>
    /// Deletes the server-side subscription while the session still exists, because deleting it
    /// needs the session; the local object is disposed only after the session is closed.
    /// </summary>
    public void Uninitialize()
    {
      if (Subscription != null)
      {
        if (Subscription.Created)
          Subscription.Delete(true);
      }

      CloseSession();

      if (Subscription != null)
      {
        Subscription.Dispose();
        Subscription = null;
      }
    }

    /// <summary>
    /// Detaches all handlers before closing, so callbacks raised by the closing session are not
    /// processed; the handlers also ignore any session that is not the current one.
    /// </summary>
    public void CloseSession()
    {
      if (Session != null)
      {
        Session.KeepAlive -= Session_KeepAlive;
        Session.Notification -= Session_Notification;
        Session.PublishError -= Session_PublishError;
        Session.RenewUserIdentity -= Session_RenewUserIdentity;
        Session.SessionClosing -= Session_SessionClosing;
        Session.SubscriptionsChanged -= Session_SubscriptionsChanged;

        Session.Close();
        Session.Dispose();
        Session = null;
      }
    }

    /// <summary>
    /// Any existing session is closed first, so one connection never holds two sessions.
    /// bThrowException makes PerformServerCall rethrow the failure, so the session settings and
    /// handlers below are applied only to a session that was created. The rethrow happens before
    /// PerformServerCall's reinitialization branch.
    /// </summary>
    public void CreateSession(ApplicationConfiguration appConfig, ConfiguredEndpoint endPoint, string name, UserIdentity user, bool checkDomain, string[] preferedLocals)
    {
      Logger.LogDebug("Creating new session");

      CloseSession();

      try
      {
        PerformServerCall("CreateSession", () =>
        {
          Session = Session.Create(appConfig, endPoint, false, checkDomain, name, 0, user, preferedLocals?.ToList());
        }, bThrowException: true);

        Session.KeepAliveInterval = Settings.Session.KeepAliveTime;

        Session.OperationTimeout = Settings.Session.OperationTimeout;

        Session.KeepAlive += Session_KeepAlive;
        Session.Notification += Session_Notification;
        Session.PublishError += Session_PublishError;
        Session.RenewUserIdentity += Session_RenewUserIdentity;
        Session.SessionClosing += Session_SessionClosing;
        Session.SubscriptionsChanged += Session_SubscriptionsChanged;
      }
      catch (Exception ex)
      {
        Logger.LogError("Could not create Session", ex.Message);
        throw;
      }
    }

    /// <summary>
    /// Checks run in order and the first failure is logged and returns false: no session, then not
    /// connected, then keep-alive stopped.
    /// </summary>
    public bool CheckConnection()
    {
      if (Session == null)
      {
        Logger.LogError("Session is null.");
        return false;
      }

      if (!Session.Connected)
      {
        Logger.LogError("Session is not connected.");
        return false;
      }

      if (Session.KeepAliveStopped)
      {
        Logger.LogError("Session keep alive is stopped.");
        return false;
      }

      return true;
    }

    /// <summary>
    /// Publish errors with these status codes are only logged at debug level in
    /// Session_PublishError. PerformServerCall maps the same two codes to Timeout.
    /// </summary>
    private static readonly uint[] SessionErrorCodesToIgnore =
        {
              0x80850000u,
              0x800A0000u,
        };

    /// <summary>
    /// Publish errors with any of these status codes are reported to the sub-service as a failed
    /// connection in Session_PublishError.
    /// </summary>
    private static readonly uint[] SessionErrorCritical =
        {
              0x80260000u
              , 0x800C0000u
              , 0x80AE0000u
              , 0x80050000u
              , 0x80AD0000u
              , 0x80790000u
              , 0x80310000u
              , 0x808A0000u
              , 0x80810000u
              , 0x80030000u
              , 0x808D0000u
              , 0x800D0000u
              , 0x80820000u
              , 0x80560000u
              , 0x80770000u
              , 0x80010000u,
        };

    /// <summary>
    /// Events from a session other than the current one are dropped. Any server state other than
    /// Running is reported to the sub-service, which receives the state and status in the exception
    /// text.
    /// </summary>
    private void Session_KeepAlive(Session session, KeepAliveEventArgs e)
    {
      if (session != Session) return;

      if (e.CurrentState != ServerState.Running)
      {
        Logger.LogError($"Keep alive state is {e.CurrentState}, status: {e.Status}. Restarting connection...");
        OpcService.SubService.ReportFailedConnectionAccess(new ApplicationException($"Session keep alive state is {e.CurrentState}, status: {e.Status}."));
      }
    }

    private void Session_SubscriptionsChanged(object sender, EventArgs e)
    {
    }

    private void Session_SessionClosing(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Returns the identity unchanged, so renewal keeps using the credentials the session was
    /// created with.
    /// </summary>
    private IUserIdentity Session_RenewUserIdentity(Session session, IUserIdentity identity)
    {
      return identity;
    }

    /// <summary>
    /// Codes are classified in a fixed order: the ignore list, then the critical list, then any
    /// other bad code, which is only logged as a warning. A status that is not bad falls through
    /// every branch and is not logged.
    /// </summary>
    private void Session_PublishError(Session session, PublishErrorEventArgs e)
    {
      if (session != Session) return;

      if (SessionErrorCodesToIgnore.Contains(e.Status.Code))
      {
        // These publishing errors are not critical
        Logger.LogDebug($"Session Publishing Error ignored: {e.Status}");
      }
      else if (SessionErrorCritical.Contains(e.Status.Code))
      {
        // These publishing errors should be handled by service restart
        Logger.LogError($"Session Publishing Error: {e.Status}. Restarting connection...");
        OpcService.SubService.ReportFailedConnectionAccess(new ApplicationException($"Session Publishing Error: {e.Status}."));
      }
      else if (Opc.Ua.StatusCode.IsBad((StatusCode)e.Status.Code))
      {
        // Ignore other bad status codes
        Logger.LogWarn($"Session Publishing Error ignored: {e.Status}");
      }
    }

    /// <summary>
    /// Only messages that belong to the subscription owned by this connection are looked at.
    /// </summary>
    private void Session_Notification(Session session, NotificationEventArgs e)
    {
      if (e.NotificationMessage != null && e.Subscription != null && e.Subscription == Subscription)
      {
        IList<MonitoredItemNotification> datavalues = e.NotificationMessage.GetDataChanges(false);
        foreach (var item in datavalues)
        {
        }
      }
    }

    /// <summary>
    /// Builds the subscription from Settings.Subscription and adds it to the session. It is then
    /// created on the server with Create, which must happen before items are applied. If the server
    /// does not confirm creation, a ServiceResultException is thrown. Afterwards the session's
    /// namespace table is logged, one "index: uri" line per entry.
    /// </summary>
    private void CreateSubscription()
    {
      Logger.LogDebug("Start creating subscription...");

      if (Session == null)
      {
        Logger.LogError("Cannot create subscription, session is null.");
        return;
      }

      Subscription = new Subscription
      {
        DisplayName = null,
        PublishingInterval = Settings.Subscription.PublishingInterval,
        KeepAliveCount = Settings.Subscription.KeepAliveCount,
        LifetimeCount = Settings.Subscription.LifetimeCount,
        MaxNotificationsPerPublish = Settings.Subscription.MaxNotificationsPerPublish,
        PublishingEnabled = true,
        TimestampsToReturn = TimestampsToReturn.Both
      };

      // Any subscriptions already on the session are removed first, so this connection's
      // subscription is the only one on the session.
      if (Session.SubscriptionCount > 0)
      {
        Logger.LogWarn("Subscription is null, but there are subscriptions in sessions.");
        Session.RemoveSubscriptions(Session.Subscriptions);
      }
      Session.AddSubscription(Subscription);
      Subscription.Create();

      if (!Subscription.Created)
      {
        Logger.LogError("Subscription could not been created!");
        throw new Opc.Ua.ServiceResultException(0x80790000u);
      }

      StringBuilder builder = new StringBuilder();

      if (Session != null && Session.NamespaceUris != null)
      {
        for (int ii = 0; ii < Session.NamespaceUris.Count; ii++)
        {
          builder.AppendFormat("{0}: {1}\r\n", ii, Session.NamespaceUris.GetString(Convert.ToUInt32(ii)));
        }
      }

      Logger.LogDebugFormat("\r\nSession Namespace Uris:\r\n{0}", builder.ToString());
      Logger.LogInfo("Subscription created successfully.");
    }

    /// <summary>
    /// Rebuilds all monitored items from SubscriptionNodes and SubscriptionEvents. It creates the
    /// subscription on first use, or detaches the old handlers and removes all items on later
    /// calls. With throwOnBadNodes set, it throws UaNodeException before anything is applied on the
    /// server: first for items with BadNodeId, then for any other item whose last call failed.
    /// Otherwise the current values are raised as an initial read, the handlers are reattached and
    /// the items are applied with ApplyChanges.
    /// </summary>
    public void UpdateSubscription(bool throwOnBadNodes)
    {
      Logger.LogDebug("Start updating subscription...");
      if (Session == null)
      {
        Logger.LogError("Cannot update subscription, session is null.");
        return;
      }

      if (Subscription == null)
      {
        CreateSubscription();
      }
      else
      {
        // These handlers are attached again further down, so detaching them here keeps a repeated
        // update from delivering each notification twice.
        Subscription.FastDataChangeCallback -= Subscription_FastDataChanged;
        Subscription.PublishStatusChanged -= Subscription_PublishStatusChanged;
        Subscription.StateChanged -= Subscription_StateChanged;
      }

      // Removes the items from the subscription and detaches each item's notification handler
      // before the registry is cleared. Without the detach, the discarded items could still raise
      // notifications into this connection.
      Subscription.RemoveItems(Subscription.MonitoredItems);
      foreach (var item in MonitoredItems)
      {
        item.MonitoredItem.Notification -= MonitoredItem_NotificationHandler;
      }
      MonitoredItems.Clear();

      if (SubscriptionNodes.Any()) UpdateSubscriptionAddDataItems();
      if (SubscriptionEvents.Any()) UpdateSubscriptionAddEventItems();

      // Items added above were already read once; this retries the data items whose value is still
      // null. ReadValue skips items already marked BadNodeId.
      ReadUnreadMonitoredItems();

      if (throwOnBadNodes)
      {
        List<UaClientMonitoredItem> invalidNodes = MonitoredItems.Where(m => m.CallResult == ServerCallResults.BadNodeId).ToList();
        if (invalidNodes.Count > 0)
          throw new UaNodeException(invalidNodes, ServerCallResults.BadNodeId);

        List<UaClientMonitoredItem> connectionErrorNodes = MonitoredItems.Where(m => !m.IsLastServerCallOK).ToList();
        if (connectionErrorNodes.Count > 0)
          throw new UaNodeException(connectionErrorNodes, ServerCallResults.ConnectionError);
      }

      // Inital read of all nodes
      var changes = MonitoredItems.ToChangeInfos();
      // The initial read is raised before the change handlers are attached and before
      // ApplyChanges, so consumers see the start values before any change notification.
      OpcService.RaiseEAEvents(changes, ReadValueType.InitialRead);

      Subscription.FastDataChangeCallback += new FastDataChangeNotificationEventHandler(Subscription_FastDataChanged);
      Subscription.PublishStatusChanged += new EventHandler(Subscription_PublishStatusChanged);
      Subscription.StateChanged += new SubscriptionStateChangedEventHandler(Subscription_StateChanged);

      OpcService.SendInfoMessage("information", StringTable.STATUS_EVENT_PARM_VALUES_UPDATED, (int)Evtaria.Common.Enums.EMMErrorCode.mmecOK);

      // Sends the pending item additions and removals to the server. The loop that follows only
      // logs items that are in the subscription and sets event item results; items never added are
      // skipped.
      Subscription.ApplyChanges();
      foreach (UaClientMonitoredItem monitoredItem in MonitoredItems)
      {
        if (!Subscription.MonitoredItems.Contains(monitoredItem.MonitoredItem))
        {
          continue;
        }

        if (monitoredItem.SubscriptionNode != null)
        {
          if (monitoredItem.MonitoredItem.Created) Logger.LogDebug($"Data node subscribed: {monitoredItem}, Type: {monitoredItem.GetDataType()}, Deadband: {monitoredItem.SubscriptionNode.Deadband} (type: {monitoredItem.SubscriptionNode.DeadbandType})");
          else Logger.LogError($"Error subscribing node: {monitoredItem}, Type: {monitoredItem.GetDataType()}, Deadband: {monitoredItem.SubscriptionNode.Deadband} (type: {monitoredItem.SubscriptionNode.DeadbandType}), Error: {monitoredItem.MonitoredItem.Status?.Error}, Code: {monitoredItem.MonitoredItem.Status?.Error?.StatusCode}");
        }
        else if (monitoredItem.SubscriptionEvent != null)
        {
          if (monitoredItem.MonitoredItem.Created)
          {
            Logger.LogDebug($"Event node subscribed: {monitoredItem}, Types: {monitoredItem.SubscriptionEvent.EventTypesToString()}");
            // No value is read for an event item, so its creation is its successful server call.
            monitoredItem.CallResult = ServerCallResults.OK;
          }
          else
          {
            Logger.LogError($"Error subscribing event node: {monitoredItem}, Types: {monitoredItem.SubscriptionEvent.EventTypesToString()}, Error: {monitoredItem.MonitoredItem.Status?.Error}, Code: {monitoredItem.MonitoredItem.Status?.Error?.StatusCode}");

            // Only a neutral or OK result is replaced, so a more specific failure recorded
            // earlier, such as ConnectionError, is kept.
            if (monitoredItem.CallResult == ServerCallResults.None || monitoredItem.CallResult == ServerCallResults.OK)
            {
              monitoredItem.CallResult = ServerCallResults.BadNodeId;
            }
          }
        }
      }

      // Asks the server to resend the current condition states for the new event items.
      if (SubscriptionEvents.Any())
        RefreshConditions();

      Logger.LogInfo("Subscription successfully updated.");
    }

    /// <summary>
    /// Creates one data item per configured node. A node id that cannot be resolved is logged and
    /// left null. The item is still registered, but it is never added to the server subscription. A
    /// second configured node with an already registered NodeId gets no item of its own: it is
    /// attached to the existing item's DuplicateSubscriptionNodes, and its change info is produced
    /// from that item. Duplicates are detected only for resolved ids.
    /// </summary>
    public void UpdateSubscriptionAddDataItems()
    {
      Logger.LogDebug("Start adding data items to subscription...");
      if (Session == null)
      {
        Logger.LogError("Cannot update subscription, session is null.");
        return;
      }

      foreach (var subscribedNode in SubscriptionNodes)
      {
        ExpandedNodeId nodeExp = null;
        NodeId nodeId = null;
        try
        {
          nodeExp = subscribedNode.GetExpandedNodeId();
          nodeId = ExpandedNodeId.ToNodeId(nodeExp, Session.NamespaceUris);
          if (nodeId == null)
            throw new ApplicationException("Unknown Node Id");
        }
        catch (Exception ex)
        {
          Logger.LogWarnFormat("Could not parse NodeID '{0}'. Error: {1}", subscribedNode.NodeId, Logger.FormatExceptionLogString(ex));
        }

        if (nodeId != null)
        {
          // Lookup by node id and data-update type, so a data item and an event item on the same
          // node do not count as duplicates.
          var existingItem = MonitoredItems.GetItem(nodeId, MonitoredItemType.DataUpdate);
          if (existingItem != null)
          {
            Logger.LogDebug("Duplicate Node detected: " + subscribedNode.NodeId);
            existingItem.DuplicateSubscriptionNodes.Add(subscribedNode);
            continue;
          }
        }

        var item = new MonitoredItem();
        UaClientMonitoredItem clientItem = new UaClientMonitoredItem { MonitoredItem = item, SubscriptionNode = subscribedNode, Id = nodeId, ExpandedId = nodeExp };

        // Reads each node on first subscription. Functions gets called again in UpdateSubscription.
        if (item.LastValue == null)
          ReadValue(clientItem);

        // The item is registered before its settings are filled in, so failed nodes still appear
        // in ErrorNodes.
        MonitoredItems.Add(clientItem);
        item.StartNodeId = nodeId;
        Logger.LogDebugFormat("-- Subscribing to node: {0}", item.StartNodeId.ToDetailedString());
        // The Value attribute with a StatusValue trigger reports a change of status or value but
        // not a change of timestamp alone.
        item.AttributeId = Attributes.Value;
        item.SamplingInterval = Settings.MonitoredItem.SamplingInterval;
        item.QueueSize = Settings.MonitoredItem.QueueSize;
        item.DiscardOldest = true;
        item.Filter = new DataChangeFilter
        {
          Trigger = DataChangeTrigger.StatusValue,
        };
        // When deadband is not supported for this item, the deadband settings are cleared on the
        // configured node object itself, so later reads of that node's settings also show no
        // deadband.
        if (clientItem.DeadbandSupported() == false)
        {
          subscribedNode.Deadband = null;
          subscribedNode.DeadbandType = (int)DeadbandType.None;
        }

        // An absolute deadband suppresses smaller changes at the server. For example, with
        // Deadband 0.5 and a last reported 10.0, a new value of 10.3 is not reported but 10.6 is.
        if (subscribedNode.Deadband == null)
        {
          ((DataChangeFilter)item.Filter).DeadbandType = (int)DeadbandType.None;
        }
        else
        {
          ((DataChangeFilter)item.Filter).DeadbandType = (int)DeadbandType.Absolute;
          ((DataChangeFilter)item.Filter).DeadbandValue = subscribedNode.Deadband.Value;
        }

        item.Notification += new MonitoredItemNotificationEventHandler(MonitoredItem_NotificationHandler);

        // Only items with a resolved id and a successful initial read go to the server; the rest
        // stay in the registry as error nodes.
        if (clientItem.IsLastServerCallOK && nodeId != null)
        {
          Subscription.AddItem(item);
          Logger.LogDebugFormat("Add node '{0}' to subscription.", subscribedNode.NodeId);
        }
      }

      Logger.LogDebug($"{MonitoredItems.Count} Monitored Items added.");
    }

    /// <summary>
    /// The tree is rebuilt when nothing is cached or a refresh is asked for; the lock keeps the
    /// notification handler from reading a half-built replacement.
    /// </summary>
    private UaTypeTree GetEventTypesTree(bool refresh)
    {
      lock (_EventTypesTreeLock)
      {
        if (_EventTypesTree == null | refresh)
          _EventTypesTree = GetTypeTree(ObjectTypeIds.BaseEventType);
        return _EventTypesTree;
      }
    }

    /// <summary>
    /// Creates one event item per configured event source. Each item gets select clauses taken from
    /// an event type hierarchy and, when event types are configured, a where clause limited to
    /// those types. Every source is registered in MonitoredItems, but only sources with a resolved
    /// node id are added to the subscription.
    /// </summary>
    public void UpdateSubscriptionAddEventItems()
    {
      Logger.LogDebug("Start adding event items to subscription...");
      if (Session == null)
      {
        Logger.LogError("Cannot update subscription, session is null.");
        return;
      }

      if (!SubscriptionEvents.Any())
      {
        return;
      }

      // The type tree is refreshed on each rebuild, so event types added on the server since the
      // last rebuild can be found.
      UaTypeTree eventTypesTree = GetEventTypesTree(true);

      foreach (var subscribedEvent in SubscriptionEvents)
      {
        ExpandedNodeId eventExpNodeId = null;
        NodeId l_EventNodeId = null;
        try
        {
          eventExpNodeId = subscribedEvent.GetExpandedNodeId();
          l_EventNodeId = ExpandedNodeId.ToNodeId(eventExpNodeId, Session.NamespaceUris);
          if (l_EventNodeId == null)
            throw new ApplicationException("Unknown Node Id");
        }
        catch (Exception ex)
        {
          Logger.LogWarnFormat("Could not parse NodeID '{0}'. Error: {1}", subscribedEvent.NodeId, Logger.FormatExceptionLogString(ex));
        }

        var item = new MonitoredItem();
        var clientItem = new UaClientMonitoredItem { MonitoredItem = item, SubscriptionEvent = subscribedEvent, Id = l_EventNodeId, ExpandedId = eventExpNodeId };
        MonitoredItems.Add(clientItem);

        item.StartNodeId = l_EventNodeId;
        Logger.LogDebugFormat("-- Subscribing to node: {0}", item.StartNodeId.ToDetailedString());
        item.AttributeId = Attributes.EventNotifier;
        item.SamplingInterval = Settings.MonitoredItem.SamplingInterval;
        item.QueueSize = Settings.MonitoredItem.QueueSize;
        item.DiscardOldest = true;

        // With no configured types, BaseEventType is used to pick the select fields, and no where
        // clause is built further down.
        List<string> eventSelectList = (subscribedEvent.EventTypes?.Any() == true) ? subscribedEvent.EventTypes.Distinct().ToList() : new List<string>() { "BaseEventType" };

        List<string> eventFieldsSelectList = (subscribedEvent.EventFields?.Any() == true) ? subscribedEvent.EventFields.Distinct().ToList() : new List<string>();

        // get all fields of all event types
        List<UaType> eventTypeHierarchies = new List<UaType>();
        // Holds the longest hierarchy found among the configured types; it alone supplies the
        // select clauses. For example, types with hierarchies of 3 and 5 entries use the 5-entry
        // one, and on a tie the earlier type is kept because the comparison is strict.
        List<UaType> eventTypeHierarchy = null;
        string selectedEventType = null;
        foreach (string eventTypeString in eventSelectList)
        {
          // An exact lookup is tried first, then a lookup that ignores the namespace.
          var hierarchy = eventTypesTree.GetTypeHierarchyFor(eventTypeString);
          if (hierarchy == null)
          {
            hierarchy = eventTypesTree.GetTypeHierarchyFor(eventTypeString, true);
            UaLogger.LogEventTypeHierarchy(this, nameof(UpdateSubscriptionAddEventItems), eventTypeString + "(Ignore NS)", hierarchy);
          }
          else
          {
            UaLogger.LogEventTypeHierarchy(this, nameof(UpdateSubscriptionAddEventItems), eventTypeString, hierarchy);
          }

          if (hierarchy == null)
          {
            Logger.LogWarn("Could not find event types hierarchy for " + eventTypeString + ".");
            continue;
          }

          // The first entry of each found hierarchy is collected for the where clause, so every
          // configured type that was found takes part in the filter, not only the selected one.
          eventTypeHierarchies.Add(hierarchy.First());

          if (eventTypeHierarchy == null || hierarchy.Count > eventTypeHierarchy.Count)
          {
            eventTypeHierarchy = hierarchy;
            selectedEventType = eventTypeString;
          }
        }

        // If none of the types were found, the item stays registered as BadNodeId, without a
        // filter, and is not added to the subscription.
        if (eventTypeHierarchy == null)
        {
          Logger.LogError("No one of the event types found: " + string.Join(",", eventSelectList) + ".");
          clientItem.CallResult = ServerCallResults.BadNodeId;
          continue;
        }

        Logger.LogInfo("Using Type hierarchy of event type: " + selectedEventType + ".");

        SimpleAttributeOperandCollection selectClauses = new SimpleAttributeOperandCollection();
        List<string> eventFieldClauses = new List<string>();

        // Every variable property path of each type in the chosen hierarchy becomes a select
        // clause. When fields are configured, only paths that match them are kept, with slashes
        // trimmed and case ignored, so "/Severity" matches "Severity".
        foreach (UaType eventType in eventTypeHierarchy)
        {
          var paths = eventType.GetPropertiesBrowsePaths(NodeClass.Variable, true);

          foreach (var path in paths)
          {
            var strPath = path.ToStringPath().Trim('/');

            if (eventFieldsSelectList.Any() && !eventFieldsSelectList.Any(f => f.Trim('/').Equals(strPath, StringComparison.OrdinalIgnoreCase)))
            {
              Logger.LogWarn(this, nameof(UpdateSubscriptionAddEventItems), "", "Skipping field to select: " + strPath + "...");
              continue;
            }

            Logger.LogDebug(this, nameof(UpdateSubscriptionAddEventItems), "", "Adding field to select: " + strPath + "...");

            eventFieldClauses.Add(strPath);
            selectClauses.Add(new SimpleAttributeOperand(eventType.NodeId, path));
          }
        }

        if (subscribedEvent.EventFields?.Any() != true)
        {
          // add all event fields of selected event type hierarchy to event node for later retrieval
          subscribedEvent.EventFields = eventFieldClauses;
          // The stored field list is non-empty, so if this same object is used in a later rebuild,
          // it then limits the select clauses as if it had been configured.
          OpcService.OnEventInfoUpdated(subscribedEvent);
        }

        ContentFilter eventFilter = new ContentFilter();

        // apply the event type filter to the where clause of the event filter if at least one event type is defined
        if (subscribedEvent.EventTypes?.Any() == true)
        {
          // Each type adds an OfType element, and the elements are chained with Or. For types A, B
          // and C the elements are OfType(A), OfType(B), Or(A,B), OfType(C), Or(previous Or, C);
          // the last Or combines them all.
          ContentFilterElement firstEventElement = null;

          foreach (UaType eventType in eventTypeHierarchies)
          {
            LiteralOperand eventTypeOperand = new LiteralOperand { Value = new Variant(eventType.NodeId) };
            ContentFilterElement childEventElement = eventFilter.Push(FilterOperator.OfType, eventTypeOperand);
            if (firstEventElement == null) firstEventElement = childEventElement;
            else firstEventElement = eventFilter.Push(FilterOperator.Or, firstEventElement, childEventElement);
          }
        }

        item.Filter = new EventFilter
        {
          SelectClauses = selectClauses,
          WhereClause = eventFilter
        };

        item.Notification += new MonitoredItemNotificationEventHandler(MonitoredItem_NotificationHandler);

        if (l_EventNodeId != null)
        {
          Subscription.AddItem(item);
          Logger.LogDebugFormat("Add event node '{0}' to subscription.", subscribedEvent.NodeId);
        }
      }

      // The count logged is the number of configured event sources, not the number of items added
      // to the server subscription.
      Logger.LogDebug($"{SubscriptionEvents.Count} Monitored Items added.");
    }

    /// <summary>
    /// Replaces a namespace given as a plain unsigned index with the URI at that index in the
    /// session's table, and keeps the old value in OldNameSpace. With NumberStyles.None, "2" is
    /// replaced but " 2", "+2" or "ns=2" are left as they are. An index outside the table throws
    /// inside the try, so the value is left unchanged. After a replacement the value is a URI, so
    /// calling this again does not change it.
    /// </summary>
    public void UpdateNamespaces(SubscriptionParameterConfig[] subscriptionParameters)
    {
      if (Session?.NamespaceUris != null)
      {
        foreach (SubscriptionParameterConfig spc in subscriptionParameters)
        {
          uint idx;
          if (uint.TryParse(spc.NameSpace, NumberStyles.None, CultureInfo.InvariantCulture, out idx))
          {
            string ser = null;
            try
            {
              ser = Session.NamespaceUris.GetString(idx);
            }
            catch
            {
            }

            if (!string.IsNullOrEmpty(ser))
            {
              spc.OldNameSpace = spc.NameSpace;
              spc.NameSpace = ser;
            }
          }
        }
      }
    }

    /// <summary>
    /// Works from the notifications buffered by MonitoredItem_NotificationHandler rather than from
    /// the dataChangeNotification argument. The buffer is copied and cleared first, so
    /// notifications buffered after the copy wait for the next callback. For example, with items A,
    /// B and C and notifications for A (changed) and B (same string value), the raised list has A
    /// changed, B unchanged and C added from its last value.
    /// </summary>
    void Subscription_FastDataChanged(Subscription subscription, DataChangeNotification dataChangeNotification, IList<string> target)
    {
      Logger.LogDebug("Data change notification received.");

      if (PublishedNotifications == null || PublishedNotifications.Count() == 0)
      {
        Logger.LogDebug("No data changes available.");
        return;
      }

      var itemChanges = new List<MonitoredItemDataChange>(PublishedNotifications.DataChanges);
      PublishedNotifications.Clear();

      List<UaNodeChangeInfo> nodeChanges = new List<UaNodeChangeInfo>();

      List<UaClientMonitoredItem> monitoredItemsNotChanged = new List<UaClientMonitoredItem>(MonitoredItems);
      foreach (var itemChange in itemChanges)
      {
        var nodeId = itemChange.MonitoredItem.StartNodeId;
        var newValue = itemChange.Notification.Value;

        UaClientMonitoredItem monitoredItem = MonitoredItems.GetItem(nodeId, MonitoredItemType.DataUpdate);
        if (monitoredItem == null)
        {
          continue;
        }

        // OldValue and Value both start as the stored value; Value is replaced only when the
        // comparison reports a change.
        var nodeInfo = new UaNodeChangeInfo { NodeId = nodeId, OldValue = monitoredItem.LastValue, Value = monitoredItem.LastValue, SubscriptionNode = monitoredItem.SubscriptionNode };
        nodeInfo.ValueChanged = UpdateMonitoredItemValue(monitoredItem, newValue);
        if (nodeInfo.ValueChanged)
        {
          Logger.LogDebugFormat("Changed: " + UaExtensions.ToDebugString(newValue, nodeId));
          nodeInfo.Value = newValue;
        }
        else
        {
          Logger.LogDebugFormat("Not changed: " + UaExtensions.ToDebugString(newValue, nodeId));
        }

        // Adds one change info for the item and one for each duplicate configured node that shares
        // it.
        nodeChanges.AddWithDuplicates(nodeInfo, monitoredItem.DuplicateSubscriptionNodes);
        monitoredItemsNotChanged.Remove(monitoredItem);
      }

      // When nothing changed, no event is raised at all. The buffer has already been cleared, so
      // these notifications are dropped.
      if (!nodeChanges.Any(nv => nv.ValueChanged == true))
      {
        Logger.LogDebug("No event generated because no values have changed.");
        return;
      }

      // Registered items that got no notification in this batch are added with their stored
      // values, so the raised list covers every registered item.
      nodeChanges.AddRange(monitoredItemsNotChanged.ToChangeInfos());

      OpcService.RaiseEAEvents(nodeChanges, ReadValueType.ValueChanged);
    }

    void Subscription_StateChanged(Subscription subscription, SubscriptionStateChangedEventArgs e)
    {
      Logger.LogDebug($"**Subscription state changed: {e.Status}");
    }

    /// <summary>
    /// Logs only when publishing has stopped or is disabled; other status changes are not logged.
    /// </summary>
    void Subscription_PublishStatusChanged(object sender, EventArgs e)
    {
      string status = $"PublishingStopped: {Subscription.PublishingStopped}, PublishingEnabled: {Subscription.PublishingEnabled}.";
      if (Subscription.PublishingStopped || !Subscription.PublishingEnabled)
        Logger.LogDebug($"**Subscription publish status changed: {status}");
    }

    /// <summary>
    /// Resolves the node id against the session's namespace table; without a session there is no
    /// table, so this throws.
    /// </summary>
    internal NodeId GetNodeId(OpcUaSubscriptionParameterInfo subscribedNode)
    {
      if (Session == null) throw new InvalidOperationException("Session is null");

      return subscribedNode.GetNodeId(Session.NamespaceUris);
    }

    /// <summary>
    /// Runs a server action and maps any exception to a ServerCallResults value. A BadNodeIdUnknown
    /// status returns BadNodeId at once: it is never rethrown, even when bThrowException is set,
    /// and the full error log is skipped. Codes in the first case group give ConnectionError and
    /// tear the connection down, codes in the second group give Timeout, and every other exception
    /// gives UnknownError. With bThrowException the original exception is rethrown before the
    /// teardown step.
    /// </summary>
    private ServerCallResults PerformServerCall(string strOperation, Action action, NodeId nodeId = null, bool bThrowException = false)
    {
      try
      {
        Logger.LogDebugFormat("Performing {0}", strOperation);

        action();

        return ServerCallResults.OK;
      }
      catch (Exception operationException)
      {
        string str;
        ServerCallResults result = ServerCallResults.UnknownError;
        bool reinitNeeded = false;

        if (operationException is Opc.Ua.ServiceResultException)
        {
          var ex = operationException as Opc.Ua.ServiceResultException;

          if (ex.StatusCode == Opc.Ua.StatusCodes.BadNodeIdUnknown)
          {
            Logger.LogErrorFormat(string.Format("Server does not recognize node '{0}'", nodeId));
            return ServerCallResults.BadNodeId;
          }

          var message = new StringBuilder();

          switch (ex.StatusCode)
          {
            case 0x80250000u:
            case 0x80820000u:
            case 0x80AE0000u:
              {
                reinitNeeded = true;
                result = ServerCallResults.ConnectionError;

                message.AppendLine("Connection error. Connector will be reinitialized. Details:");
                break;
              }
            case 0x00AA0000u:
            case 0x800A0000u:
            case 0x80850000u:
              {
                result = ServerCallResults.Timeout;
                break;
              }
            default:
              {
                message.AppendLine("General error:");
                break;
              }
          }

          message.AppendFormat("\tStatusCode: {0} ({1})\r\n", ex.StatusCode, Opc.Ua.StatusCodes.GetBrowseName(ex.StatusCode));

          if (!string.IsNullOrEmpty(ex.AdditionalInfo))
            message.AppendFormat("\tAdditionalInfo: {0}\r\n", ex.AdditionalInfo);

          str = message.ToString();
        }
        else
        {
          str = "General non-service error.";
        }

        var logmessage = new StringBuilder();
        logmessage.AppendFormat("Error performing {0}. ", strOperation);
        logmessage.AppendFormat("{0}\r\n", str);
        logmessage.AppendLine(Logger.FormatExceptionLogString(operationException));
        Logger.LogError(logmessage.ToString());

        if (bThrowException)
          throw operationException;

        // Drops the subscription and session; the caller gets ConnectionError and needs a new
        // session before the next update.
        if (reinitNeeded)
          Uninitialize();

        return result;
      }
    }

    /// <summary>
    /// Retries only data items; event items carry no value and are skipped.
    /// </summary>
    private void ReadUnreadMonitoredItems()
    {
      var dataItems = MonitoredItems.Where(i => i.SubscriptionNode != null).ToList();
      foreach (var item in dataItems)
      {
        if (item.LastValue == null)
          ReadValue(item);
      }
    }

    /// <summary>
    /// Reads the current value of a data item unless it is already marked BadNodeId. The result and
    /// the value are stored even when the read fails, so a failed read leaves LastValue null. A
    /// successful call that returns no value, or a value without a type or of type Null, is turned
    /// into BadNodeId, so such nodes are treated as invalid rather than connected.
    /// </summary>
    private void ReadValue(UaClientMonitoredItem item)
    {
      if (item.CallResult == ServerCallResults.None || item.CallResult != ServerCallResults.BadNodeId)
      {
        DataValue value = null;

        ServerCallResults resultCall = ServerCallResults.None;
        resultCall = PerformServerCall(nameof(ReadValue), () =>
          {
            value = Session.ReadValue(item.Id);
          },
          nodeId: item.Id ?? item.SubscriptionNode?.NodeId);

        item.CallResult = resultCall;
        item.LastValue = value;

        if (value == null)
        {
          Logger.LogWarn($"No Value for {item} retrieved, CallResult: {resultCall}.");
          if (resultCall == ServerCallResults.OK)
          {
            Logger.LogWarn($"No Value retrieved, but positive call result. Changing CallResult to {ServerCallResults.BadNodeId}.");
            item.CallResult = ServerCallResults.BadNodeId;
          }
        }
        else
        {
          Logger.LogDebug($"Value read: {value.ToDebugString(item.Id)}, CallResult: {resultCall}");

          if (value.WrappedValue.TypeInfo == null || value.WrappedValue.TypeInfo.BuiltInType == BuiltInType.Null)
          {
            Logger.LogWarn($"No valid Value type for {item.Id} retrieved, CallResult: {resultCall}.");
            if (resultCall == ServerCallResults.OK)
            {
              Logger.LogWarn($"No valid Value type retrieved, but positive call result. Changing CallResult to {ServerCallResults.BadNodeId}.");
              item.CallResult = ServerCallResults.BadNodeId;
            }
          }
        }
      }
    }

    /// <summary>
    /// Compares the string forms returned by GetStringValue. A notification with the same string
    /// form as the stored value counts as unchanged and leaves LastValue as it is. Any notification
    /// marks the item's connection as OK, whether the value changed or not.
    /// </summary>
    private bool UpdateMonitoredItemValue(UaClientMonitoredItem monitoredItem, DataValue value)
    {
      if (monitoredItem == null)
      {
        return false;
      }

      monitoredItem.CallResult = ServerCallResults.OK; // received a value notification => connection is ok.

      if (value.GetStringValue() != monitoredItem.LastValue.GetStringValue())
      {
        Logger.LogDebugFormat("Last Value: " + monitoredItem.LastValue.ToDebugString(monitoredItem.Id));
        Logger.LogDebugFormat("New Value: " + value.ToDebugString(monitoredItem.Id));

        monitoredItem.LastValue = value;

        return true;
      }

      // no change
      return false;
    }

    /// <summary>
    /// Three notification kinds are handled. For event items, each select clause lines up by index
    /// with EventFields; each field is decoded and stored under the clause's string form, and the
    /// event is raised directly. For data items, the notification is only buffered for
    /// Subscription_FastDataChanged. Anything else is logged as unsupported.
    /// </summary>
    private void MonitoredItem_NotificationHandler(MonitoredItem monitoredItem, MonitoredItemNotificationEventArgs args)
    {
      EventFilter filter = (monitoredItem.Filter as EventFilter);
      EventFieldList eventData;
      if (filter != null && (eventData = (args.NotificationValue as EventFieldList)) != null)
      {
        StringBuilder eventDataString = new StringBuilder();
        Dictionary<string, object> values = new Dictionary<string, object>();

        for (int i = 0; i < filter.SelectClauses.Count; i++)
        {
          var selectClause = filter.SelectClauses[i];
          var eventFieldName = selectClause.ToString();

          // Index i of the select clauses and of EventFields refer to the same field, because the
          // server returns fields in select-clause order.
          var eventFieldValue = eventData.EventFields[i];
          object value = eventFieldValue.DecodeFieldValue(eventFieldName, Logger);

          values[eventFieldName] = value;

          if (value != null)
          {
            eventDataString.Append($"{eventFieldName} = {value ?? "null"}");
            if (eventFieldValue.TypeInfo.BuiltInType != BuiltInType.Null)
              eventDataString.Append($" ({eventFieldValue.TypeInfo})");
            if (value != null)
              eventDataString.Append($" ({value.GetType()})");

            eventDataString.AppendLine();
          }
        }

        // Looks the item up in the registry, which UpdateSubscription may have rebuilt since the
        // notification was queued.
        var mi = MonitoredItems.GetItem(monitoredItem);
        if (mi == null)
        {
          Logger.LogError($"Monitored Event Item {monitoredItem.StartNodeId} not found in buffer.");
        }
        else
        {
          // Refresh start and end markers only bracket a condition refresh and carry no alarm
          // data, so they are not raised.
          if (values.TryGetValue("/EventType", out object value2) && value2 is NodeId)
          {
            var et = (NodeId)value2;

            if (et == ObjectTypeIds.RefreshStartEventType || et == ObjectTypeIds.RefreshEndEventType)
            {
              return;
            }

            // Uses the cached tree without rebuilding it; it is rebuilt only while event items are
            // added.
            UaTypeTree etTree = GetEventTypesTree(false);

            UaType etType = etTree.FindType(et);
            if (etType != null)
            {
              // A readable type name is added under "EventTypeName" when the type is known from
              // the cached tree.
              values["EventTypeName"] = etType.Name;
              Logger.LogDebug($"Event notification of type {etType.Name} received.");
            }
            else
            {
              Logger.LogDebug($"Event notification of type {et} received.");
            }
          }

          Logger.LogDebug($"Monitored Event Item {monitoredItem.StartNodeId} received with {filter.SelectClauses.Count} fields, fields with values: \r\n{eventDataString.ToString()}");
          OpcService.RaiseEAEvent(mi.SubscriptionEvent, values);
        }
      }
      else if (args.NotificationValue is MonitoredItemNotification notification)
      {
        // The buffer is created on first use and is emptied by Subscription_FastDataChanged.
        if (PublishedNotifications == null) PublishedNotifications = new PublishedNotifications();
        MonitoredItemDataChange itemDataChange = new MonitoredItemDataChange { MonitoredItem = monitoredItem, Args = args, Notification = notification };
        PublishedNotifications.AddDataChange(itemDataChange);
      }
      else
      {
        Logger.LogError($"Unsupported Monitored Item Notification received of type {args.NotificationValue.GetType()}");
        return;
      }
    }

    /// <summary>
    /// Calls ConditionRefresh for this connection's subscription id, so the server resends current
    /// condition states as events. Failures are only logged, so the subscription update still
    /// completes.
    /// </summary>
    private void RefreshConditions()
    {
      try
      {
        Logger.LogInfo("Refreshing conditions...");

        if (Session == null) throw new InvalidOperationException("Session is not initialized");
        if (Subscription == null) throw new InvalidOperationException("Subscription is not initialized");

        IList<object> outputArguments = Session.Call(
            ObjectTypeIds.ConditionType,
            MethodIds.ConditionType_ConditionRefresh,
            Subscription.Id);
      }
      catch (Exception ex)
      {
        Logger.LogError("Error refreshing conditions: " + Logger.FormatExceptionLogString(ex));
      }
    }

    /// <summary>
    /// Calls the Acknowledge method on the condition node for the given event id and comment. The
    /// event id is logged as hex, and errors are logged, not thrown.
    /// </summary>
    private void AcknowledgeAlert(NodeId alertNode, byte[] eventId, string comment)
    {
      try
      {
        Logger.LogInfo("Acknowledging alert with id " + Converter.BytesToHex(eventId, true) + "...");

        if (Session == null) throw new InvalidOperationException("Session is not initialized");

        IList<object> outputArguments = Session.Call(
            alertNode,
            MethodIds.AcknowledgeableConditionType_Acknowledge,
            eventId,
            comment);
      }
      catch (Exception ex)
      {
        Logger.LogError("Error acknowledging alert with id " + Converter.BytesToHex(eventId, true) + ": " + Logger.FormatExceptionLogString(ex));
      }
    }

    /// <summary>
    /// Calls the Confirm method with the same event id and comment rules as AcknowledgeAlert;
    /// errors are logged, not thrown.
    /// </summary>
    private void ConfirmAlert(NodeId conditionNode, byte[] eventId, string comment)
    {
      try
      {
        Logger.LogInfo("Confirming alert with id " + Converter.BytesToHex(eventId, true) + "...");

        if (Session == null) throw new InvalidOperationException("Session is not initialized");

        IList<object> outputArguments = Session.Call(
            conditionNode,
            MethodIds.AcknowledgeableConditionType_Confirm,
            eventId,
            comment);
      }
      catch (Exception ex)
      {
        Logger.LogError("Error confirming alert with id " + Converter.BytesToHex(eventId, true) + ": " + Logger.FormatExceptionLogString(ex));
      }
    }

    /// <summary>
    /// Adds a comment to a condition event through the AddComment method; errors are logged, not
    /// thrown.
    /// </summary>
    private void AnnotateCondition(NodeId conditionNode, byte[] eventId, string comment)
    {
      try
      {
        Logger.LogInfo("Annotating condition event with id " + Converter.BytesToHex(eventId, true) + "...");

        if (Session == null) throw new InvalidOperationException("Session is not initialized");

        IList<object> outputArguments = Session.Call(
            conditionNode,
            MethodIds.ConditionType_AddComment,
            eventId,
            comment);
      }
      catch (Exception ex)
      {
        Logger.LogError("Error annotating condition event with id " + Converter.BytesToHex(eventId, true) + ": " + Logger.FormatExceptionLogString(ex));
      }
    }


    /// <summary>
    /// Describes an Object or Variable node. It resolves the node id (parse errors are wrapped in
    /// InvalidOperationException), checks the node class and, when ObjectType is empty, fills it
    /// from the browse name. A Variable node lists itself as a property. Its references are then
    /// browsed: type-definition references set DefinitionHierarchy, and if there are several the
    /// last one is kept. Every other reference is read recursively into Properties.
    /// </summary>
    internal UaObjectDetails GetObjectDetails(Evtaria.Models.Opc.OpcUaObjectInfo objectInfo)
    {
      ExpandedNodeId expandedNodeId;
      NodeId nodeId;

      try
      {
        expandedNodeId = UaExtensions.GetExpandedNodeId(objectInfo.Namespace, objectInfo.NodeId, objectInfo.NodeIdType);
        nodeId = ExpandedNodeId.ToNodeId(expandedNodeId, Session.NamespaceUris);
      }
      catch (Exception ex)
      {
        throw new InvalidOperationException("Could not parse NodeID '" + objectInfo.NodeId + "'", ex);
      }

      var existingNode = Session.ReadNode(nodeId);
      if (existingNode == null)
        throw new InvalidOperationException($"Object with nodeId {nodeId} not found in Server.");

      if (existingNode.NodeClass != NodeClass.Object && existingNode.NodeClass != NodeClass.Variable)
        throw new InvalidOperationException($"Node with nodeId {nodeId} is not an Object or Variable. It is a {existingNode.NodeClass}.");

      if (string.IsNullOrEmpty(objectInfo.ObjectType))
      {
        objectInfo.ObjectType = existingNode.BrowseName.Name;
      }

      Logger.LogDebug(this, nameof(GetObjectDetails), "", $"Node info {nodeId} of type {existingNode.BrowseName.Name} from OPC loaded.");

      uint nsIdx;
      // A numeric configured namespace makes every property namespace an index string; otherwise
      // the namespace URIs are used.
      bool useNamespaceIndex = uint.TryParse(objectInfo.Namespace, out nsIdx);
      UaObjectDetails objDetails = new UaObjectDetails(objectInfo);

      if (existingNode.NodeClass == NodeClass.Variable)
      {
        Logger.LogDebug(this, nameof(GetObjectDetails), "", "Node is a variable.");
        objDetails.Properties.Add(new UaPropertyDetails
        {
          Name = existingNode.BrowseName.Name,
          Namespace = useNamespaceIndex ? existingNode.NodeId.NamespaceIndex.ToString() : Session.NamespaceUris.GetString((uint)existingNode.NodeId.NamespaceIndex),
          NodeId = existingNode.NodeId.Identifier.ToString(),
          NodeIdType = (int)existingNode.NodeId.IdType,
          ValueType = GetValueType(existingNode.NodeId)
        });
      }

      Browser browser = new Browser(Session);
      var references = browser.Browse(nodeId);
      foreach (var reference in references)
      {
        if (reference.NodeClass == NodeClass.ObjectType || reference.NodeClass == NodeClass.VariableType)
        {
          objDetails.DefinitionHierarchy = GetDefinitionHierarchy(reference);
          if (objDetails.DefinitionHierarchy == null)
            Logger.LogWarn(this, nameof(GetObjectDetails), "", "No definition hierarchy loaded.");

          continue;
        }

        ReadObjectProperties(objectInfo.NodeId, objectInfo.ObjectKey, objDetails.Properties, browser, reference, useNamespaceIndex);
      }

      return objDetails;
    }

    /// <summary>
    /// Derives a property name from the node identifier. With objectKey "Pump3", identifier
    /// "Plant.Pump3.Speed" becomes "Plant.{ObjectKey}.Speed". At layer 1 with parent "Motor",
    /// "Pump3.Motor.Temp" becomes "{ObjectKey}.Temp". Without a key match, an identifier starting
    /// with the root and a separator loses that prefix: root "Tank" and "Tank/Level" give "Level".
    /// Otherwise the parent name is joined with a dot, for example "Valve.Open", or the plain
    /// browse name is returned.
    /// </summary>
    private string CreateObjectPropertyName(string rootNodeId, string objectKey, ReferenceDescription reference, string parentName, int layer)
    {
      string nodeIdentifier = reference.NodeId.Identifier.ToString();
      string propertyName = reference.BrowseName.Name;

      if (!string.IsNullOrEmpty(objectKey))
      {
        if (nodeIdentifier.Contains(objectKey))
        {
          propertyName = nodeIdentifier.Replace(objectKey, "{ObjectKey}");

          if (!string.IsNullOrEmpty(parentName) && layer == 1)
          {
            foreach (var c in ObjectPropertySeparators)
            {
              if (propertyName.Contains(c + parentName + c))
                return propertyName.Replace(c + parentName + c, c.ToString());
            }
          }

          return propertyName;
        }
      }

      foreach (var c in ObjectPropertySeparators)
      {
        if (nodeIdentifier.StartsWith(rootNodeId + c))
        {
          // The extra 1 skips the separator character after the root identifier.
          return nodeIdentifier.Substring(rootNodeId.Length + 1);
        }

        if (!string.IsNullOrEmpty(parentName))
        {
          if (nodeIdentifier.StartsWith(rootNodeId + c + parentName + c))
            return nodeIdentifier.Substring(rootNodeId.Length + 1 + parentName.Length + 1);
        }
      }

      if (!string.IsNullOrEmpty(parentName))
      {
        return parentName + "." + propertyName;
      }

      return propertyName;
    }

    /// <summary>
    /// Separators are tried in this order, so a '.' match wins over '/' and ':'.
    /// </summary>
    private static readonly char[] ObjectPropertySeparators = new[] { '.', '/', ':' };

    /// <summary>
    /// Adds a Variable or Object node as a property and then recurses into its references. A node
    /// whose identifier or derived name is already present ends that branch, which also stops
    /// endless recursion when browsing reaches a node again. Other node classes are ignored
    /// together with everything below them.
    /// </summary>
    private void ReadObjectProperties(string rootNodeId, string objectKey, List<UaPropertyDetails> properties, Browser browser, ReferenceDescription reference, bool useNamespaceIndex, UaPropertyDetails parent = null, int layer = 0)
    {
      string nodeIdentifier = reference.NodeId.Identifier.ToString();
      string propertyName = CreateObjectPropertyName(rootNodeId, objectKey, reference, parent?.Name, layer);

      Logger.LogDebug(this, nameof(ReadObjectProperties), "", "Reading properties for node " + nodeIdentifier + ", name " + propertyName + "...");

      if (reference.NodeClass == NodeClass.Variable || reference.NodeClass == NodeClass.Object)
      {
        if (properties.Any(p => p.NodeId == nodeIdentifier || p.Name == propertyName))
        {
          Logger.LogDebug(this, nameof(ReadObjectProperties), "", "Duplicate node " + nodeIdentifier + ", name " + propertyName + "...");
          return;
        }

        UaPropertyDetails property = new UaPropertyDetails
        {
          Name = propertyName,
          Namespace = useNamespaceIndex ? reference.NodeId.NamespaceIndex.ToString() : Session.NamespaceUris.GetString((uint)reference.NodeId.NamespaceIndex),
          NodeId = nodeIdentifier,
          NodeIdType = (int)reference.NodeId.IdType,
          ValueType = BuiltInType.Null,
          Parent = parent
        };

        if (reference.NodeClass == NodeClass.Variable)
        {
          // Only variables carry a value, so objects keep BuiltInType.Null.
          property.ValueType = GetValueType(reference.NodeId);
        }

        properties.Add(property);

        NodeId nodeId = ExpandedNodeId.ToNodeId(reference.NodeId, Session.NamespaceUris);

        var references = browser.Browse(nodeId);
        foreach (var refitem in references)
        {
          if (refitem.NodeClass == NodeClass.ObjectType || refitem.NodeClass == NodeClass.VariableType)
          {
            property.DefinitionHierarchy = GetDefinitionHierarchy(refitem);
          }
          else
          {
            // Each child is read one layer below this node, so all siblings share the same layer.
            ReadObjectProperties(rootNodeId, objectKey, properties, browser, refitem, useNamespaceIndex, property, layer + 1);
          }
        }
      }
    }

    /// <summary>
    /// Reads the node's value only to learn its built-in type; a missing value or a read error
    /// gives BuiltInType.Null.
    /// </summary>
    private BuiltInType GetValueType(ExpandedNodeId nodeId)
    {
      try
      {
        var value = Session.ReadValue(ExpandedNodeId.ToNodeId(nodeId, Session.NamespaceUris));
        return value?.WrappedValue.TypeInfo?.BuiltInType ?? BuiltInType.Null;
      }
      catch (Exception ex)
      {
        Logger.LogWarnFormat("Could not read value type of '{0}'. Error: {1}", nodeId, Logger.FormatExceptionLogString(ex));
        return BuiltInType.Null;
      }
    }

    /// <summary>
    /// Starts with the type's own browse name and appends the name of each supertype found in the
    /// session's type tree. For example, a custom object type gives its own name followed by its
    /// supertypes' names. Any read error returns null instead of a partial list.
    /// </summary>
    private List<string> GetDefinitionHierarchy(ReferenceDescription reference)
    {
      if (reference.NodeClass != NodeClass.ObjectType && reference.NodeClass != NodeClass.VariableType) return null;

      var hierarchy = new List<string>() { reference.BrowseName.Name };

      try
      {
        NodeId typeId = ExpandedNodeId.ToNodeId(reference.NodeId, Session.NamespaceUris);

        while (typeId != null || typeId.IsNullNodeId)
        {
          typeId = Session.TypeTree.FindSuperType(typeId);
          if (typeId == null || typeId.IsNullNodeId)
            break;

          var node = Session.ReadNode(typeId);
          hierarchy.Add(node.BrowseName.Name);
        }

        return hierarchy;
      }
      catch (Exception ex)
      {
        Logger.LogWarnFormat("Could not read node type of '{0}'. Error: {1}", reference.BrowseName, Logger.FormatExceptionLogString(ex));
        return null;
      }
    }

    /// <summary>
    /// Type nodes reference their modelling rules, which are not properties, so GetTypeTree skips
    /// them.
    /// </summary>
    private static readonly NodeId[] GetTypeTreeIgnoreObjects =
        new NodeId[]{
            ObjectIds.ModellingRule_Mandatory,
            ObjectIds.ModellingRule_Optional
        };

    /// <summary>
    /// Builds a tree for a type node. Each referenced node that is neither a modelling rule nor an
    /// ObjectType/VariableType becomes a property subtree, built without subtypes. With
    /// withSubTypes, every subtype that the session's type tree knows about is added recursively.
    /// An exception while reading any reference makes this node return null, and the caller then
    /// leaves it out of its Properties or SubTypes.
    /// </summary>
    private UaTypeTree GetTypeTree(NodeId nodeId, bool withSubTypes = true)
    {
      if (nodeId == null || nodeId.IsNullNodeId) return null;

      var node = Session.ReadNode(nodeId);
      if (node == null)
        throw new InvalidOperationException($"Object type with nodeId {nodeId} not found in Server.");

      UaTypeTree result = new UaTypeTree();
      result.Name = node.BrowseName;
      result.NodeId = nodeId;
      result.NodeClass = node.NodeClass;

      Browser browser = new Browser(Session);

      var references = browser.Browse(nodeId);
      foreach (var reference in references)
      {
        try
        {
          NodeId nodeIdProp = ExpandedNodeId.ToNodeId(reference.NodeId, Session.NamespaceUris);

          if (GetTypeTreeIgnoreObjects.Contains(nodeIdProp))
          {
            continue;
          }

          // Type nodes are skipped here; subtypes are collected only through FindSubTypes below.
          if (reference.NodeClass == NodeClass.ObjectType || reference.NodeClass == NodeClass.VariableType)
          {
            continue;
          }

          var refResult = GetTypeTree(nodeIdProp, false);
          if (refResult != null) result.Properties.Add(refResult);
        }
        catch (Exception ex)
        {
          Logger.LogWarnFormat("Could not read node type of '{0}'. Error: {1}", reference.BrowseName, Logger.FormatExceptionLogString(ex));
          return null;
        }
      }

      if (withSubTypes)
      {
        var subTypeIds = Session.TypeTree.FindSubTypes(nodeId);
        if (subTypeIds != null && subTypeIds.Any())
        {
          foreach (var subTypeId in subTypeIds)
          {
            var refResult = GetTypeTree(subTypeId, true);
            if (refResult != null) result.SubTypes.Add(refResult);
          }
        }
      }

      return result;
    }
  }
}
