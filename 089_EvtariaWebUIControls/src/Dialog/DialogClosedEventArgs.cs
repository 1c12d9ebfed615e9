using System;
namespace Evtaria.Web.UI.Controls.Dialog
{

    /// <summary>
    /// Event argument that contains the item created by a wizard
    /// </summary>
    public class WizardCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Object that should be created
        /// </summary>
        private Object m_objCreatedItem;

        /// <summary>
        /// Object that should be created
        /// </summary>
        public virtual Object CreatedItem
        {
            // Read-only. The only way to set it is through the constructor.
            get { return m_objCreatedItem; }
        }

        /// <summary>
        /// Minimum constructor
        /// </summary>
        public WizardCompletedEventArgs()
        {
            // Signals that the wizard produced no item.
            m_objCreatedItem = null;
        }

        /// <summary>
        /// Constructor with created item
        /// </summary>
        /// <param name="objCreatedItem"></param>
        public WizardCompletedEventArgs(Object objCreatedItem)
        {
            m_objCreatedItem = objCreatedItem;
        }
    }

    /// <summary>
    /// Event argument that contains information whether the dialog is canceled
    /// </summary>
    public class DialogClosedEventArgs : EventArgs
    {
        /// <summary>
        ///	Membervariable for information of saving
        /// </summary>
        private bool m_bSaved;

        /// <summary>
        /// Saving/Canceling of dialog
        /// </summary>
        public bool Saved
        {
            get
            {
                // Fixed at construction. Handlers cannot change it.
                return m_bSaved;
            }
        }

        /// <summary>
        /// Optinoal tag
        /// </summary>
        public object Tag { get; set; }

        #region Constructor
        /// <summary>
        /// Minimum constructor
        /// </summary>
        /// <param name="bSaved"></param>
        public DialogClosedEventArgs(bool bSaved)
            : this(bSaved, null)
        {
        }

        /// <summary>
        /// Constructor with tag
        /// </summary>
        /// <param name="bSaved"></param>
        /// <param name="objTag"></param>
        public DialogClosedEventArgs(bool bSaved, object objTag)
        {
            m_bSaved = bSaved;
            this.Tag = objTag;
        }
        #endregion
    }

    /// <summary>
    /// Event argument that allows to cancel the closing of the dialog
    /// </summary>
    public class DialogClosingEventArgs : EventArgs
    {
        /// <summary>
        ///	Membervariable for information if dialog closing is canceled
        /// </summary>
        private bool m_bCancel;

        /// <summary>
        /// Optinoal tag
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// Abort the closing eventhandler?
        /// </summary>
        public bool Cancel
        {
            // Writable, so a handler can set it to stop the dialog from closing.
            get { return m_bCancel; }
            set { m_bCancel = value; }
        }

        /// <summary>
        /// Returns true, if the save button has been pressed
        /// </summary>
        public bool Saved { get; set; }

        #region Constructor
        /// <summary>
        /// Minimum constructor
        /// </summary>
        public DialogClosingEventArgs()
            : this(false, false, null)
        {
        }

        /// <summary>
        /// Constructor with cancel flag, saved flag and optional tag
        /// </summary>
        /// <param name="bCancel"></param>
        /// <param name="bSaved"></param>
        /// <param name="objTag"></param>
        public DialogClosingEventArgs(bool bCancel, bool bSaved, object objTag)
        {
            m_bCancel = bCancel;
            this.Saved = bSaved;
            this.Tag = objTag;
        }
        #endregion
    }
    public delegate void DialogClosingDelegate(object sender, DialogClosingEventArgs e);

    public delegate void DialogClosedDelegate(object sender, DialogClosedEventArgs e);

    public delegate void WizardCompletedDelegate(object sender, WizardCompletedEventArgs e);
}
