/*
 * Provides a filter whose content is a single text box and remembers the text it held at Init so
 * that a reset can restore it.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.StatisticControls
{
    #region StatisticsFreeTextFilterControl
    [ToolboxData("<{0}:StatisticsFreeTextFilterControl runat=\"server\"> </{0}:StatisticsFreeTextFilterControl>")]
    public class StatisticsFreeTextFilterControl : StatisticsFilterControl
    {
        private TextBox m_tbTextBox;

        /// <summary>
        /// Reading or setting the control's ID reads or sets the text box's ID, so the group's
        /// dictionary keys on the text box's ID.
        /// </summary>
        public override string ID
        {
            get { return m_tbTextBox.ID; } set { m_tbTextBox.ID = value; }
        }
        public TextBox TextBox
        {
            get { return m_tbTextBox; }
        }

        private string m_strInitialValue = "";
        public string InitialValue
        {
            get { return m_strInitialValue; }
        }

        public string Value
        {
            get { return m_tbTextBox.Text; }
            set { m_tbTextBox.Text = value; }
        }
        #region Constructors & Destructor
        public StatisticsFreeTextFilterControl()
        {
            m_tbTextBox = new TextBox();            
        }
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);
            // Runs after base.OnInit has placed the text box in the layout, and before ASP.NET
            // loads post-back data, so it captures the markup or programmatic text, not what the
            // user typed.
            m_strInitialValue = Value;
        }
        #endregion
        public override WebControl FilterContentControl
        {
            get
            {
                return m_tbTextBox;
            }
        }

        /// <summary>
        /// Example: markup text "abc", user types "xyz", reset sets the text back to "abc".
        /// </summary>
        public override void ResetFilterContent()
        {
            Value = m_strInitialValue;
        }        
    }
    #endregion
}
