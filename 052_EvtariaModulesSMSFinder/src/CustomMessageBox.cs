using System.Drawing;
using System.Windows.Forms;

namespace Evtaria.Modules.SMSFinder
{
    /// <summary>
    /// A message box for the test form that shows a long, multi-line text (a request's debug
    /// output) in a scrollable, selectable text box.
    /// </summary>
    public class CustomMessageBox : Form
    {
        private TextBox m_txtText;

        public CustomMessageBox()
        {
            m_txtText = new TextBox
            {
                Dock = DockStyle.Fill,
                Multiline = true,
                ReadOnly = true,
                ScrollBars = ScrollBars.Both
            };
            Button btOk = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(m_txtText);
            Controls.Add(btOk);
            AcceptButton = btOk;
            ClientSize = new Size(600, 400);
            StartPosition = FormStartPosition.CenterParent;
        }

        public void SetText(string strText)
        {
            m_txtText.Text = strText;
        }
    }
}
