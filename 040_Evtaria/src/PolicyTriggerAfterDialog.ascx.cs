/*
 * A modal dialog that edits how many occurrences a policy trigger needs within a time period,
 * keeping both values in view state. Show copies the values into the textbox and period control,
 * then opens the overlay. OK checks the period first and then the count. A blank count clears both
 * values, while a valid positive count stores both; either way it closes the dialog and raises
 * Saved. Cancel raises Cancelled, then closes and resets the inputs.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Evtaria.DataAccess.EA;

public partial class controls_PolicyTriggerAfterDialog : System.Web.UI.UserControl
{
  /// <summary>
  /// Null means no period is set. It is cleared together with NumberOccurences.
  /// </summary>
  public int? TotalSeconds
  {
    get
    {
      return (int?)ViewState["TotalSeconds"];
    }
    set
    {
      ViewState["TotalSeconds"] = value;
    }
  }
  public int? NumberOccurences
  {
    get
    {
      return (int?)ViewState["NumberOccurences"];
    }
    set
    {
      ViewState["NumberOccurences"] = value;
    }
  }
  protected void Page_Load(object sender, EventArgs e)
  {

  }
  public void Show()
  {
    // A null count shows as an empty textbox.
    m_txtNumberOfOccurrences.Text = NumberOccurences.ToString();
    ResetTextboxError(m_txtNumberOfOccurrences);
    m_periodWithin.TotalSeconds = TotalSeconds;

    m_lblPolicyTriggerHeader.Text = Resources.StringTableDialogs.POLICY_TRIG_AFTER_HEADER;
    m_lblPolicyTriggerHeader.CssClass = "";
    m_overlayPolicyTrigger.Show();
    ScriptManager.RegisterStartupScript(Page, GetType(), "OpenPolicyTriggerDialog", "Page.onContentPageOpenDialog(null);", true);

  }
  /// <summary>
  /// Removes the " TextboxError" suffix that SetDialogError appends. A null CssClass is left alone.
  /// </summary>
  private void ResetTextboxError(TextBox txtSrcError)
  {
    if (txtSrcError.CssClass == null)
    {
      return;
    }
    txtSrcError.CssClass = txtSrcError.CssClass.Replace(" TextboxError", "");

  }
  /// <summary>
  /// Keeps the overlay open and turns the header into the error text.
  /// </summary>
  private void SetDialogError(string strError, TextBox txtSrcError)
  {
    m_overlayPolicyTrigger.Show();
    m_lblPolicyTriggerHeader.Text = strError;
    m_lblPolicyTriggerHeader.CssClass = "ErrorLabel";
    if (txtSrcError != null)
    {
      txtSrcError.CssClass += " TextboxError";
    }
  }
  public void PolicyTrigger_ButtonOK_Click(object sender, EventArgs e)
  {
    ResetTextboxError(m_txtNumberOfOccurrences);

    if (!m_periodWithin.IsValid())
    {
      SetDialogError(Resources.StringTableDialogs.POLICY_DUPLICATE_SUPPRESSION_VALID_PERIOD, null);
      return;
    }

    // A blank count clears both values, and the period is not stored.
    if (m_txtNumberOfOccurrences.Text.Trim() == string.Empty)
    {
      NumberOccurences = null;
      TotalSeconds = null;
    }
    else
    {
      int nValue;
      if (int.TryParse(m_txtNumberOfOccurrences.Text.Trim(), out nValue))
      {
        // Values of 0 or less are rejected, so the smallest accepted count is 1.
        if (nValue <= 0)
        {
          SetDialogError(Resources.StringTableDialogs.POLICY_TRIG_AFTER_ERROR_GREATER_THAN_0, m_txtNumberOfOccurrences);
          return;
        }
      }
      else
      {
        SetDialogError(Resources.StringTableDialogs.POLICY_TRIG_AFTER_ERROR_INVALID_NUM, m_txtNumberOfOccurrences);
        return;
      }

      // For example, the text " 3 " is stored as 3, together with the period control's total
      // seconds.
      NumberOccurences = nValue;
      TotalSeconds = m_periodWithin.TotalSeconds;
    }
    m_overlayPolicyTrigger.Hide();
    ScriptManager.RegisterStartupScript(Page, GetType(), "ClosePolicyTriggerDialog", "Page.onContentPageCloseDialog();", true);
    if (Saved != null)
      Saved(this, EventArgs.Empty);
  }
  /// <summary>
  /// Cancelled is raised before the overlay is hidden. The stored view state values are left
  /// unchanged.
  /// </summary>
  public void PolicyTrigger_ButtonCancle_Click(object sender, EventArgs e)
  {
    if (Cancelled != null)
      Cancelled(this, EventArgs.Empty);
    m_overlayPolicyTrigger.Hide();
    m_periodWithin.Reset();
    ResetTextboxError(m_txtNumberOfOccurrences);
    ScriptManager.RegisterStartupScript(Page, GetType(), "ClosePolicyTriggerDialog", "Page.onContentPageCloseDialog();", true);
  }
}
