/*
 * Upgrades stored alerts once per process on a background thread that runs with the starting
 * request's HTTP context. A static lock serialises runs, and a static flag records success. When
 * the stored version is 4.5 or lower, the upgrade runs and the version is then raised to "4.9".
 * Failures are logged and leave the flag unset, so a later call tries again.
 */
using System;
using System.Threading;
using System.Web;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA;
using Evtaria.Web.Http;

namespace Evtaria.Web.UI.Alerts
{
    public class AlertUpgrader
    {
        static object m_objUpgradingAlertsLock = new object();

        static bool m_bAlertsUpgraded = false;

        public static bool AlertsUpgraded
        {
            get { return m_bAlertsUpgraded; }
            set { m_bAlertsUpgraded = value; }
        }

        public static void StartAlertUpgrade()
        {
            // The thread takes the caller's request context, without which UpgradeAlerts returns.
            HttpContext httpContext = HttpContextManager.GetCurrentHttpContext();
            Thread thread = new Thread(new ThreadStart(delegate { HttpContext.Current = httpContext; UpgradeAlerts(); }));
            thread.Start();
        }

        public static void UpgradeAlerts()
        {
            lock (m_objUpgradingAlertsLock)
            {
                // Returns before touching the flag, so a call without a context leaves the upgrade
                // to a later call.
                if (HttpContextManager.GetCurrentHttpContext() == null)
                    return;

                // Perform on first request if alerts have not been upgraded before
                if (AlertsUpgraded)
                    return;

                try
                {
                    // Check current version
                    if (KeyValueCollectionManager.GetCurrentEAVersion() <= 4.5)
                    {
                        WebDiagnostics.Current.Logger.LogInfo("Upgrading alerts");

                        // Perform upgrade
                        Evtaria.DataAccess.EA.Alerts.TicketDataManager.UpgradeAlerts(Int32.MaxValue);

                        // Mark alert upgrade as done
                        KeyValueCollectionManager.UpdateValue("MMEA", "Version", null, "4.9");

                        WebDiagnostics.Current.Logger.LogInfo("Alerts upgrade completed.");
                    }
                    // Set on success and also when the version is already above 4.5, so the
                    // version check itself runs only once.
                    AlertsUpgraded = true;
                }
                catch (Exception ex)
                {
                    // A failure while logging is swallowed, so the background thread never dies
                    // with an unhandled exception.
                    try
                    {
                        WebDiagnostics.Current.HandleException(ex, WebExceptionLevel.Error, WebExceptionFlags.WriteToLog);
                    }
                    catch {}
                }
            }
        }
    }
}
