using System;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Defines an action that an user can select.
    /// </summary>
    [Serializable]
    public class FormAction
    {
        /// <summary>
        /// The backing field for Id property.
        /// </summary>
        private string m_strId;

        /// <summary>
        /// Gets or sets an unique identifier for action.
        /// </summary>
        /// <value>The id.</value>
        public string Id
        {
            // Falls back to Text when no id has been set, so two actions with the same text and no
            // id share an id.
            get { if (string.IsNullOrEmpty(m_strId)) return Text; return m_strId; }
            set { m_strId = value; }
        }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public string Icon { get; set; }

        /// <summary>
        /// Gets or sets text of the action.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets JavaScript code to be executed when action is requested (selected by user).
        /// </summary>
        /// <value>The action.</value>
        public string Action { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether action is currently visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }
        /// <summary>
        /// Actions are visible unless hidden explicitly.
        /// </summary>
        private bool m_bVisible = true;

        /// <summary>
        /// Gets or sets a confirmation text that is displayed when the button is clicked. Null or empty value means that confiramtion is not required.
        /// </summary>
        /// <value>The confirmation text.</value>
        public string ConfirmationText { get; set; }
   }
}
