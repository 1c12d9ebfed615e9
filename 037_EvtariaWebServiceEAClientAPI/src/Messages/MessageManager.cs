/*
 * Handles a client's confirmation that a ticket message was delivered. It looks up the stored
 * message data by index through DataManager and passes that text to
 * ModuleManager.SendDeliveredStatus, which rebuilds it as an XML message and sends a "delivered"
 * status through the main module. The outcome goes back to the caller as an ActionResult, and
 * failures are logged rather than thrown.
 */
using System;
using System.Data;
using Evtaria.Common.Logging;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Media;
using Evtaria.DataAccess.EA.Messages;
using Evtaria.WebService.EAClientAPI.Common;
using Evtaria.WebService.EAClientAPI.Data;
using Evtaria.WebService.EAClientAPI.Logging;
using Evtaria.WebService.EAClientAPI.Models;
using Evtaria.WebService.EAClientAPI.Models.Alerts;
using Evtaria.WebService.EAClientAPI.Module;
using Evtaria.Xml;

namespace Evtaria.WebService.EAClientAPI.Messages
{
    public static class MessageManager
    {
        #region Properties

        private static CTraceLogger Logger
        { get { return LogManager.Logger; } }

        #endregion Properties

        #region Methods

        #region ConfirmDelivery

        public static ActionResult ConfirmDelivery(ClientAPIMain mainModule, ClientProfile clientProfile, int nMessageIndex)
        {
            try
            {
                string strMessageData = DataManager.GetTicketMessageData(nMessageIndex);
                // A null or empty lookup result counts as "not found", so the caller gets NotFound
                // and no status message is sent.
                if (string.IsNullOrEmpty(strMessageData))
                {
                    Logger.LogWarnFormat("Could not process delivery confirmation. Message with index '{0}' not found in the database.", nMessageIndex);
                    return ActionResult.NotFound;
                }
                // The user name is only logged after the status has been handed to the module, so
                // the log line does not appear if sending throws.
                ModuleManager.SendDeliveredStatus(mainModule, strMessageData);
                Logger.LogInfoFormat("User '{0}' confirmed the delivery of the message with index '{1}'.", clientProfile.Name, nMessageIndex);
                return ActionResult.Success;
            }
            catch (DataException exDe)
            {
                // DataException is caught before the general Exception so that database failures
                // get their own log text; both paths log the exception and return Failed.
                Logger.LogErrorFormat("Database error while confirming delivery of message with index '{0}'.", nMessageIndex);
                Logger.LogException(exDe);
                return ActionResult.Failed;
            }
            catch (Exception ex)
            {
                Logger.LogErrorFormat("Unknown error while confirming delivery of message with index '{0}'.", nMessageIndex);
                Logger.LogException(ex);
                return ActionResult.Failed;
            }
        }

        #endregion ConfirmDelivery

        #endregion Methods
    }
}
