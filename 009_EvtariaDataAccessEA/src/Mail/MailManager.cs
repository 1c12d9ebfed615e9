/*
 * Stores mailboxes and the messages tracked for them. Each method opens its own data context,
 * except the GetMailBox overload that takes a context, which UpdateMailBox reuses so that the row
 * it changes is tracked. Messages belong to a mailbox through MailBoxID. Deleting a mailbox does
 * not delete its messages here; DeleteMessages, DeleteMessagesExcept and ClearBeforeDate remove
 * messages separately.
 */
using Evtaria.DataAccess.EA.Database;
using Evtaria.Common.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.DataAccess.EA.Mail
{
  public class MailManager : BaseDataManager
  {
    public static MailBox CreateMailBox(string strAccount, int iProtocol, string strFolder, int iOptions)
    {
      using (MMEADataContext context = GetDataContext())
      {
        MailBox newMailBox = new MailBox 
        { 
          Account = strAccount, 
          Protocol = iProtocol, 
          Options=iOptions,
          Folder=strFolder
        };

        context.MailBoxes.InsertOnSubmit(newMailBox);
        context.SubmitChanges();

        return newMailBox;
      }
    }

    public static int InsertMailBox(MailBox item)
    {
      using (MMEADataContext context = GetDataContext())
      {
        context.MailBoxes.InsertOnSubmit(item);
        context.SubmitChanges();

        return item.ID;
      }
    }

    public static MailBox GetMailBox(string strAccount, int iProtocol, string strFolder)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // Folder matching has an explicit null branch. A null strFolder matches only rows whose
        // Folder is null, and a non-null strFolder needs an exact match. So a null folder and a
        // named folder never match each other.
        return context.MailBoxes.Where(m => m.Account==strAccount && m.Protocol==iProtocol && (strFolder==null && m.Folder==null || (strFolder!=null && m.Folder==strFolder))).FirstOrDefault();
      }
    }

    public static MailBox GetMailBox(int iID)
    {
      using (MMEADataContext context = GetDataContext())
      {
        return GetMailBox(context, iID);
      }
    }

    public static MailBox GetMailBox(MMEADataContext context, int iID)
    {
      return context.MailBoxes.Where(m=>m.ID==iID).FirstOrDefault();
    }

    public static void UpdateMailBox(MailBox item)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // An unknown ID throws ArgumentException. Otherwise the properties of item are copied onto
        // the tracked row and then saved.
        MailBox sqlData = GetMailBox(context, item.ID);
        if (null == sqlData)
        {
          throw new ArgumentException(String.Format("Can't update Mailbox. No mailbox for ID='{0}' found.", item.ID));
        }

        LinqHelper.CopyProperties(item, sqlData);
        context.SubmitChanges();
      }
    }

    public static void DeleteMailbox(MailBox item)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // Only item.ID is used for the lookup; the other fields of item are ignored. If no row
        // exists, nothing is deleted.
        MailBox mailbox = context.MailBoxes.Where(m => m.ID==item.ID).FirstOrDefault();

        if (mailbox!=null)
        {
          context.MailBoxes.DeleteOnSubmit(mailbox);
          context.SubmitChanges();
        }
      }
    }

    public static void DeleteMessages(MailBox item)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // Removes all messages of the mailbox but leaves the mailbox row itself.
        var mails = context.MailBoxMessages.Where(m => m.MailBoxID==item.ID);

        context.MailBoxMessages.DeleteAllOnSubmit(mails);
        context.SubmitChanges();
      }
    }

    public static void DeleteMessagesExcept(int nMailboxID, List<string> listMessagIDs)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // Keeps only messages whose MailID is in the list. An empty list deletes every message of
        // that mailbox.
        var mails = context.MailBoxMessages.Where(m => m.MailBoxID==nMailboxID && !listMessagIDs.Contains(m.MailID));

        context.MailBoxMessages.DeleteAllOnSubmit(mails);
        context.SubmitChanges();
      }
    }

    public static void ClearBeforeDate(DateTime dtDate, int iMailboxID)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // The comparison is strict, so a message received exactly at dtDate is kept.
        var mails = context.MailBoxMessages.Where(m => m.MailBoxID==iMailboxID && m.DateReceived < dtDate);

        context.MailBoxMessages.DeleteAllOnSubmit(mails);
        context.SubmitChanges();
      }
    }

    public static int TrackMessage(int nMailboxID, string strMailID, DateTime dtDateReceived, int nOptions)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // The stored procedure receives the date with milliseconds removed, so 10:15:30.750 is
        // passed as 10:15:30.
        dtDateReceived=Evtaria.Common.Helper.DateTimeHelper.RemoveMilliseconds(dtDateReceived );
        sp_TrackMailMessageResult result = context.sp_TrackMailMessage(nMailboxID, strMailID, dtDateReceived, nOptions).FirstOrDefault();
        context.SubmitChanges();

        // Column1 of the first result row from the stored procedure becomes the return value.
        return result.Column1;
      }
    }
    public static void DeleteMessageById(string strId)
    { 
      using (MMEADataContext context = GetDataContext())
      {
        // The lookup is by MailID across all mailboxes, and only the first matching message is
        // deleted.
        var messageToDelete = context.MailBoxMessages.Where(m => m.MailID == strId).FirstOrDefault();

        if (messageToDelete!=null)
        {
          context.MailBoxMessages.DeleteOnSubmit(messageToDelete);
          context.SubmitChanges();
        }
      }
    }

    public static MailBoxMessage GetLastMessage(int iMailboxID)
    {
      using (MMEADataContext context = GetDataContext())
      {
        // Returns the message with the latest DateReceived in the mailbox, or null when the
        // mailbox has no messages.
        return context.MailBoxMessages
                .Where(m => m.MailBoxID == iMailboxID)
                .OrderByDescending(m => m.DateReceived)
                .Take(1)
                .FirstOrDefault();
      }
    }

    public static int InsertMessage(MailBoxMessage item)
    {
      using (MMEADataContext context = GetDataContext())
      {
        context.MailBoxMessages.InsertOnSubmit(item);
        context.SubmitChanges();

        return item.ID;
      }
    }

    public static bool MessageExists(int iMailboxID, string strMailID, DateTime? dtReceived = default)
    {
      using (MMEADataContext context = GetDataContext())
      {
        var item = context.MailBoxMessages
                .Where(m => m.MailBoxID == iMailboxID)
                .Where(m => m.MailID == strMailID);

        // The date filter is added only when a date is given, and it needs an exact match with
        // DateReceived.
        if (dtReceived.HasValue)
        {
          item = item.Where(m => m.DateReceived == dtReceived);
        }

        return item.Any();
      }
    }
  }
}
