/*
 * Edits a recovery period, in seconds, inside a modal overlay. The accepted value lives in
 * TotalSeconds across postbacks. Show copies it into the period editor and opens the overlay. The
 * OK handler copies the editor's value back only if it passes validation and is positive;
 * otherwise the overlay stays open with an error header. Cancel raises Cancelled, then hides the
 * overlay and resets the editor, leaving TotalSeconds unchanged. Each open or close also registers
 * a client script call.
 */
using AjaxControlToolkit;
using System;

public partial class controls_RecoveryTimeDialog : System.Web.UI.UserControl
{
    public int? TotalSeconds
    { // Store it in a ViewState!
        get
        {
            // A missing ViewState entry casts to null, so this is null until a value is first
            // stored.
            return (int?)ViewState["TotalSeconds"];
        }
        set
        {
            ViewState["TotalSeconds"] = value;
        }
    }
    
    protected void Page_Load(object sender, EventArgs e)
    {

    }

    public void Show()
    {
        m_periodRecovery.TotalSeconds = TotalSeconds;
        // The header is reset to its normal text and style, clearing any error left over from an
        // earlier OK click.
        m_lblDuplicateSuppressionHeader.Text = Resources.StringTableDialogs.POLICY_RECOVERY_HEADER;
        m_lblDuplicateSuppressionHeader.CssClass = "";

        m_overlayRecoveryTime.Show();
        System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "OpenRecoveryTimeDialog", "Page.onContentPageOpenDialog(null);", true);
    }

    /// <summary>
    /// Duplicate suppression button ok click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void DuplicateSuppression_ButtonOK_Click(object sender, EventArgs e)
    {
        if (!m_periodRecovery.IsValid())
        {
            // Show is called again because the postback would otherwise close the overlay while
            // the error is displayed.
            m_overlayRecoveryTime.Show();
            if (m_periodRecovery.MaxSecondsExceeded)
            {
                m_lblDuplicateSuppressionHeader.Text = Resources.StringTableDialogs.POLICY_RECOVERY_ERROR_MAX_PERIOD_PROVIDED;
                // When the maximum was exceeded, the editor is set to 864000 seconds before the
                // user corrects it.
                m_periodRecovery.TotalSeconds = 864000;
            }
            else
            {
                m_lblDuplicateSuppressionHeader.Text = Resources.StringTableDialogs.POLICY_DUPLICATE_SUPPRESSION_VALID_PERIOD;
            }
            m_lblDuplicateSuppressionHeader.CssClass = "ErrorLabel";
        }
        else
        {
            // A value that passes validation but is missing or not positive is still rejected. For
            // example, 0 seconds shows the no-period error and leaves TotalSeconds as it was.
            if (!m_periodRecovery.TotalSeconds.HasValue || m_periodRecovery.TotalSeconds.Value <= 0)
            {
                m_overlayRecoveryTime.Show();
                m_lblDuplicateSuppressionHeader.Text = Resources.StringTableDialogs.POLICY_RECOVERY_ERROR_NO_PERIOD_PROVIDED;
                m_lblDuplicateSuppressionHeader.CssClass = "ErrorLabel";
            }
            else
            {
                // This is the only path that updates the stored TotalSeconds.
                TotalSeconds = m_periodRecovery.TotalSeconds;
                m_overlayRecoveryTime.Hide();
                System.Web.UI.ScriptManager.RegisterStartupScript(
                    this.Page, this.GetType(), "CloseRecoveryTimeDialog", "Page.onContentPageCloseDialog();", true);
            }
        }
    }

    public event EventHandler Cancelled;

    /// <summary>
    /// Duplicate suppression button cancle click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void DuplicateSuppression_ButtonCancle_Click(object sender, EventArgs e)
    {
        // Cancelled is raised before the hide and reset, so its handlers see the editor as the
        // user left it.
        if (Cancelled != null)
        {
            Cancelled(this, EventArgs.Empty);
        }

        m_overlayRecoveryTime.Hide();
        m_periodRecovery.Reset();
        System.Web.UI.ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "CloseRecoveryTimeDialog", "Page.onContentPageCloseDialog();", true);
    }
}
