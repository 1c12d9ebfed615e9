/*
 * A Windows Forms harness that calls SMSFinderHttpSender directly with fixed connection fields,
 * passing a null sub-service. The send button posts the To and Text boxes and the query button
 * asks status for the typed message ID. Each then shows the response's debug string in a modal
 * dialog.
 */
using System;
using System.Windows.Forms;

namespace Evtaria.Modules.SMSFinder
{
    public partial class TestForm : Form
    {
        /// <summary>
        /// Both buttons use these fields and never read the sub-service's configuration.
        /// </summary>
        private String m_strIP = "192.168.88.37";
        private int m_iPort = 9876;
        private String m_strUsername = "admin";
        private String m_strPassword = "<password>";

        public TestForm()
        {
            InitializeComponent();

            InitDefaults();
        }

        private void InitDefaults()
        {

            // A random number below 100 plus the current time makes each default text differ, so
            // repeated sends can be told apart.
            m_txtMessageText.Text = "Message: " + new Random().Next(100).ToString() + ";" + DateTime.Now.ToString();

            m_txtTo.Text = "+4915100000000";
        }

        private void m_btSendSMS_Click(object sender, EventArgs e)
        {
            // send sms test
            SMSFinderHttpSender smsSender = new SMSFinderHttpSender((SMSFinderSubService)null);

            // The last argument is false here, whereas the sub-service sets it from message option
            // bit 64.
            HttpRequestResponse requestResponse = smsSender.SendMessage(m_strIP, m_iPort, m_strUsername, m_strPassword,
                m_txtTo.Text, m_txtMessageText.Text, false);

            CustomMessageBox messageBox = new CustomMessageBox();
            messageBox.SetText(requestResponse.GetDebugString());
            messageBox.ShowDialog();

            // Refilled after the dialog closes, so the next send gets a fresh text.
            InitDefaults();
        }

        private void m_btQueryMessage_Click(object sender, EventArgs e)
        {
            // query status test
            SMSFinderHttpSender smsSender = new SMSFinderHttpSender((SMSFinderSubService)null);

            HttpRequestResponse requestResponse = smsSender.QueryMessageStatus(m_strIP, m_iPort, m_strUsername, m_strPassword, m_txtMsgId.Text);

            CustomMessageBox messageBox = new CustomMessageBox();
            messageBox.SetText(requestResponse.GetDebugString());
            messageBox.ShowDialog();
        }

        private void m_btReceive_Click(object sender, EventArgs e)
        {
        }
    }
}
