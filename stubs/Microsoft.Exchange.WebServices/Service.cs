// Stands in for the Exchange Web Services managed API (Microsoft.Exchange.WebServices, not served)
// and the Exchange server behind it: the members that the e-mail module's Exchange client calls.
// The server's mailboxes are held on this machine, one folder a mailbox under
// $TMP/ExchangeStandIn/<smtp address>/, one folder a mail folder (Inbox, Outbox, Sent Items,
// Deleted Items, or any other), one file <id>.eml a mail (see MailStore). Credentials are not checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Microsoft.Exchange.WebServices.Data
{
	public enum ExchangeVersion
	{
		Exchange2007_SP1,
		Exchange2010,
		Exchange2010_SP1,
		Exchange2010_SP2,
		Exchange2013,
		Exchange2013_SP1
	}

	public enum ConnectingIdType
	{
		PrincipalName,
		SID,
		SmtpAddress
	}

	[Flags]
	public enum TraceFlags : long
	{
		None = 0,
		EwsRequest = 1,
		EwsResponse = 2,
		EwsResponseHttpHeaders = 4,
		AutodiscoverRequest = 8,
		AutodiscoverResponse = 16,
		AutodiscoverResponseHttpHeaders = 32,
		AutodiscoverConfiguration = 64,
		DebugMessage = 128,
		EwsRequestHttpHeaders = 256,
		AutodiscoverRequestHttpHeaders = 512,
		All = long.MaxValue
	}

	public interface ITraceListener
	{
		void Trace(string traceType, string traceMessage);
	}

	public abstract class ExchangeCredentials
	{
		public static implicit operator ExchangeCredentials(NetworkCredential credentials)
		{
			return new WebCredentials(credentials);
		}
	}

	public sealed class WebCredentials : ExchangeCredentials
	{
		public WebCredentials(ICredentials credentials)
		{
			Credentials = credentials;
		}

		public ICredentials Credentials { get; private set; }
	}

	public sealed class OAuthCredentials : ExchangeCredentials
	{
		public OAuthCredentials(string token)
		{
			Token = token;
		}

		public string Token { get; private set; }
	}

	public sealed class ImpersonatedUserId
	{
		public ImpersonatedUserId(ConnectingIdType idType, string id)
		{
			IdType = idType;
			Id = id;
		}

		public ConnectingIdType IdType { get; set; }
		public string Id { get; set; }
	}

	public enum ServiceError
	{
		NoError,
		ErrorItemNotFound,
		ErrorFolderNotFound,
		ErrorMailboxConfiguration,
		ErrorInvalidSubscription
	}

	public class ServiceResponseException : Exception
	{
		public ServiceResponseException(ServiceError errorCode, string message)
			: base(message)
		{
			ErrorCode = errorCode;
		}

		public ServiceError ErrorCode { get; private set; }
	}

	public class AutodiscoverLocalException : Exception
	{
		public AutodiscoverLocalException(string message)
			: base(message)
		{
		}
	}

	/// <summary>
	/// The binding to one server: each call works on the mailbox folders of this machine.
	/// </summary>
	public class ExchangeService
	{
		public ExchangeService(ExchangeVersion requestedServerVersion)
		{
			RequestedServerVersion = requestedServerVersion;
			HttpHeaders = new Dictionary<string, string>();
		}

		public ExchangeVersion RequestedServerVersion { get; private set; }
		public bool UseDefaultCredentials { get; set; }
		public ExchangeCredentials Credentials { get; set; }
		public ITraceListener TraceListener { get; set; }
		public bool TraceEnabled { get; set; }
		public TraceFlags TraceFlags { get; set; }
		public ImpersonatedUserId ImpersonatedUserId { get; set; }
		public IDictionary<string, string> HttpHeaders { get; private set; }
		public Uri Url { get; set; }

		/// <summary>
		/// Finds the EWS address of the mailbox: known only for a mailbox that this machine holds.
		/// </summary>
		public void AutodiscoverUrl(string emailAddress)
		{
			Trace(TraceFlags.AutodiscoverRequest, "Autodiscover " + emailAddress);
			if (string.IsNullOrEmpty(emailAddress) || !Directory.Exists(MailStore.MailboxPath(emailAddress)))
			{
				throw new AutodiscoverLocalException("The Autodiscover service couldn't be located.");
			}
			Url = new Uri("https://localhost/EWS/Exchange.asmx");
		}

		public FindFoldersResults FindFolders(FolderId parentFolderId, SearchFilter searchFilter, FolderView view)
		{
			Trace(TraceFlags.EwsRequest, "FindFolder " + parentFolderId);
			string strParent = MailStore.FolderPath(this, parentFolderId);
			SearchOption option = view.Traversal == FolderTraversal.Deep ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
			string strMailbox = MailStore.MailboxOf(this, parentFolderId);
			List<Folder> folders = new List<Folder>();
			foreach (string strDir in Directory.Exists(strParent) ? Directory.GetDirectories(strParent, "*", option) : new string[0])
			{
				if (strDir.EndsWith(MailStore.AttachmentsSuffix))
					continue;
				Folder folder = new Folder(this, new FolderId(MailStore.FolderUniqueId(strMailbox, strDir)), Path.GetFileName(strDir));
				if (searchFilter == null || searchFilter.Matches(folder.GetPropertyValue))
					folders.Add(folder);
			}
			FindFoldersResults results = new FindFoldersResults();
			results.Folders.AddRange(folders.Skip(view.Offset).Take(view.PageSize));
			results.MoreAvailable = folders.Count > view.Offset + view.PageSize;
			Trace(TraceFlags.EwsResponse, results.Folders.Count + " folders");
			return results;
		}

		public FindItemsResults<Item> FindItems(WellKnownFolderName parentFolderName, SearchFilter searchFilter, ItemView view)
		{
			return FindItems(new FolderId(parentFolderName), searchFilter, view);
		}

		/// <summary>
		/// The folder's mails, the newest received first, filtered and paged as asked.
		/// </summary>
		public FindItemsResults<Item> FindItems(FolderId parentFolderId, SearchFilter searchFilter, ItemView view)
		{
			Trace(TraceFlags.EwsRequest, "FindItem " + parentFolderId);
			List<Item> items = MailStore.ReadFolder(this, parentFolderId).Cast<Item>()
				.Where(i => searchFilter == null || searchFilter.Matches(i.GetPropertyValue))
				.OrderByDescending(i => i.DateTimeReceived)
				.ToList();
			FindItemsResults<Item> results = new FindItemsResults<Item>();
			results.Items.AddRange(items.Skip(view.Offset).Take(view.PageSize));
			results.MoreAvailable = items.Count > view.Offset + view.PageSize;
			Trace(TraceFlags.EwsResponse, results.Items.Count + " items");
			return results;
		}

		public PullSubscription SubscribeToPullNotifications(IEnumerable<FolderId> folderIds, int timeout, string watermark, params EventType[] eventTypes)
		{
			Trace(TraceFlags.EwsRequest, "Subscribe (pull)");
			return new PullSubscription(this, folderIds, eventTypes);
		}

		/// <summary>
		/// The server calls the listener at <paramref name="url"/> with the folders' events, and
		/// with a status event every <paramref name="frequency"/> minutes that nothing happens.
		/// </summary>
		public PushSubscription SubscribeToPushNotifications(IEnumerable<FolderId> folderIds, Uri url, int frequency, string watermark, params EventType[] eventTypes)
		{
			Trace(TraceFlags.EwsRequest, "Subscribe (push) " + url);
			return new PushSubscription(this, folderIds, url, frequency, eventTypes);
		}

		internal void Trace(TraceFlags flag, string strMessage)
		{
			if (TraceEnabled && TraceListener != null && (TraceFlags & flag) != 0)
			{
				TraceListener.Trace(flag.ToString(), strMessage + Environment.NewLine);
			}
		}
	}
}

namespace Microsoft.Exchange.WebServices.Autodiscover
{
	public sealed class AutodiscoverError
	{
		public int ErrorCode { get; set; }
		public string Message { get; set; }
	}

	public class AutodiscoverRemoteException : Exception
	{
		public AutodiscoverRemoteException(string message, AutodiscoverError error)
			: base(message)
		{
			Error = error;
		}

		public AutodiscoverError Error { get; private set; }
	}
}
