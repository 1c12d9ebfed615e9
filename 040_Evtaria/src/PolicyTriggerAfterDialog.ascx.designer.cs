using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Evtaria.Web.UI;
using System.Web.UI;
using System;

public partial class controls_PolicyTriggerAfterDialog
{
    /// <summary>
    ///policyTrigger_hiddenButton control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected System.Web.UI.WebControls.Button policyTrigger_hiddenButton;

    /// <summary>
    ///Panel_PolicyTrigger control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected System.Web.UI.WebControls.Panel Panel_PolicyTrigger;

    /// <summary>
    ///m_lblPolicyTriggerHeader control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected System.Web.UI.WebControls.Label m_lblPolicyTriggerHeader;

    /// <summary>
    ///Label2 control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected System.Web.UI.WebControls.Label Label2;

    /// <summary>
    ///m_txtNumberOfOccurrences control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected System.Web.UI.WebControls.TextBox m_txtNumberOfOccurrences;

    /// <summary>
    ///Label1 control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected System.Web.UI.WebControls.Label Label1;

    /// <summary>
    ///m_periodWithin control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected TimeControl m_periodWithin;

    /// <summary>
    ///PolicyTrigger_ButtonOK control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected System.Web.UI.WebControls.Button PolicyTrigger_ButtonOK;

    /// <summary>
    ///PolicyTrigger_ButtonCancle control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected System.Web.UI.WebControls.Button PolicyTrigger_ButtonCancle;

    public event EventHandler Cancelled;
    public event EventHandler Saved;

    /// <summary>
    ///m_overlayPolicyTrigger control.
    ///</summary>
    /// <remarks>
    ///Auto-generated field.
    ///To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected ModalPopupExtender m_overlayPolicyTrigger;
}
