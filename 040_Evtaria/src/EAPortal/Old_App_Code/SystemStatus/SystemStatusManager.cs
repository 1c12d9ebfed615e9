using Evtaria.DataAccess.EA.SystemStatus;
using Evtaria.Kernel.SystemStatus;
using Evtaria.Models.SystemStatus;
using Evtaria.Web.Security.EnterpriseAlert;
using Evtaria.Web.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;

namespace EAPortal.Old_App_Code.SystemStatus
{
    /// <summary>
    /// Shows the signed-in user the system's warnings and errors (the objects' statuses that the
    /// kernel writes), each as a notification on the page until the user closes it. The statuses
    /// are read at most once a minute a session; a closed notification comes back only when its
    /// object's status gets more critical.
    /// </summary>
    public static class SystemStatusManager
    {
        public const string SESSION_KEY_SYSTEM_STATUS = "SESSION_KEY_SYSTEM_STATUS";
        public static readonly TimeSpan CHECK_INTERVAL = TimeSpan.FromMinutes(1);

        private const string SCRIPT_KEY_NOTIFICATIONS = "SystemStatusNotifications";

        private static SystemStatusSessionInfo GetSessionInfo()
        {
            if (HttpContext.Current == null || HttpContext.Current.Session == null)
                return null;
            SystemStatusSessionInfo info = HttpContext.Current.Session[SESSION_KEY_SYSTEM_STATUS] as SystemStatusSessionInfo;
            if (info == null)
            {
                info = new SystemStatusSessionInfo { ObjectStatusInfosDisplayed = new List<ObjectStatusDisplayedInfo>(), LastSystemStatusCheck = DateTime.MinValue };
                HttpContext.Current.Session[SESSION_KEY_SYSTEM_STATUS] = info;
            }
            return info;
        }

        /// <summary>
        /// The ID of a notification: the kernel instance and the object.
        /// </summary>
        public static string GetNotificationId(ObjectStatusInfo status)
        {
            return status.KernelInstanceId + "_" + status.Object;
        }

        public static void CheckSystemStatusAndShow(Page page)
        {
            if (!MMIdentity.IsUserAuthenticated())
                return;
            SystemStatusSessionInfo info = GetSessionInfo();
            if (info == null)
                return;

            if (DateTime.UtcNow - info.LastSystemStatusCheck >= CHECK_INTERVAL)
            {
                List<ObjectStatusInfo> statuses = SystemStatusDataManager.GetObjectStatusInfos();
                info.MultiServerEnvironment = statuses.Select(s => s.KernelInstanceId).Distinct().Count() > 1;
                List<ObjectStatusDisplayedInfo> displayed = new List<ObjectStatusDisplayedInfo>();
                foreach (ObjectStatusInfo status in statuses.Where(s => s.Status != Status.OK))
                {
                    ObjectStatusDisplayedInfo previous = info.ObjectStatusInfosDisplayed.FirstOrDefault(d => GetNotificationId(d.ObjectStatus) == GetNotificationId(status));
                    bool bStillClosed = previous != null && previous.ClosedByUserAt.HasValue
                        && previous.ObjectStatus.Status == status.Status && !status.IsMoreCriticalThan(previous.ObjectStatus);
                    displayed.Add(new ObjectStatusDisplayedInfo { ObjectStatus = status, ClosedByUserAt = bStillClosed ? previous.ClosedByUserAt : null });
                }
                info.ObjectStatusInfosDisplayed = displayed;
                info.LastSystemStatusCheck = DateTime.UtcNow;
            }

            string strScript = string.Concat(info.ObjectStatusInfosDisplayed.Where(d => !d.ClosedByUserAt.HasValue).Select(d => string.Format(
                "showSystemNotification('{0}', '{1}', '{2}');",
                GetNotificationId(d.ObjectStatus), d.ObjectStatus.Status,
                HttpUtility.JavaScriptStringEncode(GetText(d.ObjectStatus, info.MultiServerEnvironment)))));
            if (strScript.Length > 0)
                ScriptManager.RegisterStartupScript(page, page.GetType(), SCRIPT_KEY_NOTIFICATIONS, strScript, true);
        }

        private static string GetText(ObjectStatusInfo status, bool bMultiServerEnvironment)
        {
            string strText = string.Format("{0}: {1} ({2})", status.Object, status.Status, status.Parameter);
            if (bMultiServerEnvironment && status.KernelInstance != null)
                strText = status.KernelInstance.HostName + " - " + strText;
            return strText;
        }

        /// <summary>
        /// The user closed the notification.
        /// </summary>
        public static void OnNotificationClosed(string strNotificationId)
        {
            SystemStatusSessionInfo info = GetSessionInfo();
            if (info == null)
                return;
            foreach (ObjectStatusDisplayedInfo displayed in info.ObjectStatusInfosDisplayed.Where(d => GetNotificationId(d.ObjectStatus) == strNotificationId))
                displayed.ClosedByUserAt = DateTime.UtcNow;
        }
    }
}
