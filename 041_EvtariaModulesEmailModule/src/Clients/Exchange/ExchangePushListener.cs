/*
 * Hosts a WCF endpoint that Exchange Web Services calls with push notifications for one subscribed
 * folder, and turns the item events it receives into NotificationReceived callbacks. The
 * constructor fixes two addresses: the local URI the host binds to, with the host defaulting to
 * this machine's FQDN, and the public URI given to Exchange. OpenPort opens the host at the local
 * URI, and it has to be open by the time Exchange starts posting to the subscription that
 * StartListening creates. StartListening also records the folder and subscription that
 * SendNotification checks each incoming message against. Each reply tells Exchange either to keep
 * the subscription (OK) or to drop it (Unsubscribe).
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Net;

using Microsoft.Exchange.WebServices.Data;

using Evtaria.Modules.EmailModule.Clients.Exchange.Push;
using Evtaria.Common.Logging;
using System.Net.NetworkInformation;
using Evtaria.Common.ExceptionHandling;

namespace Evtaria.Modules.EmailModule.Clients.Exchange
{
    /// <summary>
    /// The host is built with this object as its singleton instance, which WCF allows only in
    /// Single mode, so every incoming call runs on this same object and sees its Subscription and
    /// MonitoringFolder.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ExchangePushListener : NotificationServicePortType, IDisposable
    {
        /// <summary>
        /// Stays null until OpenPort runs, and Dispose sets it back to null.
        /// </summary>
        private ServiceHost m_serviceHost = null;

        #region Public Events
        /// <summary>
        /// Raised synchronously from inside SendNotification, once for each event that qualifies.
        /// An exception thrown by a handler reaches SendNotification's catch block, and that block
        /// replies Unsubscribe.
        /// </summary>
        public event NotificationReceivedDelegate NotificationReceived;
        /// <summary>
        /// Handler exceptions are caught and logged in OnServerResponse, so they never change the
        /// reply sent to Exchange.
        /// </summary>
        public event ServerResponseDelegate ServerResponseReceived;
        #endregion

        #region Public Properties
        /// <summary>
        /// The local address the ServiceHost binds to.
        /// </summary>
        public Uri ListeningUri { get; set; }
        /// <summary>
        /// The address handed to Exchange as the push target. It is the same as ListeningUri unless
        /// the constructor received a non-blank public address.
        /// </summary>
        public Uri ListeningUriPublic { get; set; }
        /// <summary>
        /// Set by StartListening. SendNotification replies Unsubscribe while this is null or has an
        /// empty Id.
        /// </summary>
        public PushSubscription Subscription { get; set; }
        public FolderId MonitoringFolder { get; set; }
        public CTraceLogger Logger { get; private set; }
        #endregion

        /// <summary>
        /// The host name comes from GetFQDN, and the public address is the same as ListeningUri.
        /// </summary>
        public ExchangePushListener(int port, CTraceLogger logger)
            : this(null, port, null, logger)
        {
        }

        public ExchangePushListener(string host, int port, string publicListeningAddress, CTraceLogger logger)
        {
            if (host == null)
            {
                host = GetFQDN();
            }

            this.ListeningUri = new Uri(string.Format("http://{0}:{1}/Notification", host, port));
            // A null, empty or whitespace public address falls back to the local URI. Any other
            // value must parse as an absolute URI, or the Uri constructor throws.
            ListeningUriPublic = string.IsNullOrWhiteSpace(publicListeningAddress) ? ListeningUri : new Uri(publicListeningAddress);
            this.Logger = logger;
        }

        /// <summary>
        /// Examples: host "srv" in domain "example.org" gives "srv.example.org"; host
        /// "srv.example.org" in that domain stays unchanged; host "srv" with no domain stays "srv".
        /// </summary>
        public static string GetFQDN()
        {
            string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string hostName = Dns.GetHostName();
            // Mono on Linux reports a machine in no domain as "(none)" where Windows gives "".
            if (domainName == "(none)")
            {
                domainName = "";
            }

            // This is a substring test, and every string contains "", so an empty domain never
            // adds a trailing dot.
            if (!hostName.Contains(domainName))
            {
                hostName = hostName + "." + domainName;
            }

            return hostName;
        }

        /// <summary>
        /// Close waits up to two seconds and its exceptions are swallowed. The field is cleared
        /// either way, so a second Dispose does nothing and a later OpenPort builds a fresh host.
        /// </summary>
        public void Dispose()
        {
            if (m_serviceHost != null)
            {
                try
                {
                    m_serviceHost.Close(new TimeSpan(0, 0, 2));
                }
                catch
                {
                }
                finally
                {
                    m_serviceHost = null;
                }
            }
        }

        /// <summary>
        /// Any exception from Open, such as one caused by an address that cannot be bound, goes
        /// back to the caller.
        /// </summary>
        public void OpenPort()
        {
            m_serviceHost = new ServiceHost(this, this.ListeningUri);
            m_serviceHost.Open();
        }

        /// <summary>
        /// Subscribes the folder's item events to be pushed to this listener's public address,
        /// with a status event every iPushFrequency minutes that nothing happens.
        /// </summary>
        public void StartListening(ExchangeService service, FolderId folderId, long iPushFrequency)
        {
            // SendNotification reads this folder's UniqueId when it classifies moved and copied
            // events.
            MonitoringFolder = folderId;
            Logger.LogDebugFormat("Subscribing to push notifications to {0}...", ListeningUriPublic);
            // The frequency is cast to int. No watermark is passed, and the listed event types are
            // the ones Exchange will push.
            Subscription = service.SubscribeToPushNotifications(new FolderId[] { folderId }, ListeningUriPublic, (int)iPushFrequency, null,
                EventType.NewMail, EventType.Created, EventType.Deleted, EventType.Moved, EventType.Copied, EventType.Modified);
        }

        /// <summary>
        /// Returns an Id only for an ItemIdType and null for anything else, such as a folder id. A
        /// null result stops SendNotification from dispatching the event.
        /// </summary>
        private string GetItemId(object objItem)
        {
            if (objItem == null)
                return null;

            if (objItem is ItemIdType)
                return (objItem as ItemIdType).Id;

            return null;
        }

        /// <summary>
        /// Works like GetItemId but returns the change key. SendNotification only logs this value.
        /// </summary>
        private string GetChangeKey(object objItem)
        {
            if (objItem == null)
                return null;

            if (objItem is ItemIdType)
                return (objItem as ItemIdType).ChangeKey;

            return null;
        }
/// <summary>
/// Wraps the event so that a failing handler is logged and never escapes into SendNotification.
/// </summary>
private void OnServerResponse(ServerResponseArgs.ResponseTypes responseType)
        {
            try
            {
                if (ServerResponseReceived != null)
                {
                    ServerResponseReceived(this, new ServerResponseArgs(responseType));
                }
            }
            catch (Exception exc)
            {
                if (Logger != null)
                {
                    Logger.LogErrorFormat("Error in ServerResponseReceived event: {0}.", ExceptionHelper.GetExceptionAsText(exc));
                }
            }
}
/// <summary>
/// Called by WCF for each push from Exchange. The reply is Unsubscribe when the subscription is
/// missing, when an item carries an error code, when the subscription id is stale, or when any
/// exception occurs. Otherwise the reply is OK, including when every event is skipped.
/// </summary>
public Push.SendNotificationResponse SendNotification(Push.SendNotificationRequest request)
        {
            try
            {
                //The following looping is normally not needed 
                //unless Item notifications and Folder notificiations are in one request.
                foreach (var item in request.SendNotification.ResponseMessages.Items)
                {
                    if (item != null)
                    {
                        // Checked for each non-null message, so with no current subscription the
                        // first such message already ends the call.
                        if (Subscription == null || (Subscription != null && string.IsNullOrEmpty(Subscription.Id)))
                        {
                            Logger.LogError("Subscription not available. Unsubscribing.");
                            this.OnServerResponse(ServerResponseArgs.ResponseTypes.SubscriptionFailure);
                            Push.SendNotificationResponse response = new Push.SendNotificationResponse();
                            response.SendNotificationResult = new Push.SendNotificationResultType();
                            response.SendNotificationResult.SubscriptionStatus = Push.SubscriptionStatusType.Unsubscribe;
                            return response;
                        }
                        else if (item.ResponseCode != ResponseCodeType.NoError)
                        {
                            Logger.LogErrorFormat("Subscription error reported: {0}. Unsubscribing.", item.ResponseCode);
                            this.OnServerResponse(ServerResponseArgs.ResponseTypes.SubscriptionFailure);
                            Push.SendNotificationResponse response = new Push.SendNotificationResponse();
                            response.SendNotificationResult = new Push.SendNotificationResultType();
                            response.SendNotificationResult.SubscriptionStatus = Push.SubscriptionStatusType.Unsubscribe;
                            return response;
                        }

                        // Message types other than notifications are logged and skipped; they do
                        // not end the subscription.
                        if (!(item is Push.SendNotificationResponseMessageType))
                        {
                            //not good...so it is some other type of response
                            Logger.LogDebugFormat("Unknown notification type: {0}. Continuing...", item.GetType().ToString());
                            continue;
                        }

                        Push.SendNotificationResponseMessageType notificationResponse = item as Push.SendNotificationResponseMessageType;

                        // A malformed notification is only skipped, and the subscription is kept.
                        if (notificationResponse.Notification == null || notificationResponse.Notification.SubscriptionId == null)
                        {
                            Logger.LogError("Invalid notification received. Continuing...");
                            continue;
                        }
                        else if (notificationResponse.Notification.SubscriptionId != Subscription.Id)
                        {
                            Logger.LogErrorFormat("Old subscription detected: {0}. Current subscription: {1}. Unsubscribing.",
                                notificationResponse.Notification.SubscriptionId, Subscription.Id);
                            Push.SendNotificationResponse response = new Push.SendNotificationResponse();
                            response.SendNotificationResult = new Push.SendNotificationResultType();
                            response.SendNotificationResult.SubscriptionStatus = Push.SubscriptionStatusType.Unsubscribe;
                            return response;
                        }

                        // OK is reported once for each valid notification message, before its
                        // events are looked at, even if all of them are skipped later.
                        this.OnServerResponse(ServerResponseArgs.ResponseTypes.OK);               

                        Push.NotificationType notification = notificationResponse.Notification;
                        string strItemsLength = notification.Items == null ? "(null)" : notification.Items.Length.ToString();
                        Logger.LogDebugFormat("Push notication received. Item Length: {0}, MoreEvents: {1}.", strItemsLength, notification.MoreEvents);
                        // Items can be null here (the debug line above allows for it); a null
                        // array is treated as carrying no events.
                        for (int i = 0; notification.Items != null && i < notification.Items.Length; i++)
                        {
                            // Items and ItemsElementName are parallel arrays; entry i of
                            // ItemsElementName names the XML element kind of Items[i].
                            Push.BaseNotificationEventType notificationEvent = notification.Items[i];
                            Push.ItemsChoiceType eventType = notification.ItemsElementName[i];

                            // Only the six item event kinds pass this switch. The continue in the
                            // default branch moves on to the next event in the for loop.
                            switch (eventType)
                            {
                                case Push.ItemsChoiceType.NewMailEvent:
                                case Push.ItemsChoiceType.MovedEvent:
                                case Push.ItemsChoiceType.DeletedEvent:
                                case Push.ItemsChoiceType.CopiedEvent:
                                case Push.ItemsChoiceType.CreatedEvent:
                                case Push.ItemsChoiceType.ModifiedEvent:
                                    //those are handled
                                    break;
                                default:
                                    //the rest, including Status event: These should never show up
                                    //They are questionabe cases anyway.
                                    Logger.LogDebugFormat("Notification {0} not processed. Event type: {1}", i, eventType);
                                    continue;
                            }

                            // These values are reset for each event, so nothing carries over from
                            // the previous index.
                            string itemId = null, newItemId = null, itemChangeKey = null, newItemChangeKey = null;
                            ExchangeItemNotification.NotificationTypes notificationType = ExchangeItemNotification.NotificationTypes.None;
                            FolderIdType currentFolder = null, oldFolder = null;

                            //To avoid duplicate events we use only item id, change key for all events where there is Item propertiy available
                            if (notificationEvent is Push.BaseObjectChangedEventType)
                            {
                                // For a folder event, Item is not an ItemIdType, so itemId stays
                                // null and the event is logged but never dispatched.
                                Push.BaseObjectChangedEventType objectChanged = notificationEvent as Push.BaseObjectChangedEventType;
                                itemId = GetItemId(objectChanged.Item);
                                itemChangeKey = GetChangeKey(objectChanged.Item);
                            }

                            if (notificationEvent is Push.MovedCopiedEventType)
                            {
                                // The Item1 id is kept apart from itemId and replaces it only when
                                // a move is treated as leaving the folder.
                                Push.MovedCopiedEventType movedEvent = notificationEvent as Push.MovedCopiedEventType;
                                currentFolder = movedEvent.ParentFolderId;
                                oldFolder = movedEvent.OldParentFolderId;
                                newItemId = GetItemId(movedEvent.Item1);
                                newItemChangeKey = GetChangeKey(movedEvent.Item1);
                            }

                            Logger.LogDebugFormat("Notification received. Type: {0};\r\n Item id: {1};\r\n Change key: {2};\r\n Current Folder: {3};\r\n Old Folder: {4}.\r\n Item id(1): {5}\r\n. Change key(1): {6}. Index: {7}.",
                                eventType,
                                itemId == null ? "(null)" : itemId,
                                itemChangeKey == null ? "(null)" : itemChangeKey,
                                currentFolder == null || currentFolder.Id == null ? "(null)" : currentFolder.Id,
                                oldFolder == null || oldFolder.Id == null ? "(null)" : oldFolder.Id,
                                newItemId == null ? "(null)" : newItemId,
                                newItemChangeKey == null ? "(null)" : newItemChangeKey,
                                i);


                            // NewMailEvent and ModifiedEvent pass the switch, but no branch here
                            // maps them, so they stay None and are only logged.
                            if (eventType == Push.ItemsChoiceType.CreatedEvent)
                            {                                
                                notificationType = ExchangeItemNotification.NotificationTypes.NewMailInFolder;
                            }
                            else if (eventType == Push.ItemsChoiceType.DeletedEvent)
                            {
                                notificationType = ExchangeItemNotification.NotificationTypes.RemoveMailFromFolder;
                            }
                            else if (eventType == Push.ItemsChoiceType.MovedEvent)
                            {                                
                                // The item counts as moved in only when it is now in the monitored
                                // folder and was not there before. For example, a move from folder
                                // A to monitored folder M gives NewMailInFolder, while a move from
                                // M to A gives RemoveMailFromFolder.
                                if (currentFolder != null && (MonitoringFolder.UniqueId == currentFolder.Id) &&
                                    (oldFolder == null || (oldFolder != null && oldFolder.Id != MonitoringFolder.UniqueId)))
                                {                                   
                                    //Item was moved in the monitoring folder from somewhere else
                                    notificationType = ExchangeItemNotification.NotificationTypes.NewMailInFolder;
                                }
                                else
                                {
                                    // Item was moved out of the monitoring folder
                                    if(newItemId != null)
                                    {
                                        // When Item1 carries an id, that id replaces the Item id
                                        // for the removal notice.
                                        itemId = newItemId;
                                    }
                                    notificationType = ExchangeItemNotification.NotificationTypes.RemoveMailFromFolder;
                                }
                            }
                            else if (eventType == Push.ItemsChoiceType.CopiedEvent)
                            {
                                //if there is a folder and the item is in the monitoring folder, it was copied into it
                                if (currentFolder != null && currentFolder.Id == MonitoringFolder.UniqueId)
                                {
                                    // A copy into the monitored folder counts as new mail using
                                    // the Item id. A copy anywhere else stays None.
                                    notificationType = ExchangeItemNotification.NotificationTypes.NewMailInFolder;
                                }
                            }

                            // An event is dispatched only if it was classified, has at least one
                            // subscriber and has an item id.
                            if (notificationType != ExchangeItemNotification.NotificationTypes.None && NotificationReceived != null && itemId != null)
                            {
                                Logger.LogDebugFormat("Processing notification. Notification type: {0}. Item id: {1}. Index: {2}. ", notificationType,
                                    itemId == null ? "(null)" : itemId, i);
                                // The third argument is always null here.
                                ExchangeItemNotification itemNotification = new ExchangeItemNotification(itemId, notificationType, null);
                                // The handler runs synchronously, so if it throws, the catch below
                                // replies Unsubscribe and drops the whole subscription.
                                NotificationReceived(itemNotification);
                            }
                            else
                            {
                                Logger.LogDebugFormat("Not processing notification. Notification type: {0}. Item id: {1}. Index: {2}.", notificationType, itemId == null ? "(null)" : itemId, i);
                            }
                        }                        
                    }
                }

                // The reply is OK when no check above returned early, and that includes a request
                // with no messages.
                Push.SendNotificationResponse retVal2 = new Push.SendNotificationResponse();
                retVal2.SendNotificationResult = new Push.SendNotificationResultType();
                retVal2.SendNotificationResult.SubscriptionStatus = Push.SubscriptionStatusType.OK;
                return retVal2;
            }
            catch (Exception exc)
            {
                // Any unexpected exception, including one from a NotificationReceived handler, is
                // logged and reported as a failure, and the reply asks Exchange to unsubscribe.
                Logger.LogErrorFormat("Error receiving push subscription: {0}", ExceptionHelper.GetExceptionAsText(exc));
                this.OnServerResponse(ServerResponseArgs.ResponseTypes.SubscriptionFailure);
                Push.SendNotificationResponse retVal = new Push.SendNotificationResponse();
                retVal.SendNotificationResult = new Push.SendNotificationResultType();
                retVal.SendNotificationResult.SubscriptionStatus = Push.SubscriptionStatusType.Unsubscribe;
                return retVal;
            }            
        }

        
    }
}
