/*
 * Wraps one alarm and event subscription on an OPC server: it gathers filter settings, creates the
 * server subscription with them and forwards each incoming notification to the listeners of
 * EventNotificationHandler. The filter methods and SetState change only local state, so they must
 * run before CreateSubscription, which reads that state, selects returned attributes per category,
 * applies the filters and hooks the change handler. ClearSubscription and Dispose unhook and
 * release the server subscription, after which IsSubscribed is false. Refresh runs the server
 * refresh on a worker thread under a timeout, and acknowledgements are passed on to the server
 * wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using Evtaria.Modules.OPCConnector.Common;
using Evtaria.Common.Logging;
using Evtaria.Common.ExceptionHandling;
using System.Configuration;

namespace Evtaria.Modules.OPCConnector.OpcInterfaces.Ae
{
    public class AeSubscription : OpcSubscription, IDisposable
    {

        #region EventSink defns

        /// <summary>
        /// Raised once per notification with the server name, an empty NameValueCollection and the
        /// refresh flags of the batch it came in.
        /// </summary>
        public delegate void EventSink_EventHandler(Opc.Ae.EventNotification notification, string strName, NameValueCollection col, bool bRefresh, bool bLastRefresh);
        public event EventSink_EventHandler EventNotificationHandler;

        #endregion
        
        /// <summary>
        /// Filter values gathered locally and sent to the server subscription only in
        /// CreateSubscription; later changes are not applied to an existing subscription.
        /// </summary>
        private Opc.Ae.SubscriptionFilters m_filters = new Opc.Ae.SubscriptionFilters();
        /// <summary>
        /// Kept so the same handler instance can be removed in ClearSubscription.
        /// </summary>
        private Opc.Ae.EventChangedEventHandler m_eventChangedHandler;

        private AeServer m_server = null;
        private Opc.Ae.Subscription m_subscription;
        /// <summary>
        /// Holds the name, active flag and timing values that CreateSubscription uses to create and
        /// wrap the server subscription.
        /// </summary>
        private AeState m_state;
        private CTraceLogger Logger { get; set; }

        public AeServer Server
        {
            get 
            {
                return m_server;
            }
        }

        public Opc.Ae.Subscription Subscription
        {
            get
            {
                return m_subscription;
            }
        }

        public AeState State
        {
            get
            {
                return m_state;
            }
        }

        /// <summary>
        /// True from a successful CreateSubscription until ClearSubscription sets the field back to
        /// null.
        /// </summary>
        public bool IsSubscribed
        {
            get
            {
                return (m_subscription != null);
            }
        }

        /// <summary>
        /// Reports the filter's upper bound, or 1000 when no filter object exists; the message
        /// classes copy this into every event.
        /// </summary>
        public int HighSeverity
        {
            get
            {
                if (m_filters != null)
                {
                    return m_filters.HighSeverity;
                }
                return 1000;
            }
        }

        /// <summary>
        /// Reports the filter's lower bound, or 1 when no filter object exists.
        /// </summary>
        public int LowSeverity
        {
            get
            {
                if (m_filters != null)
                {
                    return m_filters.LowSeverity;
                }
                return 1;
            }
        }

        /// <summary>
        /// Contacts no server; it only stores the wrapper, creates the local state and prepares a
        /// default filter that accepts severities 1 to 1000 and simple, tracking and condition
        /// events.
        /// </summary>
        public AeSubscription(AeServer aeServer, string strName, CTraceLogger logger) : base()
        {
            m_server = aeServer;
            m_subscription = null;
            m_state = new AeState(null, strName);
            m_filters = new Opc.Ae.SubscriptionFilters();

            // Defaults. Tightened down by sepcific settings.
            m_filters.HighSeverity = 1000;
            m_filters.LowSeverity = 1;

            // Defaults. Tightened down by sepcific settings.
            m_filters.EventTypes |= (int)Opc.Ae.EventType.Simple;
            m_filters.EventTypes |= (int)Opc.Ae.EventType.Tracking;
            m_filters.EventTypes |= (int)Opc.Ae.EventType.Condition;

            Logger = logger;
        }
        #region Filter Methods

        /// <summary>
        /// Replaces the whole event type mask with the raw integer given; when the server lacks
        /// event filtering the mask keeps its previous value and only a debug line is written.
        /// </summary>
        public void FilterSetEventType(int iEventType)
        {
            if (Server.SupportsFilter(Opc.Ae.FilterType.Event) == true)
            {
                m_filters.EventTypes = iEventType;
                Logger.LogDebugFormat("Event type filter set {0}. ", iEventType);
            }
            else
            {
                Logger.LogDebug("Event type filtering not supported. ");
            }
        }

        /// <summary>
        /// Ors one type into the mask, so calls accumulate and adding a type already present
        /// changes nothing.
        /// </summary>
        public void FilterAddEventType(Opc.Ae.EventType eventType)
        {
            if (Server.SupportsFilter(Opc.Ae.FilterType.Event) == true)
            {
                m_filters.EventTypes |= (int)eventType;
                Logger.LogDebugFormat("Event type filter added {0} ({1}). ", (int)eventType, eventType);
            }
            else
            {
                Logger.LogDebug("Event type filtering not supported. ");
            }
        }

        /// <summary>
        /// Clears the mask and rebuilds it from the three flags, so passing all false leaves a mask
        /// of 0.
        /// </summary>
        public void FilterSetEventTypes(bool bFilterSimple, bool bFilterTracking, bool bFilterCondition)
        {
            if (Server.SupportsFilter(Opc.Ae.FilterType.Event) == true)
            {
                m_filters.EventTypes = 0;
                if (bFilterSimple == true) m_filters.EventTypes |= (int)Opc.Ae.EventType.Simple;
                if (bFilterTracking == true) m_filters.EventTypes |= (int)Opc.Ae.EventType.Tracking;
                if (bFilterCondition == true) m_filters.EventTypes |= (int)Opc.Ae.EventType.Condition;
            }
            else
            {
                Logger.LogDebug("Event type filtering not supported. ");
            }
        }

        /// <summary>
        /// Sets both bounds together only when the server supports severity filtering; otherwise
        /// the previous bounds, 1 to 1000 by default, stay in place.
        /// </summary>
        public void FilterSetSeverity(int iLowSeverity, int iHighSeverity)
        {
            if (m_server.SupportsFilter(Opc.Ae.FilterType.Severity) == true)
            {
                m_filters.HighSeverity = iHighSeverity;
                m_filters.LowSeverity = iLowSeverity;
                Logger.LogDebugFormat("Filtering by severity. Low: {0}; High: {1}", iLowSeverity, iHighSeverity);
            }
            else
            {
                Logger.LogDebugFormat("Severity filtering not supported. Low: {0}; High: {1}", iLowSeverity, iHighSeverity);
            }
        }

        /// <summary>
        /// Compares the text form of every category ID, across every event type's category list,
        /// with the argument, adds the first match and returns at once. When Categories is null or
        /// nothing matches, it logs that the category was not found.
        /// </summary>
        public void FilterAddCategory(string strCategory)
        {
            if (m_server.SupportsFilter(Opc.Ae.FilterType.Category) == true)
            {
                if (m_filters.Categories != null)
                {
                    foreach (Opc.Ae.Category[] arrCategories in Server.Categories.Values)
                    {
                        foreach (Opc.Ae.Category category in arrCategories)
                        {
                            if (category.ID.ToString().Equals(strCategory))
                            {
                                m_filters.Categories.Add(category.ID);
                                Logger.LogDebugFormat("Filtering by category: {0}", strCategory);
                                return;
                            }
                        }
                    }
                }
                Logger.LogDebugFormat("Category not found. Category: {0}", strCategory);
            }
            else
            {
                Logger.LogDebugFormat("Category filtering not supported. Category not added: {0}", strCategory);
            }
        }

        /// <summary>
        /// Resolves the given name to a qualified source name before adding it, so the filter holds
        /// the server's names rather than the caller's text.
        /// </summary>
        public void FilterAddSource(string strSource)
        {
            if (m_server.SupportsFilter(Opc.Ae.FilterType.Source) == true)
            {
                // When Sources is null, nothing is added and nothing is logged.
                if (m_filters.Sources != null)
                {
                    string strFoundSource = "";
                    bool bFound = false;
                    if (Server.UseSimpleBrowsing)
                    {
                        // A missing or non-numeric setting leaves the browse limit at 0.
                        int nMaxItemsToBrowseAtATime = 0;
                        int.TryParse(ConfigurationManager.AppSettings["MaxItemsToBrowseAtATime"], out nMaxItemsToBrowseAtATime);

                        List<Opc.Ae.BrowseElement> list = new List<Opc.Ae.BrowseElement>();
                        // Areas and sources matching the name are browsed into one list, but only
                        // Source entries count; when several match, the last one wins.
                        Server.QueryAreaOrSource(strSource, list, null, Opc.Ae.BrowseType.Area, nMaxItemsToBrowseAtATime);
                        Server.QueryAreaOrSource(strSource, list, null, Opc.Ae.BrowseType.Source, nMaxItemsToBrowseAtATime);

                        foreach (Opc.Ae.BrowseElement e in list)
                        {
                            if (e.NodeType == Opc.Ae.BrowseType.Source)
                            {
                                bFound = true;
                                strFoundSource = e.QualifiedName;
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the server wrapper searches from its event area for a source
                        // node and returns the qualified name through the out parameter.
                        bFound = Server.FindAreaOrSource(Server.EventArea, strSource, NodeTypes.Source, out strFoundSource);
                    }

                    if (bFound == true)
                    {
                        // Duplicates are skipped so the filter lists each source once.
                        if (!m_filters.Sources.Contains(strFoundSource))
                        {
                            m_filters.Sources.Add(strFoundSource);
                            Logger.LogDebugFormat("Filtering by source: {0}", strSource);
                        }
                        else
                        {
                            Logger.LogDebugFormat("Already filtering by source: {0}", strSource);
                        }
                    }
                    else
                    {
                        Logger.LogDebugFormat("Source not found: {0}", strSource);
                    }
                }
            }
            else
            {
                Logger.LogDebugFormat("Source filtering not supported. Source not added: {0}", strSource);
            }
        }

        /// <summary>
        /// Resolves an area the same way FilterAddSource resolves a source, except that only areas
        /// are browsed and the browse limit comes from Config rather than the application settings.
        /// </summary>
        public void FilterAddArea(string strArea)
        {
            if (m_server.SupportsFilter(Opc.Ae.FilterType.Area) == true)
            {
                if (m_filters.Areas != null)
                {
                    string strFoundArea = "";
                    bool bFound = false;
                    if (Server.UseSimpleBrowsing)
                    {
                        List<Opc.Ae.BrowseElement> list = new List<Opc.Ae.BrowseElement>();
                        Server.QueryAreaOrSource(strArea, list, null, Opc.Ae.BrowseType.Area, Config.MaxItemsToBrowseAtATime);
                        foreach (Opc.Ae.BrowseElement e in list)
                        {
                            // When several areas match, the last one is used.
                            if (e.NodeType == Opc.Ae.BrowseType.Area)
                            {
                                bFound = true;
                                strFoundArea = e.QualifiedName;
                            }
                        }
                    }
                    else
                    {
                        bFound = Server.FindAreaOrSource(Server.EventArea, strArea, NodeTypes.Area, out strFoundArea);
                    }

                    if (bFound == true)
                    {
                        // Duplicates are skipped so each area appears once in the filter.
                        if (!m_filters.Areas.Contains(strFoundArea))
                        {
                            m_filters.Areas.Add(strFoundArea);
                            Logger.LogDebugFormat("Filtering by area: {0}", strFoundArea);
                        }
                        else
                        {
                            Logger.LogDebugFormat("Already filtering by area: {0}", strArea);
                        }
                    }
                    else
                    {
                        Logger.LogDebugFormat("Area not found: {0}", strArea);
                    }
                }
            }
            else
            {
                Logger.LogDebugFormat("Area filtering not supported. Area not added: {0}", strArea);
            }
        }

        #endregion

        /// <summary>
        /// Passes the values to the local state object that CreateSubscription reads; nothing is
        /// sent to the server here.
        /// </summary>
        public void SetState(string strName, bool bActive, int nBufferTime, int nKeepAlive, int nMaxSize)
        {
            m_state.SetStateValues(bActive, nBufferTime, nKeepAlive, nMaxSize, strName);
        }

        #region Clean Up

        /// <summary>
        /// Returns false, after handing the exception to the OPC exception helper, if creation,
        /// filter setting or handler hookup throws; a failure selecting attributes for one category
        /// is only logged and the loop goes on.
        /// </summary>
        public bool CreateSubscription()
        {
            try
            {
                // The same state object is used to create the server-side subscription and to wrap
                // it.
                m_subscription = new Opc.Ae.Subscription(m_server.Server, m_server.Server.CreateSubscription(m_state.GetSubscriptionState), m_state.GetSubscriptionState);

                foreach (Opc.Ae.EventType eventType in Server.Categories.Keys)
                {
                    Opc.Ae.Category[] arrCategories = Server.Categories[eventType];
                    foreach (Opc.Ae.Category cat in arrCategories)
                    {
                        // Categories with no entry in Server.Attributes get no attribute
                        // selection.
                        if (Server.Attributes.ContainsKey(cat.ID))
                        {
                            try
                            {
                                int[] attributeids = Server.GetAttributeIdArray(Server.Attributes[cat.ID]);

                                m_subscription.SelectReturnedAttributes(cat.ID, attributeids);

                                // The joined id list is built only when debug logging is on, so
                                // the string work is skipped otherwise.
                                if (Logger.EnableLogging && Logger.LoggingLevel == CTraceLogger.ELoggingLevel.DEBUG)
                                {
                                    Logger.LogDebugFormat("Attributes selected for subscription: {0}", String.Join(";", Array.ConvertAll(attributeids, iNum => iNum.ToString())));
                                }
                            }
                            catch (Exception e)
                            {
                                Logger.LogDebugFormat("Exception selecting return attributes: {0}", ExceptionHelper.GetExceptionAsText(e));
                            }
                        }
                    }
                }

                // Filters are applied after attribute selection and before the handler is
                // attached.
                m_subscription.SetFilters(m_filters);

                m_eventChangedHandler = new Opc.Ae.EventChangedEventHandler(m_subscription_EventChanged);
                m_subscription.EventChanged += m_eventChangedHandler;

                Logger.LogDebugFormat("Subscription '{0}' created. ", m_subscription.Name);
                return true;
            }
            catch (Exception e)
            {
                OpcExceptionHelper.HandleOpcException(Server?.Server, e);
                return false;
            }
        }

        /// <summary>
        /// Does nothing when there is no server wrapper. Handler removal and disposal each have
        /// their own catch, so a failure in one still lets the other run and the field is still
        /// cleared.
        /// </summary>
        public void ClearSubscription()
        {
            if (m_server != null)
            {
                try
                {
                    if (m_subscription != null)
                    {
                        try
                        {
                            if (m_eventChangedHandler != null)
                            {
                                m_subscription.EventChanged -= m_eventChangedHandler;
                            }
                        }
                        catch
                        {
                            Logger.LogError("Error removing event handler");
                        }

                        try
                        {
                            m_subscription.Dispose();
                        }
                        catch
                        {
                            Logger.LogDebug("Error disposing. Ignoring error.");
                        }

                        m_subscription = null;
                    }

                    Logger.LogDebug("Subscription removed.");
                }
                catch (Exception e)
                {
                    OpcExceptionHelper.HandleOpcException(Server?.Server, e);
                }
            }
        }

        /// <summary>
        /// Success depends only on the first result the server wrapper returns; any exception is
        /// reported and gives false.
        /// </summary>
        public bool AcknowledgeConditionEvent(Opc.Ae.EventNotification notification)
        {
            try
            {
                Opc.ResultID[] results = m_server.AcknowledgeConditionEvent(notification);
                if (results[0].Failed())
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                OpcExceptionHelper.HandleOpcException(Server?.Server, e);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Returns true only when the server refresh finishes within iRefreshTimeout milliseconds.
        /// On timeout or error the worker thread is stopped and the refresh cancelled, with cancel
        /// errors ignored.
        /// </summary>
        public bool Refresh(int iRefreshTimeout)
        {
            // Signalled by the worker only after Refresh returns without throwing, so a refresh
            // that fails is reported like a timeout.
            AutoResetEvent refreshComplete = new AutoResetEvent(false);

            Thread thread = new Thread(() =>
            {
                try
                {
                    m_subscription.Refresh();
                    Logger.LogDebug("Refresh successful");

                    refreshComplete.Set();
                }
                catch (Exception ex)
                {
                    OpcExceptionHelper.HandleOpcException(Server, ex);
                }
            });

            thread.Start();
            try
            {
                // WaitAll over a single handle acts as a timed wait on that handle.
                if (WaitHandle.WaitAll(new WaitHandle[] { refreshComplete }, iRefreshTimeout, false))
                {
                    thread.Join(0x0a);
                    ThreadProcessor.StopThread(thread, 0, "Refresh");
                    return true;
                }

                ThreadProcessor.StopThread(thread, 0, "Refresh");
                try
                {
                    m_subscription.CancelRefresh();
                }
                catch { }
            }
            catch (Exception ex)
            {
                ThreadProcessor.StopThread(thread, 0, "Refresh");
                try
                {
                    m_subscription.CancelRefresh();
                }
                catch { }
                OpcExceptionHelper.HandleOpcException(Server, ex);
            }

            return false;
        }

        /// <summary>
        /// Resets the server's status check on every callback, then forwards each notification of
        /// the batch on its own with the same refresh flags; errors are logged and not passed to
        /// the caller.
        /// </summary>
        private void m_subscription_EventChanged(Opc.Ae.EventNotification[] notifications, bool refresh, bool lastRefresh)
        {
            try
            {
                int nNotifications = 0;
                if (notifications != null) nNotifications = notifications.Length;
                Logger.LogDebugFormat("Event Changed - Notification count: {0}; Refresh: {1}; LastRefresh: {2}", nNotifications, refresh, lastRefresh);

                m_server.ResetCheckStatus();

                foreach (Opc.Ae.EventNotification e in notifications)
                {
                    // Send Notification if anything is listening
                    if (EventNotificationHandler != null)
                    {
                        this.EventNotificationHandler(e, m_server.Server.Name, new NameValueCollection(), refresh, lastRefresh);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Error on subscription event change: {0}", Logger.FormatExceptionLogString(ex));
            }
        }

        /// <summary>
        /// Clears only when a subscription exists, so a second call finds the field null and does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_subscription != null)
            {
                ClearSubscription();
            }
        }
    }
}
