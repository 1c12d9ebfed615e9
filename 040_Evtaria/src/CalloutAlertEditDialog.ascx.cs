using System;
using System.Web.UI;
using EAPortal.WebRoot.controls.policy;
using Evtaria.DataAccess.EA.Policies;

/// <summary>
/// Edits the alert of a callout: the callout's alert policy, in the policy alert dialog.
/// </summary>
public partial class controls_CalloutAlertEditDialog : UserControl
{
    protected controls_PolicyAlertEditDialog m_policyAlertEditDialog;

    public event EventHandler Completed;

    public int CalloutID
    {
        get { return ViewState["CalloutID"] as int? ?? -1; }
        private set { ViewState["CalloutID"] = value; }
    }

    protected void Page_Init(object sender, EventArgs e)
    {
        m_policyAlertEditDialog.Completed += m_policyAlertEditDialog_Completed;
    }

    /// <summary>
    /// Shows the first destination of the callout's policy.
    /// </summary>
    public void Show(int nCalloutID, int nPolicyID)
    {
        CalloutID = nCalloutID;
        PolicyXSLMetaData policyXsl = PolicyXSLMetaData.FromPolicy(PolicyDataManager.GetPolicyByID(nPolicyID));
        if (policyXsl != null)
            m_policyAlertEditDialog.Show(policyXsl, 0);
    }

    private void m_policyAlertEditDialog_Completed(object sender, EventArgs e)
    {
        if (Completed != null)
            Completed(this, e);
    }
}
