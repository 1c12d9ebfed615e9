/*
 * Reads mail from an Exchange folder in two ways and hands each message to the caller as
 * EmailReadArgs. ReadEmails searches the folder in pages. PollNewEmails (an ExchangePoller) and
 * ListenForNewEmailPushes (an ExchangePushListener) instead route item notifications into
 * Email_NotificationReceived, which fetches the message details and raises EmailRead. Both paths
 * share m_objReadEmailLock, so a notification is never forwarded while a ReadEmails page is being
 * processed. Both server callbacks update LastServerResponse and signal m_eventServerResponse,
 * which ListenForNewEmailPushes waits on to confirm its subscription. Dispose detaches the
 * handlers from whichever source exists and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Exchange.WebServices.Data;
using Evtaria.DataAccess.EA.Mail;
using Evtaria.Modules.EA;
using Evtaria.Common.Logging;

using Evtaria.Modules.EmailModule.Common;

namespace Evtaria.Modules.EmailModule.Clients.Exchange
{
	/// <exclude/>
	#region class ExchangeEmailReader

	public class ExchangeEmailReader : IDisposable
	{
		#region ** fields **

		/// <summary>
		/// Source of the ExchangeService used for every bind and search; it also decides through
		/// CanHandleInboundEvents whether incoming mail is processed at all.
		/// </summary>
		private IEmailClientExchange m_service = null;

		/// <summary>
		/// Serializes EmailRead calls made by notifications against the page loop in ReadEmails, so
		/// subscribers see one message at a time from either path.
		/// </summary>
		protected object m_objReadEmailLock = new object();

		private ExchangePoller m_poller = null;
		private NotificationReceivedDelegate m_notificationReceivedDelegate;
		private ServerResponseDelegate m_serverRespondedDelegate;
		/// <summary>
		/// Manual-reset, so once signalled it stays set until ListenForNewEmailPushes resets it
		/// before a new subscription.
		/// </summary>
		private ManualResetEvent m_eventServerResponse = new ManualResetEvent(false);
		#endregion

		#region ** events **

		public delegate void EmailReadDelegate(EmailReadArgs args);

		/// <summary>
		/// Lets ReadEmails ask, per item id and received time, whether the full message should be
		/// fetched.
		/// </summary>
		public delegate bool EmailShouldReadDelegate(string strID, DateTime dtReceived);

		public event EmailReadDelegate EmailRead;

		public event ServerResponseDelegate ServerResponseReceived;

		#endregion

		#region ** properties **

		public IEmailClientExchange EmailClientExchange
		{
			get { return m_service; }
			set { m_service = value; }
		}

		public bool MarkAsReadOnceRead { get; set; }

		public CTraceLogger Logger { get; private set; }

		public FolderId Folder { get; private set; }

		public bool UseHTMLContent { get; private set; }

		/// <summary>
		/// Starts at construction time and moves forward on every server response or notification,
		/// so callers can compare it with the current UTC time to detect a silent server.
		/// </summary>
		public DateTime LastServerResponse { get; private set; }

		#endregion

		#region ** constructor **

		public ExchangeEmailReader(IEmailClientExchange emailClient, CTraceLogger logger, FolderId folder, bool bUseHTMLContent)
		{
			EmailClientExchange = emailClient;
			Logger = logger;
			Folder = folder;
			UseHTMLContent = bUseHTMLContent;
			LastServerResponse = DateTime.UtcNow;
		}
		#endregion

		#region ** IDisposable Members **

		#region ** public methods **

		#region method Dispose()

		public void Dispose()
		{
			// Setting the event first releases any thread still waiting for a subscription
			// response in ListenForNewEmailPushes.
			m_eventServerResponse.Set();
			if (m_pushlistener != null)
			{
				if (m_serverRespondedDelegate != null)
				{
					m_pushlistener.ServerResponseReceived -= m_serverRespondedDelegate;
				}
				if (m_notificationReceivedDelegate != null)
				{
					m_pushlistener.NotificationReceived -= m_notificationReceivedDelegate;
				}
				m_pushlistener.Dispose();
				m_pushlistener = null;
				m_notificationReceivedDelegate = null;
				m_serverRespondedDelegate = null;
			}
			if (m_poller != null)
			{
				if (m_serverRespondedDelegate != null)
				{
					m_poller.ServerResponseReceived -= m_serverRespondedDelegate;
				}
				if (m_notificationReceivedDelegate != null)
				{
					m_poller.NotificationReceived -= m_notificationReceivedDelegate;
				}
				m_poller.Dispose();
				m_poller = null;
				m_notificationReceivedDelegate = null;
				m_serverRespondedDelegate = null;
			}
			EmailClientExchange = null;
		}

		#endregion

		#endregion ** public methods **

		#endregion

		#region ** public methods **

		#region method PollNewEmails(FolderId folderId, int iPollingInterval)

		/// <summary>
		/// Starts pull-based monitoring. Any failure to subscribe or start the thread surfaces as a
		/// ModuleStatusException with ErrorSubscribing.
		/// </summary>
		public void PollNewEmails(FolderId folderId, int iPollingInterval)
		{
			m_poller = new ExchangePoller(EmailClientExchange, Logger);
			m_notificationReceivedDelegate = new NotificationReceivedDelegate(Email_NotificationReceived);
			m_poller.NotificationReceived += m_notificationReceivedDelegate;
			m_serverRespondedDelegate = new ServerResponseDelegate(Email_ServerResponded);
			m_poller.ServerResponseReceived += m_serverRespondedDelegate;
			try
			{
				m_poller.StartPolling(folderId, iPollingInterval);
			}
			catch (Exception ex)
			{
				throw new ModuleStatusException(ServiceStatuses.ErrorSubscribing, ex);
			}
		}

		#endregion

		#region evt Email_ServerResponded()

		/// <summary>
		/// Runs on the poller or listener thread. It signals the wait in ListenForNewEmailPushes
		/// for every response type, failures included.
		/// </summary>
		private void Email_ServerResponded(object sender, ServerResponseArgs e)
		{
			LastServerResponse = DateTime.UtcNow;
			m_eventServerResponse.Set();
			if (ServerResponseReceived != null)
			{
				ServerResponseReceived(sender, e);
			}
		}

		#endregion

		#region evt Email_NotificationReceived()

		/// <summary>
		/// Called once per item event on the source's thread. Every exception is caught and logged
		/// here, so a bad message does not stop the events that follow.
		/// </summary>
		private void Email_NotificationReceived(ExchangeItemNotification itemNotification)
		{
			LastServerResponse = DateTime.UtcNow;
			m_eventServerResponse.Set();
			try
			{
				// Removals are handled before the CanHandleInboundEvents check, so locally stored
				// messages are still deleted while the module is suspended.
				if (itemNotification.NotificationType == ExchangeItemNotification.NotificationTypes.RemoveMailFromFolder)
				{
					Logger.LogDebugFormat("Deleting message: {0}", ((ServiceId)itemNotification.ID).UniqueId);
					MailManager.DeleteMessageById(((ServiceId)itemNotification.ID).UniqueId);
					return;
				}
				if (!EmailClientExchange.CanHandleInboundEvents)
				{
					Logger.LogDebug("Module suspended and channel clustering disabled -> Polling for e-mails skipped.");
					return;
				}
				ExchangeService exchangeService = EmailClientExchange.GetExchangeService();
				Logger.LogDebug("Fetching message details...");
				// The item id is rebuilt from the notification's UniqueId before the message is
				// fetched with its details.
				EmailReadArgs args = GetExchangeMessageDetails(exchangeService, (ItemId)(((ServiceId)(itemNotification).ID).UniqueId));
				Logger.LogDebug("Forwarding Message...");
				if (EmailRead != null)
				{
					lock (m_objReadEmailLock)
					{
						EmailRead(args);
					}
				}
			}
			catch (ServiceResponseException sre)
			{
				// ErrorItemNotFound is expected when the item left the folder between the event
				// and the bind, so it is logged only as a warning.
				if (sre.ErrorCode == ServiceError.ErrorItemNotFound)
				{
					Logger.LogWarnFormat("Message with ID {0} not found in Exchange. Possible it was moved by a rule to another folder.", ((ServiceId)itemNotification.ID).UniqueId);
				}
				else
				{
					Logger.LogErrorFormat("Error handling Notification: {0}", Evtaria.Common.ExceptionHandling.ExceptionHelper.GetExceptionAsText(sre));
				}
			}
			catch (Exception ex)
			{
				Logger.LogErrorFormat("Error handling Notification: {0}", Evtaria.Common.ExceptionHandling.ExceptionHelper.GetExceptionAsText(ex));
			}
		}

		#endregion
		#region method ListenForNewEmailPushes(int port, string strPublicListeningAddress, int nServerResponse, FolderId folderId, long iPushFrequency)

		/// <summary>
		/// Replaces any existing push listener, opens the local port, subscribes, and then blocks
		/// until the server's first response or the timeout. Port failures raise ErrorOpeningPort
		/// with the port; everything after that raises ErrorSubscribing.
		/// </summary>
		public void ListenForNewEmailPushes(int port, string strPublicListeningAddress, int nServerResponse, FolderId folderId, long iPushFrequency)
		{
			// Errors while closing the old listener are logged, not thrown, so a broken listener
			// cannot block setting up a new one.
			if (m_pushlistener != null)
			{
				Logger.LogDebug(this, "ListenForNewEmailPushes", "", "Closing Push listener...");
				try
				{
					if (m_serverRespondedDelegate != null)
					{
						m_pushlistener.ServerResponseReceived -= m_serverRespondedDelegate;
					}
					if (m_notificationReceivedDelegate != null)
					{
						m_pushlistener.NotificationReceived -= m_notificationReceivedDelegate;
					}
					m_pushlistener.Dispose();
					m_pushlistener = null;
					m_notificationReceivedDelegate = null;
					m_serverRespondedDelegate = null;
				}
				catch (Exception ex)
				{
					Logger.LogError(this, "ListenForNewEmailPushes", "", "Error closing existing Push listener: " + Logger.FormatExceptionLogString(ex));
				}
			}
			m_pushlistener = new ExchangePushListener(null, port, strPublicListeningAddress, Logger);
			m_notificationReceivedDelegate = new NotificationReceivedDelegate(Email_NotificationReceived);
			m_pushlistener.NotificationReceived += m_notificationReceivedDelegate;
			m_serverRespondedDelegate = new ServerResponseDelegate(Email_ServerResponded);
			m_pushlistener.ServerResponseReceived += m_serverRespondedDelegate;

			try
			{
				m_pushlistener.OpenPort();
			}
			catch (Exception ex)
			{
				throw new ModuleStatusException(ServiceStatuses.ErrorOpeningPort, new object[] { port }, ex);
			}
			try
			{
				// The reset happens before StartListening so that only a response to this
				// subscription can end the wait below.
				m_eventServerResponse.Reset();
				ExchangeService service = EmailClientExchange.GetExchangeService();
				m_pushlistener.StartListening(service, folderId, iPushFrequency);

				Logger.LogDebug("Listening started.");
				// Converts seconds to milliseconds, with zero or a negative value meaning 60000.
				// For example, 30 becomes 30000 and 0 becomes 60000.
				nServerResponse = nServerResponse <= 0 ? 60000 : nServerResponse * 1000;
				if (!m_eventServerResponse.WaitOne(nServerResponse))
				{
					throw new TimeoutException(String.Format("No subscription response from server after 60 seconds. Possibly the exchange server is not able to connect to {0}:{1}.", m_pushlistener.ListeningUri, port));
				}
			}
			catch (Exception ex)
			{
				throw new ModuleStatusException(ServiceStatuses.ErrorSubscribing, ex);
			}
		}

		#region method GetExchangeMessageDetails(ExchangeService service, ItemId itemId) : EmailReadArgs

		/// <summary>
		/// Binds the message once with a plain-text body and, when UseHTMLContent is set, a second
		/// time for the HTML body only. Message holds the first bind, so its Body is the text
		/// version. Html stays null when HTML content is off.
		/// </summary>
		public EmailReadArgs GetExchangeMessageDetails(ExchangeService service, ItemId itemId)
		{
			PropertySet pset = new PropertySet(
				ItemSchema.Id,
				EmailMessageSchema.From,
				EmailMessageSchema.ToRecipients,
				ItemSchema.Subject,
				ItemSchema.Body,
				EmailMessageSchema.IsRead,
				ItemSchema.DateTimeReceived,
				ItemSchema.HasAttachments,
				ItemSchema.Attachments
				);
			pset.RequestedBodyType = BodyType.Text;

			EmailMessage email = EmailMessage.Bind(service, itemId, pset);
			string strText = (string)email.Body;
			string strHtml = null;
			if (UseHTMLContent)
			{
				pset = new PropertySet(ItemSchema.Id, ItemSchema.Body);
				pset.RequestedBodyType = BodyType.HTML;
				var hmail = EmailMessage.Bind(service, itemId, pset);
				strHtml = hmail.Body.Text;
			}

			EmailReadArgs args = new EmailReadArgs()
			{

				Message = email,
				Text = strText,
				Html = strHtml

			};
			return args;
		}
		#endregion

		private ExchangePushListener m_pushlistener = null;

		#endregion

		#region method ReadEmails(FolderId folderId, bool? bUnreadEmailsOnly, DateTime? dtNewerThanDate, EmailReadDelegate emailReadDelegate)

		#region method ReadEmails(FolderId folderId, bool? bUnreadEmailsOnly, DateTime? dtNewerThanDate, bool bMarkAsReadOnceRead, EmailShouldReadDelegate emailShouldReadDelegate, EmailReadDelegate emailReadDelegate)

		/// <summary>
		/// Searches the folder in pages of 50, using only id and received time, and fetches full
		/// details only for items that emailShouldReadDelegate accepts (all items when it is null).
		/// Each message goes to emailReadDelegate if one is given, otherwise to EmailRead. The lock
		/// is taken per page, so notifications can run between pages.
		/// </summary>
		public void ReadEmails(
			FolderId folderId,
			bool? bUnreadEmailsOnly,
			DateTime? dtNewerThanDate,
			bool bMarkAsReadOnceRead,
			EmailShouldReadDelegate emailShouldReadDelegate,
			EmailReadDelegate emailReadDelegate)
		{
			ItemView view = new ItemView(50);
			view.PropertySet = new PropertySet(ItemSchema.Id, ItemSchema.DateTimeReceived);

			FindItemsResults<Microsoft.Exchange.WebServices.Data.Item> findResults = null;
			if (!EmailClientExchange.CanHandleInboundEvents)
			{
				Logger.LogDebug("Module suspended and channel clustering disabled -> Reading of new e-mails skipped.");
				return;
			}

			do
			{
				lock (m_objReadEmailLock)
				{
					ExchangeService exchangeService = EmailClientExchange.GetExchangeService();

					List<SearchFilter> searchFilters = new List<SearchFilter>();
					// Filters are combined with And. With neither filter set, sf stays null and
					// the search returns every item.
					if (bUnreadEmailsOnly != null && bUnreadEmailsOnly == true)
					{
						SearchFilter.IsEqualTo filterUserRead = new SearchFilter.IsEqualTo(
							Microsoft.Exchange.WebServices.Data.EmailMessageSchema.IsRead, false);
						searchFilters.Add(filterUserRead);
					}
					if (dtNewerThanDate != null)
					{
						SearchFilter.IsGreaterThanOrEqualTo filterDate = new SearchFilter.IsGreaterThanOrEqualTo(ItemSchema.DateTimeReceived, dtNewerThanDate.Value);
						searchFilters.Add(filterDate);
					}
					SearchFilter sf = null;
					if (searchFilters.Count > 0)
					{
						sf = new SearchFilter.SearchFilterCollection(LogicalOperator.And, searchFilters.ToArray());
					}
					// A null folderId means the mailbox Inbox.
					if (folderId == null)
					{
						Logger.LogDebug("Fetching Inbox Items...");
						findResults = exchangeService.FindItems(WellKnownFolderName.Inbox, sf, view);
					}
					else
					{
						Logger.LogDebug(String.Format("Fetching {0} Items...", folderId));
						findResults = exchangeService.FindItems(folderId, sf, view);
					}
					Logger.LogDebug(String.Format("{0} Items fetched.", findResults?.Items?.Count));
					foreach (EmailMessage item in findResults.Items)
					{
						if (emailShouldReadDelegate == null || emailShouldReadDelegate(item.Id.UniqueId, item.DateTimeReceived))
						{
							EmailReadArgs args = GetExchangeMessageDetails(exchangeService, item.Id);
							if (emailReadDelegate != null)
							{
								emailReadDelegate(args);
							}
							else if (EmailRead != null)
							{
								EmailRead(args);
							}
						}
					}
				}
				// Moves the view to the next page. For example, offsets 0, 50 and 100 are used for
				// three pages, and the loop stops when the server reports no more items.
				view.Offset += 50;
			} while (findResults.MoreAvailable);
		}

		#endregion

		#endregion
		#endregion
	}

	#endregion
}
