/*
 * Gives access to the shared ClientAPIMain module and to two settings collections, and builds
 * messages that are sent through that module. GetMainModule creates and starts the module once per
 * HTTP cache and returns the same instance to later requests; the other methods take the module as
 * an argument. Alert actions go out either as a plain message built by Toolbox or as a
 * TicketMessageResponse command addressed to the Internal Profile Manager. A delivered status is
 * sent from stored message XML.
 */
using System;
using System.Linq;
using System.Web;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.WebService.EAClientAPI.Common;
using Evtaria.WebService.EAClientAPI.Data;
using Evtaria.WebService.EAClientAPI.Logging;
using Evtaria.WebService.EAClientAPI.Models;
using Evtaria.WebService.EAClientAPI.Models.Alerts;

namespace Evtaria.WebService.EAClientAPI.Module
{
    public static class ModuleManager
    {
        #region Fields

        /// <summary>
        /// Settings are read by key and type from the PushNotificationsModule and EAClientAPI
        /// collections, which all callers of this class share.
        /// </summary>
        private static readonly KeyValueCollectionManager _pushModuleSettings =
            new KeyValueCollectionManager("PushNotificationsModule", TimeSpan.FromMinutes(1));
        private static readonly KeyValueCollectionManager _clientApiSettings =
            new KeyValueCollectionManager("EAClientAPI", TimeSpan.FromMinutes(1));
        /// <summary>
        /// Guards the creation of the cached module in GetMainModule.
        /// </summary>
        private static readonly object _mainLock = new object();

        #endregion Fields

        #region Methods

        #region GetMainModule

        public static ClientAPIMain GetMainModule(HttpContext httpContext, string strQueueName)
        {
            // Without a context there is no cache to hold the module, so the caller gets null.
            if (httpContext == null) return null;

            // The creating check and the insert below are locked, so two first requests at once
            // share one instance.
            var main = httpContext.Cache["Main"] as ClientAPIMain;
            if (main != null) return main;
            lock (_mainLock)
            {
            main = httpContext.Cache["Main"] as ClientAPIMain;
            // Create a new ClientAPIMain instance.
            if (main == null)
            {
                // The module is started before it is cached, so a request that reads the cache
                // without the lock never gets an unstarted module. If StartModule throws, nothing
                // is cached and the next request tries again.
                main = new ClientAPIMain(HttpContext.Current.Request.PhysicalApplicationPath, strQueueName);
                main.StartModule();
                httpContext.Cache["Main"] = main;
            }
            }
            return main;
        }

        #endregion GetMainModule

        #region GetPushModuleSetting

        /// <summary>
        /// Returns text, so callers compare the result against strings such as true.ToString().
        /// </summary>
        public static string GetPushModuleSetting(string strKey, string strType)
        {
            return _pushModuleSettings.GetValueString(strKey, strType);
        }

        #endregion GetPushModuleSetting

        #region GetClientApiSetting

        public static string GetClientApiSetting(string strKey, string strType)
        {
            return _clientApiSettings.GetValueString(strKey, strType);
        }

        #endregion GetClientApiSetting

        #region SendAlertAction

        /// <summary>
        /// Does nothing when the module or profile is null. The attachment is saved and linked only
        /// when both its name and data are non-empty. It is saved before being added to the
        /// message, keyed by the unique ID and the profile ID.
        /// </summary>
        public static void SendAlertAction(ClientAPIMain module, ClientProfile profile, int nUniqueID, string strShortID, string strMessageCommand, string strText, string strAttachmentName, string strAttachmentData)
        {
            if (module == null || profile == null) return;
            var msg = Toolbox.CreateMessage(profile.Name, strMessageCommand, strShortID, strText);
            if (!string.IsNullOrEmpty(strAttachmentName) &&
                !string.IsNullOrEmpty(strAttachmentData))
            {
                Toolbox.SaveAttachment(strAttachmentData, strAttachmentName, nUniqueID, profile.Id);
                msg = Toolbox.AddAttachmentToMessage(strAttachmentName, nUniqueID, profile.Id, msg);
            }
            module.SendMessage(msg);
        }

        #endregion SendAlertAction

        #region SendAlertActionAsCommand

        /// <summary>
        /// Wraps the reason text as content with no attachment and defers to the full overload.
        /// </summary>
        public static void SendAlertActionAsCommand(ClientAPIMain module, ClientProfile profile, int nUniqueID, AlertAction alertAction, string strReason)
        {
            var content = new AlertActionContent
            {
                Text = strReason
            };
            SendAlertActionAsCommand(module, profile, nUniqueID, alertAction, content);
        }

        /// <summary>
        /// Unlike SendAlertAction, this overload throws ArgumentNullException for a null module or
        /// profile. The status text is derived from the alert action. The deviceid and
        /// userid_external headers are written only when they are set, and null content sends an
        /// empty ResolutionText.
        /// </summary>
        public static void SendAlertActionAsCommand(ClientAPIMain module, ClientProfile profile,
            int nUniqueID, AlertAction alertAction, AlertActionContent content)
        {
            if (module == null || profile == null) throw new ArgumentNullException("module and profile must not be null");
            string strAlertNotificationStatus = Toolbox.GetNewAlertNotificationStatusByAlertAction(alertAction);
            var msg = Evtaria.Xml.CXMLMessage.CreateCommandMessage();

            msg.PutNode("mm_message/mm_header/@from", profile.Name);
            msg.PutNode("mm_message/mm_header/@username", profile.Name);
            msg.PutNode("mm_message/mm_header/@service_from", module.GetServiceFrom(true));
            msg.PutNode("mm_message/mm_header/@service_to", Evtaria.Xml.CXMLMessage.CreateModuleAddress("Internal Profile Manager"));
            msg.PutNode("mm_message/mm_header/@device", profile.Device);

            //optional fields
            if (profile.DeviceID != null)
            {
                msg.PutNode("mm_message/mm_header/@deviceid", profile.DeviceID);
            }
            if (profile.UserIDExternal != null)
            {
                msg.PutNode("mm_message/mm_header/@userid_external", profile.UserIDExternal);
            }
            msg.PutNode("mm_message/mm_command/@name", "TicketMessageResponse");
            msg.PutCommandParameter("ResponseSender", profile.Name);
            msg.PutCommandParameter("MediaType", Toolbox.GetMediaType(profile.Device));
            msg.PutCommandParameter("TicketIDs", nUniqueID.ToString());
            msg.PutCommandParameter("TicketMessageStatus", strAlertNotificationStatus);
            msg.PutCommandParameter("ResolutionText", content != null ? content.Text : "");

            // For CISCO devices, the push setting must equal "True" for the message to be routed
            // through the push service and to request a user message acknowledgement; any other
            // value leaves the message as it is.
            if (profile.Device == "CISCO")
            {
                //is it enabled in settings;
                if (GetPushModuleSetting("PushAlertNotificationUpdates", "CISCO") == true.ToString())
                {
                    msg.PutNode("mm_message/mm_header/@service_opposite", Toolbox.GetPushRoutingService(profile.Device));
                    msg.PutCommandParameter("SendUserMessageAck", "1");
                }
            }
            if (content != null && !string.IsNullOrEmpty(content.AttachmentName) &&
              !string.IsNullOrEmpty(content.AttachmentData))
            {
                Toolbox.SaveAttachment(content.AttachmentData, content.AttachmentName, nUniqueID, profile.Id);
                // The returned message replaces msg, and that is what gets sent.
                msg = Toolbox.AddAttachmentToMessage(content.AttachmentName, nUniqueID, profile.Id, msg);
            }
            module.Logger.LogDebugFormat("Sending \"{0}\" for alert with ID={1} and user={2} to kernel.", strAlertNotificationStatus, nUniqueID, profile.Name);

            module.SendMessage(msg);
        }

        #endregion SendAlertActionAsCommand

        /// <summary>
        /// Rebuilds an XML message from the stored text and sends it with status "delivered"; a
        /// null module makes this a no-op.
        /// </summary>
        public static void SendDeliveredStatus(ClientAPIMain module, string strMessageData)
        {
            if (module == null) return;
            module.SendStatusMessage(Evtaria.Xml.CXMLMessage.CreateXmlMessage(strMessageData), "delivered", 0, string.Empty);
        }

        #endregion Methods
    }
}
