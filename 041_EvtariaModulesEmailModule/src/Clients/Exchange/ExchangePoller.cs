/*
 * Watches one Exchange folder through an EWS pull subscription. StartPolling subscribes and starts
 * a background thread. Each PollingInterval milliseconds, GetPullEvents fetches events, reports
 * the fetch outcome through ServerResponseReceived, and maps each item event to NewMailInFolder or
 * RemoveMailFromFolder, raised through NotificationReceived. On a fetch error the loop raises
 * SubscriptionFailure and ends, so monitoring needs a new poller afterwards. Dispose signals
 * m_eventExit to stop the loop, escalating to Interrupt and Abort if the thread does not finish,
 * and then unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Evtaria.Common.Logging;
using Evtaria.Common.ExceptionHandling;
using ews=Microsoft.Exchange.WebServices.Data;


namespace Evtaria.Modules.EmailModule.Clients.Exchange
{
	/// <exclude/>
	public class ExchangePoller : IDisposable
	{
		#region ** constructor **

		public ExchangePoller(IEmailClientExchange serviceProvider, CTraceLogger logger)
		{
			EmailClientExchange = serviceProvider;
			Logger = logger;
		}
		#endregion

		#region ** fields **

		#endregion

		#region ** eventing **

		public event NotificationReceivedDelegate NotificationReceived;

		public event ServerResponseDelegate ServerResponseReceived;

		#endregion

		#region ** IDisposable Members **

		#region ** public methods **

		#region method Dispose()

		public void Dispose()
		{
			if(m_pollingThread != null)
			{
				try
				{
					m_eventExit.Set();
					// Waits up to 10 seconds for the loop to see the exit signal, then interrupts
					// and waits 1 second more, then aborts. Any exception from these steps is
					// swallowed.
					if(!m_pollingThread.Join(10000))
					{
						m_pollingThread.Interrupt();
						if(!m_pollingThread.Join(1000))
						{
							m_pollingThread.Abort();
						}
					}
				}
				catch
				{
				}
				finally
				{
					m_pollingThread = null;
					m_eventExit = null;
				}
			}
			try
			{
				// Unsubscribe errors are ignored so that Dispose always completes.
				if(Subscription != null)
				{
					ews.ExchangeService service = EmailClientExchange.GetExchangeService();
					Logger.LogDebug("Unsubscribing...");
					Subscription.Unsubscribe();
					Subscription = null;
					Logger.LogDebug("Unsubscribed.");
				}
			}
			catch
			{
			}

			EmailClientExchange = null;
		}

		#endregion

		#endregion ** public methods **

		#endregion

		#region ** properties **
		private Thread m_pollingThread = null;
		/// <summary>
		/// Signalled only by Dispose; the polling loop's WaitOne doubles as its sleep between
		/// fetches.
		/// </summary>
		private AutoResetEvent m_eventExit = new AutoResetEvent(false);
		public int PollingInterval { get; private set; }
		public Uri ListeningUri { get; set; }
		public IEmailClientExchange EmailClientExchange { get; set; }
		public ews.PullSubscription Subscription { get; set; }
		public CTraceLogger Logger { get; private set; }
		public ews.FolderId MonitoringFolder { get; set; }

		#endregion

		#region ** eventing **
		#region method OnServerResponse(ServerResponseArgs.ResponseTypes responseType, Exception exception)

		/// <summary>
		/// Subscriber exceptions are logged here, so a failing handler cannot end the polling loop.
		/// </summary>
		private void OnServerResponse(ServerResponseArgs.ResponseTypes responseType, Exception exception)
		{
			try
			{
				if(ServerResponseReceived != null)
				{
					ServerResponseReceived(this, new ServerResponseArgs(responseType, exception));
				}
			}
			catch(Exception ex)
			{
				if(Logger != null)
				{
					Logger.LogErrorFormat("Error in ServerResponseReceived event: {0}.", ExceptionHelper.GetExceptionAsText(ex));
				}
			}
		}

		#endregion

		#endregion


		#region ** setup and disconnect **

		#region method StartPolling(ews.FolderId folderId, int iPollingInterval)

		/// <summary>
		/// Subscribes to the folder's item events and fetches them every iPollingInterval ms on a
		/// thread of its own; the subscription outlives a few missed intervals.
		/// </summary>
		public void StartPolling(ews.FolderId folderId, int iPollingInterval)
		{
			MonitoringFolder = folderId;
			PollingInterval = iPollingInterval;
			ews.ExchangeService service = EmailClientExchange.GetExchangeService();
			Logger.LogDebug("Subscribing to pull notifications...");
			// The subscription timeout in minutes is interval/60000 + 10, capped at 1440. For
			// example, 300000 ms gives 5 + 10 = 15, and 30000 ms gives 0 + 10 = 10.
			Subscription = service.SubscribeToPullNotifications(new ews.FolderId[] { folderId }, Math.Min(1440, iPollingInterval / 60000 + 10), null,
				ews.EventType.NewMail, ews.EventType.Created, ews.EventType.Deleted, ews.EventType.Moved, ews.EventType.Copied, ews.EventType.Modified);
			m_pollingThread = new Thread(GetPullEvents) { IsBackground = true, Name = "Exchange polling" };
			m_pollingThread.Start();
		}

		#endregion

		#region method GetPullEvents()

		private void GetPullEvents()
		{
			try
			{
				// WaitOne returns true only when Dispose signals exit. Otherwise it times out
				// after PollingInterval, so the first fetch happens one full interval after start.
				while(!m_eventExit.WaitOne(PollingInterval))
				{
					if(Subscription != null)
					{
						try
						{
							// A missing service ends the thread without raising
							// SubscriptionFailure.
							if(EmailClientExchange.GetExchangeService() == null)
							{
								Logger.LogError("Exchange Service not initialized.");
								return;
							}
							Logger.LogDebug("Fetching Events...");
							ews.GetEventsResults events = Subscription.GetEvents();
							// OK is reported for every successful fetch, even one with no events.
							OnServerResponse(ServerResponseArgs.ResponseTypes.OK, null);
							if(events != null && events.ItemEvents != null)
							{
								List<ews.ItemEvent> l = events.ItemEvents.ToList();
								Logger.LogDebugFormat("Notifications pulled. Items Length: {0}.", l.Count);
								for(int i = 0; i < l.Count; i++)
								{
									ews.ItemEvent event1 = l[i];
									if(event1 != null)
									{
										if(event1.ItemId != null)
										{
											if((event1.EventType == ews.EventType.NewMail) ||
												(event1.EventType == ews.EventType.Moved) ||
												(event1.EventType == ews.EventType.Created) ||
												(event1.EventType == ews.EventType.Deleted) ||
												(event1.EventType == ews.EventType.Copied) ||
												(event1.EventType == ews.EventType.Modified))
											{
												string id = event1.ItemId.UniqueId;
												string changeKey = event1.ItemId.ChangeKey;
												string oldId = null;
												string oldChangeKey = null;
												if(event1.OldItemId != null && event1.OldItemId.UniqueId != null)
												{
													oldId = event1.OldItemId.UniqueId;
													oldChangeKey = event1.OldItemId.ChangeKey;
												}
												Logger.LogDebugFormat("Notification received. Type: {0};\r\n Item id: {1};\r\nChange Key: {2};\r\n Current Folder: {3};\r\n Old Folder: {4}.\r\n Old item id(1): {5};\r\n Old change key(1): {6}. Index: {7}.",
													event1.EventType,
													id == null ? "(null)" : id,
													changeKey == null? "(null)" : changeKey,
													event1.ParentFolderId == null || event1.ParentFolderId.UniqueId == null ? "(null)" : event1.ParentFolderId.UniqueId,
													event1.OldParentFolderId == null || event1.OldParentFolderId.UniqueId == null ? "(null)" : event1.OldParentFolderId.UniqueId,
													oldId == null ? "(null)" : oldId,
													oldChangeKey == null ? "(null)" : oldChangeKey,
													i);

												ExchangeItemNotification.NotificationTypes notificationType = ExchangeItemNotification.NotificationTypes.None;
												if((event1.EventType == ews.EventType.NewMail) || (event1.EventType == ews.EventType.Created))
												{
													notificationType = ExchangeItemNotification.NotificationTypes.NewMailInFolder;
												}
												else if(event1.EventType == ews.EventType.Deleted)
												{
													notificationType = ExchangeItemNotification.NotificationTypes.RemoveMailFromFolder;
												}
												else if(event1.EventType == ews.EventType.Moved)
												{
													// A move counts as new mail only when the item
													// landed in the watched folder from another or
													// unknown folder. Any other move, such as out of the
													// folder, is a removal keyed by the old id when
													// present, because the item gets a new id when it
													// moves.
													if(event1.ParentFolderId != null && MonitoringFolder.UniqueId == event1.ParentFolderId.UniqueId &&
														(event1.OldParentFolderId == null || (event1.OldParentFolderId != null && event1.OldParentFolderId.UniqueId != MonitoringFolder.UniqueId)))
													{
														notificationType = ExchangeItemNotification.NotificationTypes.NewMailInFolder;
													}
													else
													{
														if(oldId != null)
														{
															id = oldId;
														}
														notificationType = ExchangeItemNotification.NotificationTypes.RemoveMailFromFolder;
													}
												}
												else if(event1.EventType == ews.EventType.Copied)
												{
													// Copies into the watched folder count as new mail;
													// copies elsewhere, and every Modified event, stay
													// None and are only logged.
													if(event1.ParentFolderId != null && event1.ParentFolderId.UniqueId == MonitoringFolder.UniqueId)
													{
														notificationType = ExchangeItemNotification.NotificationTypes.NewMailInFolder;
													}
												}
												// An event is dropped when it maps to None, when no
												// one is subscribed, or when it has no id.
												if((notificationType != ExchangeItemNotification.NotificationTypes.None) && (NotificationReceived != null) && (id != null))
												{
													Logger.LogDebugFormat("Processing notification. Notification type: {0}. Item id: {1}. Index: {2}. ", notificationType, id == null ? "(null)" : id, i);
													var notif = new ExchangeItemNotification(id, notificationType, null);
													NotificationReceived(notif);
												}
												else
												{
													Logger.LogDebugFormat("Not processing notification. Notification type: {0}. Item id: {1}. Index: {2}.", notificationType, id == null ? "(null)" : id, i);
												}
												// Skips the log below, which is therefore reached
												// only for events with no ItemId or with an event
												// type not in the list above.
												continue;
											}
										}
										Logger.LogDebugFormat("Notification {0} not processed. Event type: {1}. Item id: {2}. Change key: {3}.", i, event1.EventType, event1.ItemId != null? event1.ItemId.UniqueId : "null", event1.ItemId != null ? event1.ItemId.ChangeKey : "null");
									}
								}
							}
							else
							{
								Logger.LogWarn("Events Result is null.");
							}
						}
						catch(Exception ex)
						{
							Logger.LogError(string.Format("Error retrieving exchange messages(1): {0}", ExceptionHelper.GetExceptionAsText(ex)));
							OnServerResponse(ServerResponseArgs.ResponseTypes.SubscriptionFailure, ex);
							// Any fetch or handling error ends the loop after SubscriptionFailure
							// is raised; the thread does not retry.
							break;
						}
					}
					else
					{
						// A cleared subscription also ends the loop.
						break;
					}
				}
			}
			catch(Exception ex)
			{
				Logger.LogError(string.Format("Error retrieving exchange messages(2): {0}", ExceptionHelper.GetExceptionAsText(ex)));
			}
		}

		#endregion

		#endregion
	}
}
