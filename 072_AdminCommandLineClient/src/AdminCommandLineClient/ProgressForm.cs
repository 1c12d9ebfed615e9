/*
 * Shows a modal dialog with a progress bar and status label while a supplied delegate runs on a
 * worker thread. ShowProgressForm configures the form and blocks in ShowDialog. The Shown event
 * starts the worker, and the worker calls the delegate with the caller's parameters and the form
 * itself. The delegate reports progress through Increment and UpdateStatus, which marshal to the
 * UI thread with Invoke. When the delegate finishes or throws, the worker closes the form, and
 * ShowProgressForm returns whatever the delegate stored in ExecutionResult.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;


namespace AdminCommandLineClient
{
    /// <summary>
    /// The task receives its parameters and the form, so it can call Increment or UpdateStatus from
    /// the worker thread; its return value becomes ExecutionResult.
    /// </summary>
    public delegate object ExecuteDelegate(object parms, ProgressForm progressForm);


    public class ProgressForm : Form
    {
        #region Controls

        private IContainer components;
        private ProgressBar m_progress;
        private Label m_lblStatus;

        #endregion

        #region Thread Safe Members 

        /// <summary>
        ///   The result returned by the executed delegate
        /// </summary>
         public object ExecutionResult
         {
             // Assigned on the worker thread in DoProcess and read by ShowProgressForm after
             // ShowDialog returns; it stays null when the delegate throws.
             get;
             set;
         }

        #endregion

        private ExecuteDelegate m_executeDelegate;
        private object m_execParams;


        public ProgressForm()
        {
            this.InitializeComponent();
        }

        #region MaximizeBox

        /// <summary>
        ///   Its required to disable the close button by code
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // The OR keeps the base class styles and adds the no-close flag, which disables
                // the Close item.
                cp.ClassStyle = cp.ClassStyle | CP_NOCLOSE_BUTTON;
                return cp;
            }
        }

        private const int CP_NOCLOSE_BUTTON = 0x200;

        #endregion

        #region May be called by thread methods to increment progress bar

        /// <summary>
        /// Increments the progress bar and updates the status label
        /// </summary>
        /// <param name="strStatus">The status msg. You may use null if you don't want to change it</param>
        public void Increment(string strStatus=null)
        {
            // Invoke runs the update on the UI thread and blocks the caller until it is done.
            // PerformStep adds Step, which is 1, and stops at Maximum, so with iMaxSteps 3 a
            // fourth call leaves the bar full.
            Invoke(new System.Action(() =>
            {
                if (strStatus != null)
                {
                    m_lblStatus.Text = strStatus;
                }
                m_progress.PerformStep();
            }));
        }

        public void UpdateStatus(string strStatus)
        {
            // Changes only the label and never steps the bar; a null status leaves the label
            // unchanged.
            Invoke(new System.Action(() =>
            {
                if (strStatus != null)
                {
                    m_lblStatus.Text = strStatus;
                }
            }));
        }

        #endregion

        #region Show progress form and exec task

        /// <summary>
        /// Shows a progress form and executes the callback method on a thread.
        /// </summary>
        ///<param name="executeDelegate">The delegate with the task to execute</param>
        ///<param name="execParams">The params to pass to this delegate</param>
        public static object ShowProgressForm(string strTitle, string strInitialStatus, int iMaxSteps, ExecuteDelegate executeDelegate, object execParams)
        {
            // The controls already exist from the constructor, so the nested initializers set
            // their properties rather than replacing them.
            var form = new ProgressForm()
                       {
                           Text = strTitle,
                           m_lblStatus = {Text = strInitialStatus},
                           m_progress = {Minimum = 0, Maximum = iMaxSteps, Value = 0, Step = 1},
                           m_executeDelegate = executeDelegate,
                           m_execParams = execParams
                       };
            // Blocks until DoProcess closes the form, which happens only after the delegate has
            // returned or thrown.
            form.ShowDialog();
            return form.ExecutionResult;
        }

        #endregion

        #region Event Handlers

        private bool m_bStarted;

        private void ProgressForm_Shown(object sender, EventArgs e)
        {
            // The flag ensures only one worker thread is started per form, even if Shown is raised
            // again.
            if (!m_bStarted)
            {
                m_bStarted = true;

                //Start the thread that executes the task 
                var thread = new Thread(DoProcess);
                thread.Start();
            }
        }

        #region Do Process

        private void DoProcess()
        {
            // An exception thrown by the delegate is shown to the user and the form still closes.
            try
            {
                // Runs on the worker thread, so the delegate must touch controls only through
                // Invoke-based members such as Increment.
                ExecutionResult = m_executeDelegate(m_execParams, this);
            }
            catch (Exception ex)
            {
                Invoke(new System.Action(() =>
                {
                    // Passing the form as owner keeps the error box modal over the progress
                    // dialog.
                    MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }

            // The final progress state remains visible for half a second before the form closes.
            Thread.Sleep(500);

            // Close has to run on the UI thread, and closing is what makes ShowDialog in
            // ShowProgressForm return.
            Invoke(new System.Action(() =>
            {
                Close();
            }));

        }

        #endregion

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides the layout, this hooks Shown to ProgressForm_Shown, which is what starts the
        /// task, and sets ControlBox to false so the title bar shows no buttons.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressForm));
            this.m_progress = new ProgressBar();
            this.m_lblStatus = new Label();
            this.SuspendLayout();
            // 
            // m_progress
            // 
            this.m_progress.Location = new Point(15, 35);
            this.m_progress.Name = "m_progress";
            this.m_progress.Size = new Size(302, 23);
            this.m_progress.TabIndex = 0;
            // 
            // m_lblStatus
            // 
            this.m_lblStatus.AutoSize = true;
            this.m_lblStatus.Location = new Point(12, 9);
            this.m_lblStatus.Name = "m_lblStatus";
            this.m_lblStatus.Size = new Size(45, 13);
            this.m_lblStatus.TabIndex = 1;
            this.m_lblStatus.Text = "[Status]";
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(329, 78);
            this.ControlBox = false;
            this.Controls.Add(this.m_lblStatus);
            this.Controls.Add(this.m_progress);
            this.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProgressForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "ProgressForm";
            this.Shown += new EventHandler(this.ProgressForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
