using System;
using System.Collections.Generic;
using Evtaria.Modules.OPCConnector.Common;
using Opc.Da;
using Evtaria.Common;
using Evtaria.Common.Logging;
using System.Threading;

namespace Evtaria.Modules.OPCConnector.OpcInterfaces.Da
{
    /// <summary>
    /// Represents a subscription to a OPC DA list of items on a specific server.
    /// </summary>
    public class DaSubscription : OpcSubscription, IDisposable
    {
        /// <summary>
        /// Caches server error text per result code so the server is asked for each code's text at
        /// most once; access is under a lock because results are handled from both the data-change
        /// callback and the worker threads started by Read.
        /// </summary>
        Dictionary<int, string> m_dictResultCodeMessages = new Dictionary<int, string>();

        private DaServer m_server = null;

        /// <summary>
        /// Gets a reference to the OPC DA Server for this subscription.
        /// </summary>
        public DaServer Server
        {
            get { return m_server; }
        }

        /// <summary>
        /// Gets whether this instance is invalid.
        /// An invalid instance cannot be cleared or disposed normally.
        /// </summary>
        public bool IsInvalid
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the Subscription.
        /// </summary>
        public Opc.Da.Subscription Subscription
        {
            get { return this.m_subscription; }
        }

        /// <summary>
        /// Gets wether the subscription is initialized.
        /// </summary>
        public bool IsSubscribed
        {
            get { return this.m_subscription != null; }
        }

        /// <summary>
        /// Gets the subscription state.
        /// </summary>
        public Opc.Da.SubscriptionState State
        {
            get { return this.m_subscriptionState; }
        }

        /// <summary>
        /// Represents the method that handles the DataChanged event.
        /// </summary>
        /// <param name="args"></param>
        public delegate void DataChangedDelegate(DataChangedEventArgs args);

        /// <summary>
        /// Occurs when an item value changes.
        /// </summary>
        public event DataChangedDelegate DataChanged;        

        /// <summary>
        /// Represents the event arguments passed by the DataChanged event.
        /// </summary>
        public class DataChangedEventArgs : EventArgs
        {
            /// <summary>
            /// Gets the correct OPC subscription handle.
            /// </summary>
            public object SubscriptionHandle
            {
                get;
                set;
            }

            /// <summary>
            /// Gets the OPC request handle.
            /// </summary>
            public object requestHandle
            {
                get;
                set;
            }

            /// <summary>
            /// Gets the resulting item value of the operation.
            /// </summary>
            public Opc.Da.ItemValueResult ItemValueResult
            {
                get;
                set;
            }

            public DataChangedEventArgs()
            {
                
            }
        }

        /// <summary>
        /// Occurs when an item value is read.
        /// </summary>
        /// <param name="itemValueResult"></param>
        public delegate void ItemReadDelegate(Opc.Da.ItemValueResult itemValueResult);

        /// <summary>
        /// Occurs when an item value has been read.
        /// </summary>
        public event ItemReadDelegate ItemRead;

        /// <summary>
        /// Gets the Logger for this instance.
        /// </summary>
        private CTraceLogger Logger
        {
            get; 
            set; 
        }

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="daServer">The OPC DA server.</param>
        /// <param name="strName">The sbuscription name.</param>
        public DaSubscription(DaServer daServer, string strName, CTraceLogger logger)
        {
            m_server = daServer;
            m_subscription = null;

            // The same GUID string is used as the subscription's client handle and is later
            // compared against the handles the server reports back, so it must not change for the
            // lifetime of this instance.
            m_stateGuid = Guid.NewGuid();

            m_subscriptionState = new SubscriptionState();
            m_subscriptionState.Active = true;
            m_subscriptionState.ClientHandle = m_stateGuid.ToString();
            m_subscriptionState.Name = strName;

            Logger = logger;
        }

        Item[] m_items;

        DataChangedEventHandler m_eventChangedHandler;
        
        Guid m_stateGuid;

        Opc.Da.Subscription m_subscription;
        SubscriptionState m_subscriptionState;

        /// <summary>
        /// Creates an OPC DA subscription. 
        /// </summary>
        /// <param name="iUpdateRate">The update rate (ms) to use for the subscription.</param>
        /// <param name="iKeepAlive">The keep alive time (ms)</param>
        /// <param name="fDeadband">The deadband value (percentage) to use for the subscription.</param>
        /// <param name="items">The items to monitor.</param>
        /// <param name="bAddItemResultError">True if add item tooks care for errors</param>
        /// <returns>true if the item could be added, otherwise false</returns>
        public bool CreateSubscription(int iUpdateRate, int iKeepAlive, float fDeadband, Opc.Da.Item[] items, out bool bAddItemResultError)
        {
            // Set before anything can throw so callers always see false unless AddItems itself
            // reports that no item was accepted.
            bAddItemResultError = false;

            try
            {
                // add the constructed items
                m_items = items;

                m_subscriptionState.Deadband = fDeadband;
                m_subscriptionState.KeepAlive = iKeepAlive;
                m_subscriptionState.UpdateRate = iUpdateRate;

                Logger.LogDebug("Create subscription");

                // create the subscription on the server:
                Opc.Da.ISubscription subscription = m_server.Server.CreateSubscription(m_subscriptionState);

                Logger.LogDebug("Create subscription from interface");
                m_subscription = new Opc.Da.Subscription(m_server.Server, subscription);

                // The server may revise requested values, so the state is read back and every
                // mismatch is only logged, never rejected.
                Opc.Da.SubscriptionState saveState = m_subscription.GetState();

                if (saveState.KeepAlive != iKeepAlive)
                {
                    Logger.LogWarnFormat("KeepAlive set does match state's KeepAlive: {0} != {1}", iKeepAlive, saveState.KeepAlive);
                }

                if (saveState.KeepAlive < 0)
                {
                    Logger.LogWarnFormat("KeepAlive is less than 0: {0}", saveState.KeepAlive);
                }

                if (saveState.Deadband != fDeadband)
                {
                    Logger.LogWarnFormat("Deadband set does match state's Deadband: {0} != {1}", fDeadband, saveState.Deadband);
                }

                if (saveState.Deadband < 0)
                {
                    Logger.LogInfo("Deadband < 0");
                }
                if (saveState.Deadband > 100)
                {
                    Logger.LogInfoFormat("Deadband is greater than 100. {0}", saveState.Deadband);
                }

                if (saveState.UpdateRate != iUpdateRate)
                {
                    Logger.LogWarnFormat("UpdateRate set does match state's UpdateRate: {0} != {1}", iUpdateRate, saveState.UpdateRate);
                }

                // A handle that is null or differs from the GUID is only logged; creation
                // continues either way.
                CheckHandle("Subscription:ClientHandle", m_subscription.ClientHandle, m_stateGuid);
                CheckHandle("State:ClientHandle", saveState.ClientHandle, m_stateGuid);

                // add the constructed items
                if (!AddItems(items, out bAddItemResultError))
                {
                    try
                    {
                        // Failure to cancel is reported through the exception helper but does not
                        // change the result, which stays false.
                        m_server.Server.CancelSubscription(subscription);
                    }
                    catch (Exception ex)
                    {
                        OpcExceptionHelper.HandleOpcException(Server, ex);
                    }

                    return false;
                }

                Logger.LogDebug("Create data change event listener");

                // create the data listener
                m_eventChangedHandler = new DataChangedEventHandler(daSubscription_DataChanged);
                m_subscription.DataChanged += m_eventChangedHandler;
                
                return true;
            }
            catch (Exception ex)
            {
                try
                {
                    // Detaching is attempted only when the handler was attached before the
                    // failure; any error while detaching is ignored so the original exception is
                    // the one reported.
                    if (m_subscription != null && m_eventChangedHandler != null)
                        m_subscription.DataChanged -= m_eventChangedHandler;
                }
                catch { }

                OpcExceptionHelper.HandleOpcException(Server, ex);

                return false;
            }
        }

        /// <summary>
        /// Null results count as failures so a missing result never passes as success.
        /// </summary>
        private bool HandleItemResult(Opc.IdentifiedResult identifiedResult)
        {
            if (identifiedResult == null)
            {
                Logger.LogError("identifiedResult is null");
                return false;
            }

            return HandleItemResult(identifiedResult.ResultID);
        }

        /// <summary>
        /// Handles the operation result and returns true if the result is succesful, false otherwise. Logs all failures and stores error reason.
        /// </summary>
        /// <param name="itemValueResult">The operation result item to handle.</param>
        /// <returns>True if operation result was succesful.</returns>
        private bool HandleItemResult(Opc.Da.ItemValueResult itemValueResult)
        {
            if (itemValueResult == null)
            {
                Logger.LogError("itemValueResult is null");
                return false;
            }

            return HandleItemResult(itemValueResult.ResultID);
        }

        /// <summary>
        /// Handles the operation result and returns true if the result is succesful, false otherwise. Logs all failures and stores error reason.
        /// </summary>
        /// <param name="itemResult">The operation result item to handle.</param>
        /// <returns>True if operation result was succesful.</returns>
        private bool HandleItemResult(Opc.Da.ItemResult itemResult)
        {
            if (itemResult == null)
            {
                Logger.LogError("itemResult is null");
                return false;
            }

            return HandleItemResult(itemResult.ResultID);
        }


        /// <summary>
        /// Handles the operation result and returns true if the result is succesful, false otherwise. Logs all failures and stores error reason.
        /// </summary>
        /// <param name="result">The operation result item to handle.</param>
        /// <returns>True if operation result was succesful.</returns>
        private bool HandleItemResult(Opc.ResultID result)
        {
            // Stays empty if the server cannot supply error text; the exception is swallowed and
            // the code is then looked up again on the next call because nothing was cached.
            string strMessage = string.Empty;

            lock (m_dictResultCodeMessages)
            {
                if (!m_dictResultCodeMessages.ContainsKey(result.Code))
                {
                    try
                    {
                        strMessage = m_server.Server.GetErrorText(m_server.Server.Locale, result);
                        m_dictResultCodeMessages.Add(result.Code, strMessage);
                    }
                    catch { }
                }
                else
                {
                    strMessage = m_dictResultCodeMessages[result.Code];
                }
            }

            // Both checks are applied so that a code which is neither a failure nor a success is
            // still treated as a failure.
            if (result.Failed() || !result.Succeeded())
            {
                Logger.LogErrorFormat("Item result failure: Code: {0}; Text: {1};",
                    result.Code, strMessage);
                return false;
            }

            Logger.LogDebugFormat("Item result: Code: {0}; Text: {1};", result.Code, strMessage);

            return true;
        }


        /// <summary>
        /// Adds a list of items to an OPC DA subscription.
        /// </summary>
        /// <param name="items">The items to add.</param>
        /// <param name="bAddItemResultError">True if add item tooks care for errors</param>
        /// <returns>True if items were added, false otherwise.</returns>
        public bool AddItems(Opc.Da.Item[] items, out bool bAddItemResultError)
        {
            bAddItemResultError = false;

            try
            {
                // With no subscription created yet nothing is sent to the server and false is
                // returned without setting the error flag.
                if (m_subscription != null)
                {
                    // One accepted item is enough to count the whole call as successful; per-item
                    // failures are only logged.
                    bool bOneItemSucceeded = false;

                    Opc.Da.ItemResult[] iresult = m_subscription.AddItems(items);
                    foreach (Opc.Da.ItemResult r in iresult)
                    {
                        if (HandleItemResult(r))
                            bOneItemSucceeded = true;
                    }

                    if (!bOneItemSucceeded)
                        bAddItemResultError = true;

                    return bOneItemSucceeded;
                }
            }
            catch (Exception ex)
            {
                OpcExceptionHelper.HandleOpcException(Server, ex);
            }
            return false;
        }


        /// <summary>
        /// Finds a list of items with their path or name in the nodelist.
        /// </summary>
        /// <param name="strSearchValue">The path or name of the item to search.</param>
        /// <param name="listItemsFound">A collection of the items to search recursive.</param>
        /// <param name="getItemType">Determines if strSearchValue is an item path or an item name, or a name</param>
        public bool GetItemsPathOrName(OpcNodeList listNodes, string strSearchValue, List<Opc.Da.Item> listItemsFound,
            GetItemType getItemType)
        {
            bool bGetItemsFound = false;

            // Searches the whole tree depth first; every match is added, so the same identifier
            // can appear more than once if the tree holds it at several places.
            foreach (OpcNode opcNode in listNodes)
            {
                if (opcNode == null)
                    continue;

                if (opcNode.NodeType == NodeTypes.DaItem)
                {
                    Opc.Da.BrowseElement browseElement = opcNode.Value as Opc.Da.BrowseElement;
                    if (browseElement == null)
                        continue;

                    if (browseElement.IsItem &&
                        (
                        (getItemType == GetItemType.Name &&
                        browseElement.Name != null &&
                        browseElement.Name.Equals(strSearchValue, StringComparison.InvariantCultureIgnoreCase))
                        ||
                        (getItemType == GetItemType.ItemName &&
                        browseElement.ItemName != null &&
                        browseElement.ItemName.Equals(strSearchValue, StringComparison.InvariantCultureIgnoreCase))
                        ||
                        (getItemType == GetItemType.ItemPath &&
                        browseElement.ItemPath != null &&
                        browseElement.ItemPath.Equals(strSearchValue, StringComparison.InvariantCultureIgnoreCase))
                        ))
                    {
                        Opc.ItemIdentifier ident = new Opc.ItemIdentifier(browseElement.ItemPath, browseElement.ItemName);
                        Opc.Da.Item newItem = new Opc.Da.Item(ident);
                        // Each found item gets a fresh GUID handle so its values can be told apart
                        // from those of other items.
                        newItem.ClientHandle = Guid.NewGuid().ToString();

                        listItemsFound.Add(newItem);

                        bGetItemsFound = true;
                    }
                }

                // Children are searched even when the node itself matched or is not an item, so
                // matches below any node are found.
                if (GetItemsPathOrName(opcNode.Children, strSearchValue, listItemsFound, getItemType))
                {
                    bGetItemsFound = true;
                }
            }
            return bGetItemsFound;
        }

        /// <summary>
        /// Fills the items for the subscription which has no items so far.
        /// </summary>
        /// <param name="opcNodeList">The node list to insert the item children to get filled.</param>
        /// <param name="itemList">The item list to fill.</param>
        public void GetItems(OpcNodeList opcNodeList, List<Opc.Da.Item> itemList)
        {
            // A null node list ends the recursion for leaf nodes.
            if (opcNodeList != null)
            {
                foreach (var opcNode in opcNodeList)
                {
                    // Every node is expected to carry a browse element; a node without one makes
                    // the next line throw.
                    Opc.Da.BrowseElement browseElement = opcNode.Value as Opc.Da.BrowseElement;
                    string name = browseElement.Name;
                    Opc.ItemIdentifier opcItemId = new Opc.ItemIdentifier(browseElement.ItemPath, browseElement.ItemName);

                    if (browseElement.IsItem)
                    {
                        Opc.Da.Item item = new Opc.Da.Item(opcItemId);
                        item.ClientHandle = Guid.NewGuid().ToString();

                        itemList.Add(item);
                    }

                    // Recurses into children whether or not the node is an item, so branch nodes
                    // contribute only their descendants.
                    this.GetItems(opcNode.Children, itemList);
                }
            }
        }

        /// <summary>
        /// Searches for item identifiier e.g. name or path
        /// </summary>
        public enum GetItemType
        {
            /// <summary>
            /// search by name
            /// </summary>
            Name,
            /// <summary>
            /// search by item name
            /// </summary>
            ItemName,
            /// <summary>
            /// search by item path
            /// </summary>
            ItemPath,
        };

        /// <summary>
        /// Checks for a valid handle and logs values null or not same as client handle.
        /// </summary>
        /// <param name="strHandleDescription">The description of the handle to check in the log</param>
        /// <param name="objHandle">The handle object to check for null or not same as client handle</param>
        /// <param name="gTestHandle">The test handle</param>
        private void CheckHandle(string strHandleDescription, Object objHandle, Guid gTestHandle)
        {
            if (objHandle == null)
            {
                Logger.LogInfoFormat("{0} is null", strHandleDescription);
            }
            else
            {
                // Handles are compared through their string forms, so a handle object and the GUID
                // match when their text is equal.
                if (!objHandle.ToString().Equals(gTestHandle.ToString()))
                {
                    Logger.LogInfoFormat("{0} differs from the client handle", strHandleDescription);
                }
            }
        }

        /// <summary>
        /// Handles the DataChange event.
        /// </summary>
        /// <param name="subscriptionHandle">The subscription handle provided by the OPC server. Clients should make sure it is the correct handle.</param>
        /// <param name="requestHandle">The request handle provided by the OPC client</param>
        /// <param name="values">The item values with the resulting item values.</param>
        private void daSubscription_DataChanged(object subscriptionHandle, object requestHandle, Opc.Da.ItemValueResult[] values)
        {
            // Once the instance is marked invalid, the first data change tears it down instead of
            // passing values on.
            if (IsInvalid)
            {
                Dispose();
                return;
            }

            // Any data change is taken as a sign the server connection is alive.
            m_server.ResetCheckStatus();

            CheckHandle("subscriptionHandle", subscriptionHandle, m_stateGuid);

            if (values != null)
            {
                if (values.Length == 0)
                    Logger.LogDebug("No items provided.");
                else
                    Logger.LogDebugFormat("No items received: {0}", values.Length);

                foreach (Opc.Da.ItemValueResult itemValueResult in values)
                {
                    Opc.Da.Item correstItem = null;

                    // Matches by item name and then item path, with two null paths counting as
                    // equal; values that match no subscribed item are still passed on to
                    // listeners.
                    foreach (Opc.Da.Item item in m_items)
                    {
                        if (item.ItemName != null && itemValueResult.ItemName != null &&
                            item.ItemName.Equals(itemValueResult.ItemName))
                        {
                            if ((item.ItemPath == null && itemValueResult.ItemPath == null) ||
                                (item.ItemPath != null && itemValueResult.ItemPath != null && item.ItemPath.Equals(itemValueResult.ItemPath)))
                            {
                                correstItem = item;
                                break;
                            }
                        }
                    }

                    if (correstItem == null)
                    {
                        Logger.LogDebugFormat("ItemValueResult not found for subscribed items: ItemName: {0}", itemValueResult.ItemName);
                    }
                    else
                    {
                        if (itemValueResult.ClientHandle != correstItem.ClientHandle)
                        {
                            Logger.LogDebug("ClientHandles do not match for subscribed item and ItemValueResult");
                        }
                    }

                    // Result codes are only logged when there is a listener; without one the
                    // values are dropped.
                    DataChangedDelegate handler = DataChanged;
                    if (handler != null)
                    {
                        DataChangedEventArgs eventArgs = new DataChangedEventArgs();
                        eventArgs.SubscriptionHandle = subscriptionHandle;
                        eventArgs.requestHandle = requestHandle;
                        eventArgs.ItemValueResult = itemValueResult;

                        HandleItemResult(itemValueResult);

                        // invoke the eventhandler in the background
                        Thread thread = new Thread(delegate()
                        {
                            handler(eventArgs);
                        });
                        thread.Start();
                    }
                }
            }
            else
            {
                Logger.LogDebug("No items provided.");
            }
        }

        /// <summary>
        /// Clears all subscription members only.
        /// </summary>
        public void ClearSubscription()
        {
            // With no server there is nothing to release.
            if (m_server == null)
                return;

            try
            {                
                if (m_subscription != null)
                {
                    // After a network error, no calls are made to the server to remove items or
                    // detach the handler; only local references are dropped.
                    if (!Server.NetworkErrorDetected)
                    {
                        try
                        {
                            // Removal results are logged one by one; a failure while removing does
                            // not stop the handler detach or the dispose that follow.
                            foreach (var result in m_subscription.RemoveItems(m_subscription.Items))
                            {
                                HandleItemResult(result);
                            }
                        }
                        catch
                        {
                            Logger.LogError("Error removing items");
                        }

                        try
                        {
                            if (m_eventChangedHandler != null)
                            {
                                m_subscription.DataChanged -= m_eventChangedHandler;
                                m_eventChangedHandler = null;
                            }
                        }
                        catch
                        {
                            Logger.LogError("Error removing event handler");
                        }
                    }
                    else
                    {
                        m_eventChangedHandler = null;
                    }

                    try
                    {
                        m_subscription.Dispose();
                    }
                    catch
                    {
                        Logger.LogError("Error disposing");
                    }
                    // Cleared even if Dispose threw, so IsSubscribed reports false and a second
                    // call does nothing.
                    m_subscription = null;
                }

                Logger.LogDebug("Subscription removed. Invalid: " + IsInvalid.ToString());
            }
            catch (Exception ex)
            {
                OpcExceptionHelper.HandleOpcException(string.Empty, ex);

                return;
            }
        }

        /// <summary>
        /// Forces the OPC server to refresh all additions, deletions, or modifications to the current subscription from the server application.
        /// </summary>
        /// <param name="iRefreshTimeout">The timeout before aborting the refresh</param>
        /// <returns>true if the refresh was successful</returns>
        public bool Refresh(int iRefreshTimeout)
        {
            // The worker signals this only after a refresh without errors; on an exception it
            // never signals, so the wait runs until the timeout and false is returned.
            AutoResetEvent readComplete = new AutoResetEvent(false);

            Thread thread = new Thread(delegate()
            {
                try
                {
                    // Throws if no subscription exists; the exception is handled inside the worker
                    // and shows as a timeout.
                    Opc.Da.Item[] items = m_subscription.Items;
                    Logger.LogDebugFormat("Items to refresh: {0}.", items.Length);
                    m_subscription.Refresh();
                    Logger.LogDebug("Refresh successful");

                    readComplete.Set();
                }
                catch (Exception ex)
                {
                    OpcExceptionHelper.HandleOpcException(Server, ex);
                }
            });

            thread.Start();

            try
            {
                // Waits at most iRefreshTimeout milliseconds for the worker; the worker's own
                // result is not returned, only whether it signalled in time.
                if (WaitHandle.WaitAll(new WaitHandle[] { readComplete }, iRefreshTimeout, false))
                {
                    // Gives the worker a short moment to finish after signalling before it is
                    // stopped in the finally block.
                    thread.Join(10);
                    return true;
                }
            }
            catch (Exception ex)
            {
                OpcExceptionHelper.HandleOpcException(Server, ex);
            }
            finally 
            {
                // Runs on every path, so a worker still running after the timeout is stopped
                // rather than left in the background.
                ThreadProcessor.StopThread(thread, 50, "Refresh");
            }

            return false;
        }


        /// <summary>
        /// Provides a synchronous mechanism for reading current values and associated attribute values.
        /// </summary>
        /// <param name="iRefreshTimeout">The timeout before aborting the refresh</param>
        /// <returns>true if the refresh was successful</returns>
        public bool Read(int iRefreshTimeout)
        {
            AutoResetEvent readComplete = new AutoResetEvent(false);

            Thread thread = new Thread(delegate()
            {
                try
                {
                    Opc.Da.Item[] items = m_subscription.Items;
                    Logger.LogDebugFormat("Items to read: {0}.", items.Length);

                    // Values are read directly, not through data-change events; only values with a
                    // successful result code are passed to ItemRead.
                    Opc.Da.ItemValueResult[] itemValueResult = m_subscription.Read(items);

                    if (itemValueResult != null)
                    {
                        foreach (var item in itemValueResult)
                        {
                            if (HandleItemResult(item))
                            {
                                // ItemRead is raised on the worker thread, before the read is
                                // signalled as complete, so the caller's timeout also covers the
                                // listeners.
                                if (ItemRead != null)
                                    ItemRead(item);
                            }
                        }
                    }

                    Logger.LogDebug("Read successful");

                    readComplete.Set();
                }
                catch (Exception ex)
                {
                    OpcExceptionHelper.HandleOpcException(Server, ex);
                }
            });

            thread.Start();

            try
            {
                if (WaitHandle.WaitAll(new WaitHandle[] { readComplete }, iRefreshTimeout, false))
                {
                    thread.Join(10);
                    return true;
                }
            }
            catch (Exception ex)
            {
                OpcExceptionHelper.HandleOpcException(Server, ex);
            }
            finally 
            {
                ThreadProcessor.StopThread(thread, 50, "Read");
            }

            return false;
        }

        
        /// <summary>
        /// Disposes all members including the server if instance is invalid;
        /// </summary>
        public void Dispose()
        {
            // Does nothing unless a subscription exists, so a second call after teardown is
            // harmless.
            if (m_subscription != null)
            {
                ClearSubscription();

                try
                {
                    // Only an invalid instance takes the server down with it; a valid one leaves
                    // the shared server running.
                    if (IsInvalid)
                    {
                        if (Server != null)
                        {
                            Server.IsInvalid = true;
                            // Any error while disposing the server is swallowed so teardown of the
                            // subscription never throws.
                            Server.Dispose();
                            m_server = null;
                        }
                        Logger.LogDebug("Cleared invalid connection successfully.");
                    }
                }
                catch
                {
                }
            }
        }
    }
}
