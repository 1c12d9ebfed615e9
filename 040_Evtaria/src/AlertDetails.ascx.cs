/*
 * Fills the retry message on init. The resource's {0} becomes an opening link whose click
 * re-requests the current alert details through client-side globals, and {1} closes it.
 */
using Evtaria.Web.UI.Alerts;
using Resources;

using System;
using System.Web.UI;

public partial class controls_AlertDetails : System.Web.UI.UserControl
{
    protected void Page_Init(object sender, EventArgs e)
    {
        m_alertDetailsRetry.Text = string.Format(UserMessages.ERROR_JAVASCRIPT_ALERT_RETRY,
                                                 "<a onclick='requestNewAlertDetailsWithLoadingPanel(m_currentAlertDetails.Id, " +
                                                 "false, " +
                                                 "true, " +
                                                 "m_currentAlertDetails.IsSingleNavigation, " +
                                                 "m_currentAlertDetails.ReferringAlertId);'>",
                                                 "</a>");
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
