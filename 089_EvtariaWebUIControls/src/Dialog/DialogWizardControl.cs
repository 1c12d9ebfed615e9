/*
 * Builds a dialog around an ASP.NET Wizard, with a derived class supplying the update panels, the
 * wizard, the confirm extender and the per-step validation groups. Progress flags are read and
 * written through PageSettings under keys registered in OnInit: first step passed, completed,
 * highest processed step, and summary-only. Next, previous and sidebar clicks each run
 * OnPreNavigate, then ValidateForCurrentStep, which validates the step's group and cancels on
 * failure, then OnNavigate. Sidebar data binding rebuilds parallel lists of buttons, validators
 * and validity flags in item order, and uses the progress flags to enable, bold or colour each
 * step link. GenerateSummaryTable walks each visible step's controls and pairs labels with input
 * values to build a read-only summary.
 */
using AjaxControlToolkit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;

namespace Evtaria.Web.UI.Controls.Dialog
{
    public abstract class DialogWizardControl : DialogControl
    {
        #region declaration

        /// <summary>
        /// Key names for the wizard's progress flags; KEYS lists all four so OnInit can register
        /// them with PageSettings in one call.
        /// </summary>
        private static class StateKeys
        {
            public static String STATE_WIZARD_SUMMARY_ENABLED_ONLY = "STATE_WIZARD_SUMMARY_ENABLED_ONLY";
            public static String STATE_WIZARD_COMPLETE = "STATE_WIZARD_COMPLETE";
            public static String STATE_WIZARD_FIRST_STEP_PASSED = "STATE_WIZARD_FIRST_STEP_PASSED";
            public static String STATE_STEPS_PROCESSED = "STATE_STEPS_PROCESSED";
            public static String[] KEYS = new String[]
            {
                STATE_WIZARD_SUMMARY_ENABLED_ONLY,
                STATE_WIZARD_COMPLETE,
                STATE_WIZARD_FIRST_STEP_PASSED,
                STATE_STEPS_PROCESSED
            };
        }

        #endregion

        /// <summary>
        /// ResetDialog updates both panels with the second argument true, and OnPreRender updates
        /// the content panel on every render.
        /// </summary>
        public abstract UpdatePanel UpdatePanelHeader { get; }
        public abstract UpdatePanel UpdatePanelWizardContent { get; }

        public abstract ConfirmButtonExtender ConfirmCloseButton { get; }

        /// <summary>
        /// Step indexes of this wizard are the indexes used in ValidationGroups,
        /// EnabledValidationGroups, HiddenWizardSteps and the sidebar lists.
        /// </summary>
        public abstract Wizard DialogWizard { get; }

        protected const string VALIDATION_GROUP_SIDEBAR = "SideBar";

        // collects the entry of m_sideBarButtons and m_sideBarValidators in FIFO manner
        private List<bool> m_sideBarValid = new List<bool>();
        // set to false if buttons should displayed when the state is not Ready
        private bool m_bSideBarNoError = true;

        /// <summary>
        /// Sidebar LinkButtons in data-binding order; a button's position (Count - 1 when it is
        /// added) is its step index, and the validator and validity lists use the same index.
        /// </summary>
        private List<LinkButton> m_sideBarButtons = new List<LinkButton>();
        private List<CustomValidator> m_sideBarValidators = new List<CustomValidator>();
        /// <summary>
        /// Set from the parent of each bound sidebar item, so it stays null until the sidebar has
        /// bound at least one item.
        /// </summary>
        private DataList m_sideBarDataList = null;

        /// <summary>
        /// One validation group name per step index; a step beyond the array, or one with a null or
        /// empty name, is never validated.
        /// </summary>
        public abstract string[] ValidationGroups { get; }

        /// <summary>
        /// Returns the wizard to step 0 and clears the progress flags, with StepsProcessed set to
        /// -1 so no step counts as processed in the MustProcessAllSteps comparisons. The base reset
        /// runs after the flags are cleared, and both panels are then updated.
        /// </summary>
        public override void ResetDialog()
        {
            ConfirmCloseButton.Enabled = true;

            DialogWizard.ActiveStepIndex = 0;
            WizardFirstStepPassed = false;
            WizardComplete = false;
            StepsProcessed = -1;
            StateOpenDialog = false;

            base.ResetDialog();

            UpdatePanel(UpdatePanelHeader, true);
            UpdatePanel(UpdatePanelWizardContent, true);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Registers all four state keys with PageSettings during Init, ahead of the later page
            // stages that read the progress properties.
            PageSettings.AddKeys(StateKeys.KEYS);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            UpdatePanel(UpdatePanelWizardContent);
        }

        public event WizardCompletedDelegate WizardCompleted;

        /// <summary>
        /// Per-step hidden flags, empty by default; an array shorter than the wizard's step count
        /// hides no step in the summary table, and in the sidebar it hides nothing beyond its
        /// length.
        /// </summary>
        public virtual bool[] HiddenWizardSteps
        {
            get
            {
                return new bool[0];
            }
        }

        /// <summary>
        /// Per-step validation switches: a false entry skips validation for that step, while a
        /// missing entry, including every step under the empty default, leaves validation on.
        /// </summary>
        public virtual bool[] EnabledValidationGroups
        {
            get
            {
                return new bool[0];
            }
        }

        bool m_bMustProcessAllSteps = false;
        /// <summary>
        /// When true, sidebar links open only up to one step past the highest processed step, and
        /// backward or sidebar moves validate only processed steps. When false, every link opens
        /// once the first step is passed, and every step except an unprocessed step 0 is validated
        /// on those moves.
        /// </summary>
        protected virtual bool MustProcessAllSteps
        {
            get
            {
                return m_bMustProcessAllSteps;
            }
            set
            {
                m_bMustProcessAllSteps = value;
            }
        }

        /// <summary>
        /// Decides whether the extra Finish button is shown; enabling it also depends on
        /// MustProcessAllSteps and FinishVisibleOnlyOnSecondLastStep, see m_btFinish_DataBinding.
        /// </summary>
        protected bool FinishBeforeLastStepVisible { get; set; }
        protected bool FinishVisibleOnlyOnSecondLastStep { get; set; }

        protected List<CustomValidator> SideBarValidators
        {
            get
            {
                return m_sideBarValidators;
            }
        }

        protected List<bool> SideBarValid
        {
            get
            {
                return m_sideBarValid;
            }
        }

        protected List<LinkButton> SideBarButtons
        {
            get
            {
                return m_sideBarButtons;
            }
        }

        protected bool SideBarNoError
        {
            get
            {
                return m_bSideBarNoError;
            }
        }

        protected DataList SideBarDataList { get { return m_sideBarDataList; } }

        public bool WizardSummaryEnabledOnly
        {
            get { return PageSettings.GetValueBool(StateKeys.STATE_WIZARD_SUMMARY_ENABLED_ONLY); }
            set { PageSettings.SetValue(StateKeys.STATE_WIZARD_SUMMARY_ENABLED_ONLY, value); }
        }

        /// <summary>
        /// Set by CompleteWizard; when true every sidebar link is disabled and closing the dialog
        /// passes true to CloseDialog.
        /// </summary>
        public bool WizardComplete
        {
            get { return PageSettings.GetValueBool(StateKeys.STATE_WIZARD_COMPLETE); }
            set { PageSettings.SetValue(StateKeys.STATE_WIZARD_COMPLETE, value); }
        }
        
        /// <summary>
        /// Set once a forward move leaves step 0 without being cancelled; with MustProcessAllSteps
        /// false this opens every sidebar link.
        /// </summary>
        public bool WizardFirstStepPassed
        {
            get { return PageSettings.GetValueBool(StateKeys.STATE_WIZARD_FIRST_STEP_PASSED); }
            set { PageSettings.SetValue(StateKeys.STATE_WIZARD_FIRST_STEP_PASSED, value); }
        }

        /// <summary>
        /// gets/sets the maximal step index the user has seen/processed
        /// </summary>
        public int StepsProcessed
        {
            // Raised only by NavigateNext and lowered only by ResetDialog, which sets it to -1.
            get { return PageSettings.GetValueInt(StateKeys.STATE_STEPS_PROCESSED); }
            set { PageSettings.SetValue(StateKeys.STATE_STEPS_PROCESSED, value); }
        }

        public string GetFinishButtonClientID()
        {
            // Resolves the button by its naming-container path inside the wizard's finish
            // navigation template, so the template must contain a control with ID FinishButton.
            return DialogWizard.FindControl("FinishNavigationTemplateContainerID$FinishButton").ClientID;
        }

        public Control GetFinishButton()
        {
            return DialogWizard.FindControl("FinishNavigationTemplateContainerID$FinishButton");
        }

        #region control event handlers and helpers

        protected override void CloseDialog_Click(object sender, EventArgs e)
        {
            CloseDialog(WizardComplete);
        }

        protected virtual void m_wizardDialog_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The flag is set before the event is raised, so WizardCompleted handlers already see
        /// WizardComplete as true.
        /// </summary>
        protected virtual void CompleteWizard(WizardCompletedEventArgs args)
        {
            WizardComplete = true;
            OnWizardCompleted(args);
        }

        protected virtual void OnWizardCompleted(WizardCompletedEventArgs args)
        {
            if (WizardCompleted != null)
                WizardCompleted(this, args);
        }

        /// <summary>
        /// Runs before validation on every next, previous, sidebar and finish move; a Cancel set
        /// here survives, because validation only ever sets e.Cancel to true.
        /// </summary>
        protected virtual void OnPreNavigate(object sender, WizardNavigationEventArgs e)
        {
        }

        /// <summary>
        /// Runs last, after validation and progress tracking, so e.Cancel already holds the
        /// validation result.
        /// </summary>
        protected virtual void OnNavigate(object sender, WizardNavigationEventArgs e)
        {
        }

        /// <summary>
        /// perforeds navigation to the next step
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void NavigateNext(object sender, WizardNavigationEventArgs e, bool bDoValidation)
        {
            OnPreNavigate(sender, e);

            // Forward moves pass bCheckStep false, so the current step is validated whenever
            // validation is allowed, however far the user has got.
            ValidateForCurrentStep(sender, e, false, bDoValidation);

            // Leaving step 0 without cancelling unlocks the sidebar when MustProcessAllSteps is
            // false.
            if (e.CurrentStepIndex == 0 && !e.Cancel)
                WizardFirstStepPassed = true;
            int nStepsProcessed = StepsProcessed;
            // StepsProcessed only grows: with 2 stored, leaving step 1 keeps 2 and leaving step 3
            // stores 3, while a cancelled move changes nothing.
            if (!e.Cancel && nStepsProcessed < e.CurrentStepIndex)
            {
                nStepsProcessed = e.CurrentStepIndex;
                StepsProcessed = nStepsProcessed;
            }

            OnNavigate(sender, e);
        }

        /// <summary>
        /// perforeds navigation to the previous step
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void NavigatePrevious(object sender, WizardNavigationEventArgs e, bool bDoValidation)
        {
            OnPreNavigate(sender, e);

            // Backward moves pass bCheckStep true, so the current step is validated only under the
            // processed or not-step-0 rule in ValidateForCurrentStep.
            ValidateForCurrentStep(sender, e, true, bDoValidation);

            OnNavigate(sender, e);
        }

        protected void NavigateSidebar(object sender, WizardNavigationEventArgs e, bool bDoValidation)
        {
            OnPreNavigate(sender, e);

            // Sidebar jumps follow the same validation rule as backward moves and do not advance
            // StepsProcessed.
            ValidateForCurrentStep(sender, e, true, bDoValidation);

            OnNavigate(sender, e);
        }

        protected virtual void m_wizardDialog_NextButtonClicked(object sender, WizardNavigationEventArgs e)
        {
            NavigateNext(sender, e, true);
        }

        protected virtual void m_wizardDialog_PreviousButtonClick(object sender, WizardNavigationEventArgs e)
        {
            NavigatePrevious(sender, e, true);
        }

        /// <summary>
        /// Validates the group mapped to e.CurrentStepIndex and sets e.Cancel when the page is
        /// invalid, never clearing it. For example, with MustProcessAllSteps true and
        /// StepsProcessed 1, going back from step 2 skips validation but going back from step 1
        /// validates. With it false, every step except 0 is validated, and step 0 is validated too
        /// once it is processed.
        /// </summary>
        private void ValidateForCurrentStep(object sender, WizardNavigationEventArgs e, bool bCheckStep, bool bAllowValidation)
        {
            if (!bAllowValidation)
                return;
            if (e.CurrentStepIndex < EnabledValidationGroups.Length &&
                !EnabledValidationGroups[e.CurrentStepIndex])
            {
                return;
            }
            if (e.CurrentStepIndex < ValidationGroups.Length)
            {
                String strValidationGroup = ValidationGroups[e.CurrentStepIndex];
                if (!String.IsNullOrEmpty(strValidationGroup))
                {
                    bool bValidate = false;
                    if (bCheckStep)
                    {
                        int nStepsProcessed = StepsProcessed;
                        if (e.CurrentStepIndex <= nStepsProcessed ||
                            (!MustProcessAllSteps && e.CurrentStepIndex != 0))
                        {
                            // always validate steps which are visible
                            bValidate = true;
                        }
                    }
                    else
                    {
                        bValidate = true;
                    }
                    if (bValidate)
                    {
                        Page.Validate(strValidationGroup);
                        if (!Page.IsValid)
                            e.Cancel = true;
                    }
                }
            }
        }

        protected virtual void m_wizardDialog_SideBarButtonClick(object sender, WizardNavigationEventArgs e)
        {
            NavigateSidebar(sender, e, true);
        }

        /// <summary>
        /// sets the visibility of the error icon at each step in the sidebar
        /// </summary>
        protected virtual void m_wizardDialogValidatorSideBar_ServerValidate(object source, ServerValidateEventArgs args)
        {
            // The result is valid unless this validator is in m_sideBarValidators and the flag at
            // the same index in m_sideBarValid is false; a validator not in the list (index -1)
            // always passes.
            args.IsValid = true;

            CustomValidator cv = (CustomValidator)source;
            int nIndex = m_sideBarValidators.IndexOf(cv);
            int nStep = nIndex;

            if (nIndex != -1 && !m_sideBarValid[nStep])
                args.IsValid = false;
        }

        /// <summary>
        /// hides steps in the sidebar which are not accessible
        /// </summary>
        protected virtual void m_wizardDialogSideBarList_ItemDataBound(object sender, DataListItemEventArgs e)
        {
            // The step index below is m_sideBarButtons.Count - 1, which relies on the item's
            // LinkButton DataBinding, run as part of binding the item, having already added the
            // button.
            m_sideBarDataList = e.Item.Parent as DataList;

            // hide the step if necessary
            Panel wizardDialogSideStepPanel = e.Item.FindControl("m_wizardDialogSideStepPanel") as Panel;
            if (wizardDialogSideStepPanel != null)
            {
                bool bIsHidden = false;
                // HiddenWizardSteps is used only when it has an entry for this index; otherwise
                // the step stays shown.
                if (HiddenWizardSteps != null && HiddenWizardSteps.Length >= m_sideBarButtons.Count)
                    bIsHidden = HiddenWizardSteps[m_sideBarButtons.Count - 1];

                if (bIsHidden)
                {
                    // The step is hidden with a style rather than Visible = false, so the item's
                    // controls are still rendered.
                    wizardDialogSideStepPanel.Attributes.Add("style", "display:none");
                }
                else
                {
                    wizardDialogSideStepPanel.Attributes.Add("style", "display:inline");
                }
            }

            CustomValidator cv = e.Item.FindControl("m_wizardDialogValidatorSideBar") as CustomValidator;
            if (cv != null)
            {
                // When stored errors are kept (m_bSideBarNoError false), a false flag for this
                // step marks its validator invalid so the error icon shows.
                if (!m_bSideBarNoError && !m_sideBarValid[m_sideBarButtons.Count - 1])
                    cv.IsValid = false;
                m_sideBarValidators.Add(cv);
                // In the no-error state each validator gets a fresh true flag, keeping
                // m_sideBarValid the same length and order as m_sideBarValidators; otherwise the
                // existing flags are reused by index.
                if (m_bSideBarNoError)
                    m_sideBarValid.Add(true);
            }
        }

        /// <summary>
        /// prepares the buttons structure to catch the side bar buttons and validators in a given order
        /// </summary>
        protected virtual void m_wizardDialogSideBarList_DataBinding(object sender, EventArgs e)
        {
            // New lists on each bind restart the indexes at 0; m_sideBarValid is kept when
            // m_bSideBarNoError is false, so stored errors survive the rebind.
            m_sideBarButtons = new List<LinkButton>();
            m_sideBarValidators = new List<CustomValidator>();
            if (m_bSideBarNoError)
                m_sideBarValid = new List<bool>();

        }

        /// <summary>
        /// (de)selects a side bar button
        /// </summary>
        protected virtual void m_wizardDialogSideBarButton_DataBinding(object sender, EventArgs e)
        {
            LinkButton lb = sender as LinkButton;
            // After this Add, Count - 1 is the step index this button stands for.
            m_sideBarButtons.Add(lb);

            int nStepsProcessed = StepsProcessed;

            // Bolds the active step, so with ActiveStepIndex 2 the third bound button is bold.
            if (DialogWizard.ActiveStepIndex != -1 && m_sideBarButtons.Count == DialogWizard.ActiveStepIndex + 1)
                lb.Font.Bold = true;
            else
                lb.Font.Bold = false;

            if (!m_bSideBarNoError && !m_sideBarValid[m_sideBarButtons.Count - 1])
                lb.ForeColor = System.Drawing.Color.Red;

            // Every link starts disabled and only the checks below can open it.
            lb.Enabled = false;

            // A completed wizard keeps every sidebar link disabled, the first one included.
            if (WizardComplete)
            {
                lb.Enabled = false;
                return;
            }

            // For step index k = Count - 1 >= 1, MustProcessAllSteps opens the link when k - 1 <=
            // StepsProcessed, so StepsProcessed 1 opens steps 0 to 2. Without it, every link opens
            // once the first step has been passed.
            if (m_sideBarButtons.Count >= 2)
            {
                if ((MustProcessAllSteps && m_sideBarButtons.Count - 2 <= nStepsProcessed)
                    || (!MustProcessAllSteps && WizardFirstStepPassed))
                {
                    lb.Enabled = true;
                }
                else
                {
                    lb.Enabled = false;
                }
            }
            else if (m_sideBarButtons.Count == 1)
            {
                lb.Enabled = true;
            }
        }

        #endregion

        #region dialog

        public override bool PostbackOnClose
        {
            get { return false; }
        }

        public override Control CloseDialogButton
        {
            get { return null; }
        }

        /// <summary>
        /// Removes every WizardStepDummy from the wizard; i steps back after each removal so the
        /// step that shifts into slot i is also checked.
        /// </summary>
        public void ClearDummySteps()
        {
            for (int i = 0; i < DialogWizard.WizardSteps.Count; i++)
            {
                if (DialogWizard.WizardSteps[i] is WizardStepDummy)
                {
                    DialogWizard.WizardSteps.RemoveAt(i);
                    i--;
                }
            }
        }

        protected virtual void m_wizardDialog_FinishButtonClicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds a move from the active step to the last step and runs it through NavigateNext, so
        /// the current step is validated and progress is recorded as on a normal next click.
        /// </summary>
        protected virtual void m_btFinish_Click(object sender, EventArgs e)
        {
            if (DialogWizard != null)
            {
                WizardNavigationEventArgs args = new WizardNavigationEventArgs(DialogWizard.ActiveStepIndex, DialogWizard.WizardSteps.Count - 1);

                NavigateNext(sender, args, true);

                // Only a move that passed validation jumps to the last step and calls the finish
                // hook.
                if (!args.Cancel)
                {
                    DialogWizard.ActiveStepIndex = DialogWizard.WizardSteps.Count - 1;
                    m_wizardDialog_FinishButtonClicked(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Visibility follows FinishBeforeLastStepVisible alone. Enabling also needs
        /// MustProcessAllSteps false, and with FinishVisibleOnlyOnSecondLastStep set the active
        /// step must be second to last, so with 5 steps only ActiveStepIndex 3 enables it.
        /// </summary>
        protected virtual void m_btFinish_DataBinding(object sender, EventArgs e)
        {
            bool bFinishVisible = FinishBeforeLastStepVisible;
            bool bFinishEnabled = false;
            if (!MustProcessAllSteps && FinishBeforeLastStepVisible)
            {
                if (!FinishVisibleOnlyOnSecondLastStep)
                {
                    bFinishEnabled = true;
                }
                else if (FinishVisibleOnlyOnSecondLastStep && DialogWizard.ActiveStepIndex == DialogWizard.WizardSteps.Count - 2)
                {
                    bFinishEnabled = true;
                }
            }

            Button btFinish = sender as Button;
            btFinish.Visible = bFinishVisible;
            btFinish.Enabled = bFinishEnabled;
            // if in a table cell, hide table cell instead
            if (btFinish.Parent is HtmlTableCell)
                (btFinish.Parent as HtmlTableCell).Visible = bFinishVisible;
        }

        /// <summary>
        /// The same state is recomputed at Init, Load and PreRender, so the button follows step
        /// changes made while postback events are handled.
        /// </summary>
        protected void m_btFinish_Init(object sender, EventArgs e)
        {
            m_btFinish_DataBinding(sender, e);
        }

        protected void m_btFinish_Load(object sender, EventArgs e)
        {
            m_btFinish_DataBinding(sender, e);
        }

        protected void m_btFinish_PreRender(object sender, EventArgs e)
        {
            m_btFinish_DataBinding(sender, e);
        }

        /// <summary>
        /// generates a summary table with a summary for each step
        /// </summary>
        /// <param name="dictStepControls">custom controls which should be shown within a certain step,
        /// such as a summary for a permission list</param>
        /// <returns></returns>
        protected HtmlTable GenerateSummaryTable(Dictionary<int, Control> dictStepControls)
        {

            // The result has a header row per step that has a title, then a row holding a nested
            // label/value table, or holding the caller's control for steps listed in
            // dictStepControls. View state is off for every generated table.
            HtmlTable tSummary = new HtmlTable();
            tSummary.EnableViewState = false;
            tSummary.CellPadding = 0;
            tSummary.CellSpacing = 0;
            tSummary.Attributes.Add("class", "_dialogSectionsContainer");

            for (int i = 0; i < DialogWizard.WizardSteps.Count; i++)
            {
                bool bHidden = false;
                // Hidden flags apply only when HiddenWizardSteps has an entry for every step.
                if (HiddenWizardSteps != null && HiddenWizardSteps.Length >= DialogWizard.WizardSteps.Count)
                    bHidden = HiddenWizardSteps[i];
                if (bHidden)
                    continue;

                WizardStepBase wsb = DialogWizard.WizardSteps[i];

                String strTitle = null;
                List<Pair> controls = new List<Pair>();
                Pair currentPair = null;
                // The first label met in a step becomes its title, and each later label pairs with
                // the next input control.
                bool bFirstLabel = true;
                for (int n = 0; n < wsb.Controls.Count; n++)
                {
                    Control c = wsb.Controls[n];

                    // A table is expanded into its rows, and each row goes through ProcessRow,
                    // which takes only active rows and the first label and first input found
                    // inside each.
                    if (c is HtmlTableRow || c is HtmlTable)
                    {
                        HtmlTableRow row;
                        if (c is HtmlTable)
                        {
                            foreach (HtmlTableRow r in (c as HtmlTable).Rows)
                            {
                                ProcessRow(r, ref bFirstLabel, ref strTitle, r, ref currentPair, controls);
                            }
                        }
                        else if (c is HtmlTableRow)
                        {
                            row = c as HtmlTableRow;
                            ProcessRow(row, ref bFirstLabel, ref strTitle, row, ref currentPair, controls);
                        }
                    }
                    else
                    {
                        bool bTemp = bFirstLabel;
                        ProcessControls(ref bFirstLabel, ref strTitle, c, ref currentPair, controls);
                        // For a step with a custom control, the scan stops as soon as a direct
                        // child yields the title, because that step's field pairs are never used.
                        if (bTemp && !bFirstLabel && dictStepControls.ContainsKey(i))
                            break;
                    }
                }

                if (strTitle != null)
                {
                    HtmlTableRow rowTitle = new HtmlTableRow();
                    tSummary.Rows.Add(rowTitle);
                    HtmlTableCell cellTitle = new HtmlTableCell();
                    cellTitle.ColSpan = 2;
                    cellTitle.Attributes.Add("class", "_dialogSectionHeader");
                    rowTitle.Cells.Add(cellTitle);
                    Label lbTitle = new Label();
                    lbTitle.Text = strTitle;
                    cellTitle.Controls.Add(lbTitle);
                }

                // A step with neither field pairs nor a custom control gets only its title row.
                if (controls.Count > 0 || dictStepControls.ContainsKey(i))
                {
                    HtmlTableRow row = new HtmlTableRow();
                    tSummary.Rows.Add(row);


                    HtmlGenericControl div = new HtmlGenericControl("div");
                    div.Attributes.Add("class", "_dialogSectionBody");
                    HtmlTableCell cell = new HtmlTableCell();
                    cell.Controls.Add(div);
                    row.Cells.Add(cell);


                    HtmlTable t = new HtmlTable();
                    t.EnableViewState = false;
                    t.CellPadding = 0;
                    t.CellSpacing = 0;
                    t.Attributes.Add("class", "_dialogFormFields");
                    div.Controls.Add(t);

                    if (dictStepControls.ContainsKey(i))
                    {
                        HtmlTableRow newRow = new HtmlTableRow();
                        t.Rows.Add(newRow);

                        HtmlTableCell newCell = new HtmlTableCell();
                        newRow.Cells.Add(newCell);
                        newCell.Controls.Add(dictStepControls[i]);
                    }
                    else
                    {
                        foreach (Pair p in controls)
                        {
                            HtmlTableRow newRow = new HtmlTableRow();
                            t.Rows.Add(newRow);

                            HtmlTableCell newCell = new HtmlTableCell();
                            newCell.Attributes.Add("class", "_dialogFieldLabel");
                            newRow.Cells.Add(newCell);
                            HtmlGenericControl heightmin = new HtmlGenericControl("div");
                            heightmin.Attributes.Add("heightmin", "1");
                            newCell.Controls.Add(heightmin);
                            Label textLabel = new Label();
                            // Copies the label's text into a new Label, leaving the step's own
                            // label where it is.
                            textLabel.Text = (p.First as Label).Text;
                            newCell.Controls.Add(textLabel);
                            newCell = new HtmlTableCell();
                            newCell.Attributes.Add("class", "_dialogFieldValue");
                            newRow.Cells.Add(newCell);
                            bool bHtml = false;
                            string strText = null;
                            if (p.Second is TextBox)
                            {
                                TextBox tb = p.Second as TextBox;
                                // A password box shows the fixed blank-password display instead of
                                // its text, and that value is not passed through GetDisplayValue.
                                if (tb.TextMode == TextBoxMode.Password)
                                {
                                    strText = Evtaria.Web.Helpers.PasswordHelper.BlankPasswordDisplay;
                                    bHtml = true;
                                }
                                else
                                {
                                    strText = tb.Text;
                                }
                            }
                            else if (p.Second is Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl)
                            {
                                strText = string.Empty;
                                Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl psc = p.Second as Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl;
                                if (psc.ControlMode == Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl.ControlModes.DropDownList)
                                {
                                    if (psc.SelectedItem != null)
                                    {
                                        // drop down list
                                        strText = psc.SelectedItem.Text;
                                    }
                                }
                                else if (psc.ControlMode == Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl.ControlModes.TextBox)
                                {
                                    strText = psc.Value;
                                }
                            }
                            else if (p.Second is DropDownList)
                            {
                                strText = string.Empty;
                                DropDownList ddl = p.Second as DropDownList;
                                if (ddl.SelectedItem != null)
                                    strText = ddl.SelectedItem.Text;
                            }
                            else if (p.Second is Evtaria.Web.UI.Controls.DateTimeSelection.DateTimeSelectionControl)
                            {
                                DateTime dt = (p.Second as Evtaria.Web.UI.Controls.DateTimeSelection.DateTimeSelectionControl).SelectedDateTime;
                                // A selection of DateTime.MaxValue is shown as an empty value.
                                if (dt.Equals(DateTime.MaxValue))
                                {
                                    strText = string.Empty;
                                }
                                else
                                {
                                    strText = Evtaria.Web.Formatting.DateTimeFormatter.FormatShortDate(dt);
                                }
                            }
                            // Every value except the password placeholder passes through
                            // GetDisplayValue before display.
                            if (!bHtml)
                                strText = GetDisplayValue(strText);
                            Label textValue = new Label();
                            textValue.Text = strText;
                            newCell.Controls.Add(textValue);
                        }
                    }
                }
            }

            return tSummary;
        }

        /// <summary>
        /// Rows rejected by RowIsActive and rows without a Label add nothing. The first label and
        /// first input found depth-first go through ProcessControls in that order to form one pair.
        /// If that label becomes the step title, the row's input has no pending pair and is
        /// dropped.
        /// </summary>
        private void ProcessRow(HtmlTableRow row, ref bool bFirstLabel, ref String strTitle, Control control, ref Pair currentPair, List<Pair> controls)
        {
            if (RowIsActive(row))
            {
                Label lb = SearchChildControls(control, new Type[] { typeof(Label) }) as Label;
                if (lb == null)
                    return;

                Control c = SearchChildControls(control, new Type[] { typeof(TextBox), typeof(Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl), typeof(Evtaria.Web.UI.Controls.DateTimeSelection.DateTimeSelectionControl), typeof(DropDownList) });

                ProcessControls(ref bFirstLabel, ref strTitle, lb, ref currentPair, controls);
                ProcessControls(ref bFirstLabel, ref strTitle, c, ref currentPair, controls);
            }
        }

        /// <summary>
        /// Builds label/input pairs across calls through currentPair: a label opens the pending
        /// pair or replaces its label, and an input closes it and appends it to controls. An input
        /// with no pending label is ignored, and a label whose text is "*" is skipped. Example:
        /// Label "Name", Label "*", TextBox gives the pair (Name, TextBox).
        /// </summary>
        private void ProcessControls(ref bool bFirstLabel, ref String strTitle, Control control, ref Pair currentPair, List<Pair> controls)
        {
            if (control is Label)
            {
                Label lb = control as Label;
                if (bFirstLabel)
                {
                    strTitle = lb.Text;
                    bFirstLabel = false;
                }
                else if (!lb.Text.Equals("*"))
                {
                    if (currentPair == null)
                    {
                        currentPair = new Pair(lb, null);
                    }
                    else
                    {
                        currentPair.First = lb;
                    }
                }
            }
            else if (control is TextBox || control is Evtaria.Web.UI.Controls.PopupSelection.PopupSelectionControl || control is Evtaria.Web.UI.Controls.DateTimeSelection.DateTimeSelectionControl || control is DropDownList)
            {
                if (currentPair != null)
                {
                    currentPair.Second = control;
                    controls.Add(currentPair);
                    currentPair = null;
                }
            }
        }

        /// <summary>
        /// Depth-first search returning the first descendant whose exact runtime type is in types;
        /// subclasses never match because GetType is compared with ==.
        /// </summary>
        private Control SearchChildControls(Control parentControl, params Type[] types)
        {
            foreach (Control c in parentControl.Controls)
            {
                foreach (Type t in types)
                    if (c.GetType() == t)
                        return c;
                Control foundControl = SearchChildControls(c, types);
                if (foundControl != null)
                    return foundControl;
            }
            return null;
        }

        #endregion

    }
}
