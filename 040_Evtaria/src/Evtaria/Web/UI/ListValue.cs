using System;
using System.Collections.Generic;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Defines a value that can be entered (selected, inserted) by user.
    /// </summary>
    [Serializable]
    public class ListValue
    {
        /// <summary>
        /// List of values which one might choose.
        /// </summary>
        /// <value>List values.</value>
        public List<ListValue> SubItems
        {
            get { return m_listSubItems; }
            set { m_listSubItems = value; }
        }
        /// <summary>
        /// Starts as an empty list, allowing nested values without null checks until it is
        /// replaced.
        /// </summary>
        private List<ListValue> m_listSubItems = new List<ListValue>();

        /// <summary>
        /// Gets or sets the value  (untranslated).
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the text (displayed to the user).
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets the icon's path.
        /// </summary>
        /// <value>The icon's path.</value>
        public string Icon { get; set; }

        /// <summary>
        /// Gets or sets the mouse over icon's path.
        /// </summary>
        /// <value>The mouse over icon's path.</value>
        public string IconMouseOver { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is all selector.
        /// </summary>
        /// <value><c>true</c> if this instance is all selector; otherwise, <c>false</c>.</value>
        public bool IsAllSelector { get; set; }

        /// <summary>
        /// Gets or sets the dependent value.
        /// </summary>
        /// <value>The dependent value.</value>
        public string DependentValue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [post changes].
        /// </summary>
        /// <value><c>true</c> if [post changes]; otherwise, <c>false</c>.</value>
        public bool PostChanges { get; set; }
    }
}
