/*
 * Tracks the lifecycle status of an asynchronous operation, together with an optional description,
 * exception and UTC timestamp, and keeps a history of every status that was set. Each SetStatus
 * call may only keep or advance the status, compared by the enum's numeric order, and appends a
 * snapshot copy of the new state to the history. Reset is the only way back: it clears the history
 * and returns to Unknown.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Evtaria.Modules.EA
{
	public class AsynchOperationStatusException : ArgumentException
	{
		internal AsynchOperationStatusException() {}
		internal AsynchOperationStatusException(string strMessage) : base(strMessage) {}
	}

	public class AsynchOperationInformation
	{
		public AsynchOperationStatus Status { get; private set; }
		public string Description { get; private set; }
		public Exception Exception { get; private set; }
		public DateTime Timestamp { get; private set; }

		/// <summary>
		/// Snapshots added here are built by the private constructor, so their own history lists
		/// stay empty.
		/// </summary>
		private readonly List<AsynchOperationInformation> m_listHistory = new List<AsynchOperationInformation>();

		public AsynchOperationInformation() { }
		public AsynchOperationInformation(AsynchOperationStatus status)
		{
			SetStatus(status);
		}
		private AsynchOperationInformation(AsynchOperationStatus status, string strDescription, Exception exception,
			DateTime dtTimestamp)
		{
			Status = status;
			Description = strDescription;
			Exception = exception;
			Timestamp = dtTimestamp;
		}

		public void SetStatus(AsynchOperationStatus status)
		{
			SetStatus(status, null, null);
		}
		public void SetStatus(AsynchOperationStatus status, string strDescription)
		{
			SetStatus(status, strDescription, null);
		}
		public void SetStatus(AsynchOperationStatus status, string strDescription, Exception exception)
		{
			// An equal status passes, so the same status can be set repeatedly, each call adding
			// another history entry; only a lower value throws, for example moving back from a
			// later stage to an earlier one.
			if (status < Status)
				throw new AsynchOperationStatusException(
					"Can not set the status to a value preceding the current asynch lifecycle status. Use the reset method to restart the operation status.");

			Status = status;
			Description = strDescription;
			Exception = exception;
			Timestamp = DateTime.UtcNow;

			CloneToList(this, m_listHistory);
		}
		/// <summary>
		/// Reset adds no entry to the history, so after it GetHistory returns an empty list until
		/// the next SetStatus call.
		/// </summary>
		public void Reset()
		{
			m_listHistory.Clear();
			Status = AsynchOperationStatus.Unknown;
			Description = null;
			Exception = null;
			Timestamp = DateTime.UtcNow;
		}
		public List<AsynchOperationInformation> GetHistory()
		{
			List<AsynchOperationInformation> listClone = new List<AsynchOperationInformation>();
			listClone.AddRange(m_listHistory);
			return listClone;
		}

		public override string ToString()
		{
			StringBuilder sbString = new StringBuilder(string.Format("[{0}] Status: {1}", Timestamp, Status));

			if (!string.IsNullOrEmpty(Description))
				sbString.AppendFormat(" | Description: {0}", Description);

			if (Exception != null && !string.IsNullOrEmpty(Exception.Message))
				sbString.AppendFormat(" | Exception: {0}", Exception.Message);

			return sbString.ToString();
		}

		private static void CloneToList(AsynchOperationInformation asynchInfo,
			List<AsynchOperationInformation> listAsynchInfo)
		{
			if (asynchInfo == null || listAsynchInfo == null)
				return;

			listAsynchInfo.Add(new AsynchOperationInformation(asynchInfo.Status, asynchInfo.Description,
				asynchInfo.Exception, asynchInfo.Timestamp));
		}
	}
}
