namespace Evtaria.Modules.SMSFinder
{
    partial class TestForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.m_txtTo = new System.Windows.Forms.TextBox();
            this.m_txtMessageText = new System.Windows.Forms.TextBox();
            this.m_txtMsgId = new System.Windows.Forms.TextBox();
            this.m_btSendSMS = new System.Windows.Forms.Button();
            this.m_btQueryMessage = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_btReceive = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_txtTo
            // 
            this.m_txtTo.Location = new System.Drawing.Point(119, 19);
            this.m_txtTo.Name = "m_txtTo";
            this.m_txtTo.Size = new System.Drawing.Size(188, 20);
            this.m_txtTo.TabIndex = 0;
            // 
            // m_txtMessageText
            // 
            this.m_txtMessageText.Location = new System.Drawing.Point(119, 58);
            this.m_txtMessageText.Multiline = true;
            this.m_txtMessageText.Name = "m_txtMessageText";
            this.m_txtMessageText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_txtMessageText.Size = new System.Drawing.Size(188, 92);
            this.m_txtMessageText.TabIndex = 1;
            // 
            // m_txtMsgId
            // 
            this.m_txtMsgId.Location = new System.Drawing.Point(119, 174);
            this.m_txtMsgId.Name = "m_txtMsgId";
            this.m_txtMsgId.Size = new System.Drawing.Size(188, 20);
            this.m_txtMsgId.TabIndex = 2;
            // 
            // m_btSendSMS
            // 
            this.m_btSendSMS.Location = new System.Drawing.Point(348, 127);
            this.m_btSendSMS.Name = "m_btSendSMS";
            this.m_btSendSMS.Size = new System.Drawing.Size(139, 23);
            this.m_btSendSMS.TabIndex = 3;
            this.m_btSendSMS.Text = "Send SMS";
            this.m_btSendSMS.UseVisualStyleBackColor = true;
            this.m_btSendSMS.Click += new System.EventHandler(this.m_btSendSMS_Click);
            // 
            // m_btQueryMessage
            // 
            this.m_btQueryMessage.Location = new System.Drawing.Point(348, 172);
            this.m_btQueryMessage.Name = "m_btQueryMessage";
            this.m_btQueryMessage.Size = new System.Drawing.Size(139, 23);
            this.m_btQueryMessage.TabIndex = 4;
            this.m_btQueryMessage.Text = "Query Message";
            this.m_btQueryMessage.UseVisualStyleBackColor = true;
            this.m_btQueryMessage.Click += new System.EventHandler(this.m_btQueryMessage_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 177);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Message Id ";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(22, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(45, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Address";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(22, 61);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(28, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Text";
            // 
            // m_btReceive
            // 
            this.m_btReceive.Location = new System.Drawing.Point(348, 17);
            this.m_btReceive.Name = "m_btReceive";
            this.m_btReceive.Size = new System.Drawing.Size(139, 23);
            this.m_btReceive.TabIndex = 8;
            this.m_btReceive.Text = "Receive";
            this.m_btReceive.UseVisualStyleBackColor = true;
            this.m_btReceive.Click += new System.EventHandler(this.m_btReceive_Click);
            // 
            // TestForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(512, 224);
            this.Controls.Add(this.m_btReceive);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_btQueryMessage);
            this.Controls.Add(this.m_btSendSMS);
            this.Controls.Add(this.m_txtMsgId);
            this.Controls.Add(this.m_txtMessageText);
            this.Controls.Add(this.m_txtTo);
            this.Name = "TestForm";
            this.Text = "TestForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox m_txtTo;
        private System.Windows.Forms.TextBox m_txtMessageText;
        private System.Windows.Forms.TextBox m_txtMsgId;
        private System.Windows.Forms.Button m_btSendSMS;
        private System.Windows.Forms.Button m_btQueryMessage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button m_btReceive;
    }
}
