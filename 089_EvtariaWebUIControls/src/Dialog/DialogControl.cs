/*
 * Provides an abstract base for a modal dialog user control whose open and updated flags live in a
 * PageSettings object rather than in fields. OnInit names the settings after the concrete type and
 * registers the three state keys, so the flag properties and client-ID lookups work after it.
 * OpenDialog and ResetDialog change those flags and force the settings UpdatePanel to refresh, and
 * CloseDialog runs a cancellable closing event before resetting and raising the closed event. At
 * PreRender and Render the control registers itself with the ScriptManager, which then asks it for
 * a descriptor holding a client-side initialization call built from client IDs and callback names.
 */
using AjaxControlToolkit;
using Evtaria.Web.UI.Controls.PageSettings;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Evtaria.Web.UI.Controls.Dialog {
  public abstract class DialogControl : UserControl, IScriptControl {
    /// <summary>
    /// KEYS lists every flag key so OnInit can register all three with PageSettings before any flag
    /// property reads or writes them.
    /// </summary>
    private static class StateKeys {
      public static string STATE_DIALOG_OPEN = "STATE_DIALOG_OPEN";
      public static string STATE_CONTENT_UPDATED = "STATE_CONTENT_UPDATED";
      public static string STATE_OPEN_DIALOG = "STATE_OPEN_DIALOG";
      public static String[] KEYS = new String[] { STATE_DIALOG_OPEN, STATE_CONTENT_UPDATED, STATE_OPEN_DIALOG };
    }

    public const string     ATTRIBUTE_TR_INACTIVE = "inactive";

    private string          m_strClientOnEndRequestCallback = string.Empty;
    private string          m_strClientOnBeginRequestCallback = string.Empty;
    private string          m_strClientOnLoadCallback = string.Empty;
    private string          m_strClientOnShowCallback = string.Empty;
    private string          m_strClientOnHideCallback = string.Empty;

    /// <summary>
    /// Subclasses get two of the keys; the open-request key has no protected copy.
    /// </summary>
    protected string        STATE_DIALOG_OPEN = StateKeys.STATE_DIALOG_OPEN;
    protected string        STATE_CONTENT_UPDATED = StateKeys.STATE_CONTENT_UPDATED;

    private const string    RESOURCE_SCRIPT = "Evtaria.Web.UI.Controls.Dialog.scripts.DialogControl.js";
    /// <summary>
    /// Defaults to false, and while false GetScriptDescriptors emits the descriptor without the
    /// doInitCallback property.
    /// </summary>
    private bool            m_bDialogScriptEnabled;

    protected   DialogControl() {
    }

    public abstract bool PostbackOnClose { get; }
    public abstract Control CloseDialogControl { get; }
    public abstract Control CloseDialogButton { get; }
    public abstract ModalPopupExtender PopupExtender { get; }
    public abstract WebPageSettings PageSettings { get; }
    public abstract UpdatePanel UpdatePanelPageSettings { get; }

    public event DialogClosingDelegate DialogClosing;
    public event DialogClosedDelegate DialogClosed;

    /// <summary>
    /// True when the dialog is already open or an open has been requested but not yet reset.
    /// </summary>
    public bool OpeningState {
      get { return DialogOpen || StateOpenDialog; }
    }

    public bool DialogOpen {
      get { return PageSettings.GetValueBool(StateKeys.STATE_DIALOG_OPEN); }
      set { PageSettings.SetValue(StateKeys.STATE_DIALOG_OPEN, value); }
    }

    public bool StateOpenDialog{
      get { return PageSettings.GetValueBool(StateKeys.STATE_OPEN_DIALOG); }
      set { PageSettings.SetValue(StateKeys.STATE_OPEN_DIALOG, value); }
    }

    public bool ContentUpdated {
      get { return PageSettings.GetValueBool(StateKeys.STATE_CONTENT_UPDATED); }
      set { PageSettings.SetValue(StateKeys.STATE_CONTENT_UPDATED, value); }
    }

    public bool DialogScriptEnabled {
      get { return m_bDialogScriptEnabled; }
      set { m_bDialogScriptEnabled = value; }
    }

    public string ClientOnEndRequestCallback {
      get { return m_strClientOnEndRequestCallback; }
      set { m_strClientOnEndRequestCallback = value; }
    }

    public string ClientOnBeginRequestCallback {
      get { return m_strClientOnBeginRequestCallback; }
      set { m_strClientOnBeginRequestCallback = value; }
    }

    public string ClientOnLoadCallback {
      get { return m_strClientOnLoadCallback; }
      set { m_strClientOnLoadCallback = value; }
    }

    public string ClientOnShowCallback {
      get { return m_strClientOnShowCallback; }
      set { m_strClientOnShowCallback = value; }
    }

    public string ClientOnHideCallback {
      get { return m_strClientOnHideCallback; }
      set { m_strClientOnHideCallback = value; }
    }

    #region Methods

    /// <summary>
    /// Sets only the open-request flag, not DialogOpen, and forces the settings panel to refresh
    /// even if the dialog is not yet open.
    /// </summary>
    public virtual void OpenDialog() {
      StateOpenDialog = true;
      UpdatePanel(UpdatePanelPageSettings, true);
    }

    /// <summary>
    /// The closing event args are built only when a handler is attached; if a handler sets Cancel,
    /// neither ResetDialog nor DialogClosed runs. With no handlers the close always proceeds.
    /// </summary>
    public virtual void CloseDialog(DialogClosedEventArgs args) {
      if (DialogClosing != null) {
        DialogClosingEventArgs ePre = new DialogClosingEventArgs();
        ePre.Saved = args.Saved;
        ePre.Tag = args.Tag;
        DialogClosing(this, ePre);
        if (ePre.Cancel) {
          return;
        }
      }
      ResetDialog();
      if (DialogClosed != null) {
        DialogClosed(this, args);
      }
    }

    public virtual void CloseDialog(bool bSaved) {
      CloseDialog(new DialogClosedEventArgs(bSaved));
    }

    /// <summary>
    /// Refreshes when forced or while the dialog is open, so an unforced call on a closed dialog
    /// does nothing.
    /// </summary>
    protected void UpdatePanel(UpdatePanel updatePanel, bool bMustUpdate) {
      if (bMustUpdate || DialogOpen) {
        updatePanel.Update();
      }
    }

    protected void UpdatePanel(UpdatePanel updatePanel) {
      UpdatePanel(updatePanel, false);
    }

    protected abstract void ResettingDialog();

    /// <summary>
    /// Reads DialogOpen before clearing it; only a dialog that was open gets its request flag
    /// cleared, a forced refresh and the ResettingDialog hook. For example, with DialogOpen false
    /// and StateOpenDialog true, StateOpenDialog stays true.
    /// </summary>
    public virtual void ResetDialog() {
      bool bNotified = DialogOpen;
      DialogOpen = false;
      if (bNotified) {
        StateOpenDialog = false;
        UpdatePanel(UpdatePanelPageSettings, true);
        ResettingDialog();
      }
    }

    /// <summary>
    /// Resolves the key through PageSettings.GetKey to the hidden field's client ID, which depends
    /// on OnInit having added the keys.
    /// </summary>
    public string GetDialogOpenClientId() {
      return PageSettings.HiddenFields[PageSettings.GetKey(StateKeys.STATE_DIALOG_OPEN)].ClientID;
    }

    public string GetOpenDialogClientId() {
      return PageSettings.HiddenFields[PageSettings.GetKey(StateKeys.STATE_OPEN_DIALOG)].ClientID;
    }

    #endregion

    #region Overrides

    protected override void OnInit(EventArgs e) {
      // The settings ID is assigned before AddKeys, so the keys are registered under this
      // subclass's type name.
      PageSettings.SettingsID = GetType().Name;
      PageSettings.AddKeys(StateKeys.KEYS);
      base.OnInit(e);
    }

    protected override void OnPreRender(EventArgs e) {
      base.OnPreRender(e);

      // Registration is skipped without a page or when ClientID equals ID; Render uses the same
      // test, plus DesignMode, before asking for descriptors.
      if (Page != null && ClientID != ID) {
        ScriptManager scriptManager = ScriptManager.GetCurrent(Page);
        if(scriptManager == null) {
          throw new InvalidOperationException("ScriptManager required on the page.");
        } else {
          scriptManager.RegisterScriptControl<DialogControl>(this);
        }
      }
      // Not forced, so the settings panel refreshes here only while DialogOpen is true.
      UpdatePanel(UpdatePanelPageSettings);
    }

    protected override void Render(HtmlTextWriter writer) {
      base.Render(writer);

      if(!DesignMode && Page != null && ClientID != ID) {
        ScriptManager.GetCurrent(Page).RegisterScriptDescriptors(this);
      }
    }

    /// <summary>
    /// Closing through the window control reports the result as not saved.
    /// </summary>
    protected virtual void CloseWindowDialog_Click(object sender, EventArgs e) {
      CloseDialog(false);
    }

    /// <summary>
    /// Closing through the dialog control reports the result as saved.
    /// </summary>
    protected virtual void CloseDialog_Click(object sender, EventArgs e) {
      CloseDialog(true);
    }

    #endregion

    #region IScriptControl Members
    public IEnumerable<ScriptDescriptor> GetScriptDescriptors() {
      // The client component is attached to the settings UpdatePanel's element, not to this
      // control.
      ScriptControlDescriptor descriptor = new ScriptControlDescriptor("Evtaria.Web.UI.Controls.Dialog.DialogControl", this.UpdatePanelPageSettings.ClientID);
      
      if(this.DialogScriptEnabled) {
        // Builds a doInitialize call with twelve arguments: client IDs and ID are quoted strings,
        // while callbacks are inserted unquoted as script expressions and become null when empty.
        StringBuilder sbInitCallback = new StringBuilder();

        sbInitCallback.Append("dialogControlInstance.doInitialize(");
        sbInitCallback.AppendFormat("\"{0}\",", this.PopupExtender.BehaviorID);
        sbInitCallback.AppendFormat("\"{0}\",", this.GetDialogOpenClientId());
        // A missing close control or button is passed as an empty quoted string rather than null.
        sbInitCallback.AppendFormat("\"{0}\",", (this.CloseDialogControl == null) ? String.Empty : this.CloseDialogControl.ClientID);
        sbInitCallback.AppendFormat("\"{0}\",", (this.CloseDialogButton == null) ? String.Empty : this.CloseDialogButton.ClientID);
        // With ClientOnLoadCallback set to onLoad this appends onLoad, and with it empty it
        // appends null,.
        sbInitCallback.AppendFormat("{0},", (string.IsNullOrEmpty(this.ClientOnLoadCallback)) ? "null" : this.ClientOnLoadCallback);
        sbInitCallback.AppendFormat("{0},", (string.IsNullOrEmpty(this.ClientOnEndRequestCallback)) ? "null" : this.ClientOnEndRequestCallback);
        // Emitted as a script boolean literal.
        sbInitCallback.AppendFormat("{0},", (this.PostbackOnClose) ? "true" : "false");
        sbInitCallback.AppendFormat("{0},", (string.IsNullOrEmpty(this.ClientOnShowCallback)) ? "null" : this.ClientOnShowCallback);
        sbInitCallback.AppendFormat("{0},", (string.IsNullOrEmpty(this.ClientOnHideCallback)) ? "null" : this.ClientOnHideCallback);
        // The tenth argument passes the begin-request callback, or null when it is empty.
        sbInitCallback.AppendFormat("{0},", (string.IsNullOrEmpty(this.ClientOnBeginRequestCallback)) ? "null" : this.ClientOnBeginRequestCallback);
        sbInitCallback.AppendFormat("\"{0}\",", this.GetOpenDialogClientId());
        // The last argument has no trailing comma, so the call closes cleanly.
        sbInitCallback.AppendFormat("\"{0}\"", this.ID);
        sbInitCallback.Append(");");

        String strInitCallback = sbInitCallback.ToString();

        // The whole call is sent as a single string property for the client script to run.
        descriptor.AddProperty("doInitCallback", strInitCallback);
      }
      yield return descriptor;
    }

    public IEnumerable<ScriptReference> GetScriptReferences() {
      // Points the page at the dialog script embedded as a web resource in this assembly.
      yield return new ScriptReference(this.Page.ClientScript.GetWebResourceUrl(typeof(DialogControl), RESOURCE_SCRIPT));
    }
    #endregion

    public string GetDisplayValue(string strValue) {
      // HTML-encodes the value for display.
      return this.Server.HtmlEncode(strValue);
    }

    protected bool RowIsActive(HtmlTableRow trContent) {
      String strInactive = trContent.Attributes[ATTRIBUTE_TR_INACTIVE];
      // A row counts as active unless its inactive attribute is exactly "1", so a missing
      // attribute or a value such as "0" means active.
      return (strInactive == null || !strInactive.Equals("1"));
    }

    protected void RowSetActive(HtmlTableRow trContent, bool bActive) {
      // Activating removes the attribute; deactivating sets it to "1", overwriting an existing
      // value or adding it.
      if (bActive) {
        if (trContent.Attributes[ATTRIBUTE_TR_INACTIVE] != null) {
          trContent.Attributes.Remove(ATTRIBUTE_TR_INACTIVE);
        }
      } else {
        if (trContent.Attributes[ATTRIBUTE_TR_INACTIVE] != null) {
          trContent.Attributes[ATTRIBUTE_TR_INACTIVE] = "1";
        } else {
          trContent.Attributes.Add(ATTRIBUTE_TR_INACTIVE, "1");
        }
      }
    }
  }
}
