using System;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Mail;

namespace Evtaria.Modules.EmailModule
{
	/// <summary>
	/// The mailbox a client reads (account, protocol and folder) as the database keeps it: the
	/// mails already received, by their server ID, and the date of the newest.
	/// </summary>
	public class ClientMailBox
	{
		private MailBox m_mailBox;

		public int ID
		{
			get { return m_mailBox.ID; }
		}

		/// <summary>
		/// Null until a first reading of the mailbox has finished.
		/// </summary>
		public DateTime? LastReceived
		{
			get { return m_mailBox.LastReadReceived; }
		}

		/// <summary>
		/// The database ID of the last mail read, if any.
		/// </summary>
		public int? LastRead
		{
			get { return m_mailBox.LastReadID; }
		}

		/// <summary>
		/// Finds the mailbox in the database, or records it there.
		/// </summary>
		public void OpenMailbox(string strAccount, MailProtocols protocol, string strFolder)
		{
			m_mailBox = MailManager.GetMailBox(strAccount, (int)protocol, strFolder)
				?? MailManager.CreateMailBox(strAccount, (int)protocol, strFolder, 0);
		}

		public bool MailBoxMailExists(string strMailID)
		{
			return MailManager.MessageExists(ID, strMailID);
		}

		/// <summary>
		/// Records a received mail; with bUpdateMailBox the mailbox also takes it as the newest.
		/// </summary>
		public int MailBoxInsertNewMail(DateTime dtReceived, string strMailID, int nOptions, bool bUpdateMailBox = true)
		{
			int nID = MailManager.InsertMessage(new MailBoxMessage
			{
				MailBoxID = ID,
				MailID = strMailID,
				DateReceived = dtReceived,
				Options = nOptions
			});
			if (bUpdateMailBox)
			{
				UpdateMailBox(dtReceived, nID);
			}
			return nID;
		}

		/// <summary>
		/// A mail that MailManager.TrackMessage recorded as nID; with bUpdateMailBox the mailbox
		/// takes it as the newest.
		/// </summary>
		public void MailBoxMailInserted(int nID, DateTime dtReceived, string strMailID, int nOptions, bool bUpdateMailBox)
		{
			if (bUpdateMailBox)
			{
				UpdateMailBox(dtReceived, nID);
			}
		}

		/// <summary>
		/// Stores the date of the newest mail read (and its ID, where given).
		/// </summary>
		public void UpdateMailBox(DateTime? dtLastReceived, int? nLastReadID = null)
		{
			m_mailBox.LastReadReceived = dtLastReceived;
			if (nLastReadID.HasValue)
			{
				m_mailBox.LastReadID = nLastReadID;
			}
			MailManager.UpdateMailBox(m_mailBox);
		}
	}
}
