/*
 * Lets the user edit column options in a modal dialog whose controls are handed to the
 * DialogControl base through the overridden properties. Saving validates the "ColumnOptions"
 * group; on success the dialog closes, and otherwise the body panel is refreshed so the errors
 * show.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Controls;
using Evtaria.Web.UI.Controls.Dialog;
using Evtaria.Web.UI.Controls.PageSettings;

public partial class TestDialog : DialogControl
{
    #region Page Load
    protected void m_btSave_Click(object sender, EventArgs e)
    {
        // Only validators in the "ColumnOptions" group run; when they pass, the dialog closes with
        // true and the return skips the refresh below.
        Page.Validate("ColumnOptions");
        if (Page.IsValid)
        {
            CloseDialog(true);
            return;
        }

        // Reached only when validation fails, so the dialog stays open.
        this.UpdatePanel(m_updatePanelBody);
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {

    }
    protected void Page_Init(object sender, EventArgs e)
    {
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
    }
    #endregion

    #region DialogControl Protected members

    public override  WebPageSettings PageSettings
    {
        get { return m_pageSettings; }
    }

    public override UpdatePanel UpdatePanelPageSettings
    {
        get { return m_updatePanelPageSettings; }

    }

    protected override void ResettingDialog()
    {
        // Resetting refreshes the body panel with the extra true flag, unlike the plain refresh
        // after a failed save.
        this.UpdatePanel(m_updatePanelBody, true);
    }

    /// <summary>
    /// The save button is reported as the close button, and m_btDialogClose below as the separate
    /// close control.
    /// </summary>
    public override Control CloseDialogButton
    {
        get { return m_btSave; }
    }

    public override Control CloseDialogControl
    {
        get { return m_btDialogClose; }
    }

    public override AjaxControlToolkit.ModalPopupExtender PopupExtender
    {
        get { return m_dialogModalPopupExtender; }
    }

    public override bool PostbackOnClose
    {
        get { return true; }
    }
    #endregion

}
