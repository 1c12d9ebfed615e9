/*
 * A Windows Forms harness that calls an OMiWsClient with values typed into its fields. Each button
 * handler gets the shared client, awaits one call, then writes a timestamp into the status box.
 * The client is built on first use from the URL, credential and language fields and then kept for
 * the life of the form, so later edits to those fields have no effect. If a call throws, the
 * handler stops before the status is updated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Evtaria.Modules.HpConnector.Connectors.OMi;

namespace Evtaria.Modules.HpConnector.OMi
{
  public class OMiTestForm : Form
  {
    /// <summary>
    /// Null until the first button press; GetClient creates it and then always returns this same
    /// instance.
    /// </summary>
    private OMiWsClient m_client;

    #region Designer
    private Label label1;
    private TextBox m_txtServerUrl;
    private TextBox m_txtWSUrl;
    private Label label2;
    private TextBox m_txtUsername;
    private Label label3;
    private TextBox m_txtPassword;
    private Label label4;
    private TextBox m_txtLanguage;
    private Label label5;
    private Button m_btGetEventList;
    private Button m_btAssignUser;
    private TextBox m_txtEventId;
    private Label label6;
    private TextBox m_txtAssignToUser;
    private Label label7;
    private ComboBox m_drpStates;
    private Label label8;
    private TextBox m_txtAnnotation;
    private Label label9;
    private Button m_btChangeState;
    private Button m_btAddAnnotation;
    private TextBox m_txtStatus;
    private Label label10;
    private TextBox m_txtTitle;
    private Label label11;
    private TextBox m_txtDescription;
    private Label label12;
    private Button m_btCreateEvent;
    private TextBox m_txtDate;
    private Label label13;
    private System.ComponentModel.IContainer components = null;
    #endregion

    public OMiTestForm()
    {
      InitializeComponent();
    }

    #region events

    private OMiWsClient GetClient()
    {
      if(m_client != null)
      {
        return m_client; 
      }
      else
      {
        m_client = new OMiWsClient(m_txtServerUrl.Text + m_txtWSUrl.Text, m_txtUsername.Text, m_txtPassword.Text, m_txtLanguage.Text);
        return m_client; 
      }
    }

    private async void m_btGetEventChangeList_Click(object sender, EventArgs e)
    {
    }

    private async void m_btGetEventList_Click(object sender, EventArgs e)
    {
      var client = GetClient();
      // The date is parsed with the current culture as local time and converted to UTC; text that
      // cannot be parsed throws before any request. The returned list is not shown, only the
      // status.
      var result = await client.GetEventList(20, 1, DateTime.Parse(m_txtDate.Text).ToUniversalTime(), true, false, false, false, "time_changed", false, null);
      SetStatus();
    }

    private async void m_btSubmitNewEvent_Click(object sender, EventArgs e)
    {
    }

    private async void m_btAssignUser_Click(object sender, EventArgs e)
    {
      var client = GetClient();
      await client.AssignUser(m_txtEventId.Text, m_txtAssignToUser.Text);
      SetStatus(); 
    }

    private async void m_btChangeState_Click(object sender, EventArgs e)
    {
      // An empty state returns before the client is created or the status touched. Any typed text
      // is sent, not only the four listed items.
      if (string.IsNullOrEmpty(m_drpStates.Text))
        return;

      var client = GetClient();
      await client.ChangeState(m_txtEventId.Text, m_drpStates.Text);
      SetStatus(); 
    }

    private void SetStatus()
    {
      // For example, "OK 14:13:33:027", local time to the millisecond.
      m_txtStatus.Text = "OK " + DateTime.Now.ToString("HH:mm:ss:fff"); 
    }

    private async void m_btAddAnnotation_Click(object sender, EventArgs e)
    {
      var client = GetClient();
      // The second argument comes from the Assign to User field, the same one AssignUser reads.
      await client.AddAnnotation(m_txtEventId.Text, m_txtAssignToUser.Text, m_txtAnnotation.Text);
      SetStatus();
    }

    private async void m_btCreateEvent_Click(object sender, EventArgs e)
    {
      var client = GetClient();
      await client.CreateEvent(m_txtTitle.Text, m_txtDescription.Text);
      SetStatus();
    }
    #endregion
    #region Windows Form Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.m_txtServerUrl = new System.Windows.Forms.TextBox();
      this.m_txtWSUrl = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.m_txtUsername = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.m_txtPassword = new System.Windows.Forms.TextBox();
      this.label4 = new System.Windows.Forms.Label();
      this.m_txtLanguage = new System.Windows.Forms.TextBox();
      this.label5 = new System.Windows.Forms.Label();
      this.m_btGetEventList = new System.Windows.Forms.Button();
      this.m_btAssignUser = new System.Windows.Forms.Button();
      this.m_txtEventId = new System.Windows.Forms.TextBox();
      this.label6 = new System.Windows.Forms.Label();
      this.m_txtAssignToUser = new System.Windows.Forms.TextBox();
      this.label7 = new System.Windows.Forms.Label();
      this.m_drpStates = new System.Windows.Forms.ComboBox();
      this.label8 = new System.Windows.Forms.Label();
      this.m_txtAnnotation = new System.Windows.Forms.TextBox();
      this.label9 = new System.Windows.Forms.Label();
      this.m_btChangeState = new System.Windows.Forms.Button();
      this.m_btAddAnnotation = new System.Windows.Forms.Button();
      this.m_txtStatus = new System.Windows.Forms.TextBox();
      this.label10 = new System.Windows.Forms.Label();
      this.m_txtTitle = new System.Windows.Forms.TextBox();
      this.label11 = new System.Windows.Forms.Label();
      this.m_txtDescription = new System.Windows.Forms.TextBox();
      this.label12 = new System.Windows.Forms.Label();
      this.m_btCreateEvent = new System.Windows.Forms.Button();
      this.m_txtDate = new System.Windows.Forms.TextBox();
      this.label13 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(12, 9);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(63, 13);
      this.label1.TabIndex = 0;
      this.label1.Text = "Server URL";
      // 
      // m_txtServerUrl
      // 
      this.m_txtServerUrl.Location = new System.Drawing.Point(91, 6);
      this.m_txtServerUrl.Name = "m_txtServerUrl";
      this.m_txtServerUrl.Size = new System.Drawing.Size(424, 20);
      this.m_txtServerUrl.TabIndex = 1;
      this.m_txtServerUrl.Text = "http://omi-server.example";
      // 
      // m_txtWSUrl
      // 
      this.m_txtWSUrl.Location = new System.Drawing.Point(91, 32);
      this.m_txtWSUrl.Name = "m_txtWSUrl";
      this.m_txtWSUrl.Size = new System.Drawing.Size(424, 20);
      this.m_txtWSUrl.TabIndex = 3;
      this.m_txtWSUrl.Text = "/omi/opr-console/rest";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(12, 35);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(50, 13);
      this.label2.TabIndex = 2;
      this.label2.Text = "WS URL";
      // 
      // m_txtUsername
      // 
      this.m_txtUsername.Location = new System.Drawing.Point(91, 58);
      this.m_txtUsername.Name = "m_txtUsername";
      this.m_txtUsername.Size = new System.Drawing.Size(424, 20);
      this.m_txtUsername.TabIndex = 6;
      this.m_txtUsername.Text = "REST_User";
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(12, 61);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(55, 13);
      this.label3.TabIndex = 5;
      this.label3.Text = "Username";
      // 
      // m_txtPassword
      // 
      this.m_txtPassword.Location = new System.Drawing.Point(91, 84);
      this.m_txtPassword.Name = "m_txtPassword";
      this.m_txtPassword.Size = new System.Drawing.Size(424, 20);
      this.m_txtPassword.TabIndex = 8;
      this.m_txtPassword.Text = "REST_PW";
      // 
      // label4
      // 
      this.label4.AutoSize = true;
      this.label4.Location = new System.Drawing.Point(12, 87);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(53, 13);
      this.label4.TabIndex = 7;
      this.label4.Text = "Password";
      // 
      // m_txtLanguage
      // 
      this.m_txtLanguage.Location = new System.Drawing.Point(91, 110);
      this.m_txtLanguage.Name = "m_txtLanguage";
      this.m_txtLanguage.Size = new System.Drawing.Size(424, 20);
      this.m_txtLanguage.TabIndex = 10;
      this.m_txtLanguage.Text = "en-US";
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(12, 113);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(55, 13);
      this.label5.TabIndex = 9;
      this.label5.Text = "Language";
      // 
      // m_btGetEventList
      // 
      this.m_btGetEventList.Location = new System.Drawing.Point(11, 353);
      this.m_btGetEventList.Name = "m_btGetEventList";
      this.m_btGetEventList.Size = new System.Drawing.Size(140, 23);
      this.m_btGetEventList.TabIndex = 11;
      this.m_btGetEventList.Text = "Get Event List";
      this.m_btGetEventList.UseVisualStyleBackColor = true;
      this.m_btGetEventList.Click += new System.EventHandler(this.m_btGetEventList_Click);
      // 
      // m_btAssignUser
      // 
      this.m_btAssignUser.Location = new System.Drawing.Point(157, 353);
      this.m_btAssignUser.Name = "m_btAssignUser";
      this.m_btAssignUser.Size = new System.Drawing.Size(140, 23);
      this.m_btAssignUser.TabIndex = 13;
      this.m_btAssignUser.Text = "Assign User";
      this.m_btAssignUser.UseVisualStyleBackColor = true;
      this.m_btAssignUser.Click += new System.EventHandler(this.m_btAssignUser_Click);
      // 
      // m_txtEventId
      // 
      this.m_txtEventId.Location = new System.Drawing.Point(91, 136);
      this.m_txtEventId.Name = "m_txtEventId";
      this.m_txtEventId.Size = new System.Drawing.Size(424, 20);
      this.m_txtEventId.TabIndex = 15;
      this.m_txtEventId.Text = "34e0afdb-18c6-40c6-b571-d8e10492ed74";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(12, 139);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(47, 13);
      this.label6.TabIndex = 14;
      this.label6.Text = "Event Id";
      // 
      // m_txtAssignToUser
      // 
      this.m_txtAssignToUser.Location = new System.Drawing.Point(91, 162);
      this.m_txtAssignToUser.Name = "m_txtAssignToUser";
      this.m_txtAssignToUser.Size = new System.Drawing.Size(424, 20);
      this.m_txtAssignToUser.TabIndex = 17;
      this.m_txtAssignToUser.Text = "REST_User";
      // 
      // label7
      // 
      this.label7.AutoSize = true;
      this.label7.Location = new System.Drawing.Point(12, 165);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(75, 13);
      this.label7.TabIndex = 16;
      this.label7.Text = "Assign to User";
      // 
      // m_drpStates
      // 
      this.m_drpStates.FormattingEnabled = true;
      this.m_drpStates.Items.AddRange(new object[] {
            "open",
            "closed",
            "in_progress",
            "resolved"});
      this.m_drpStates.Location = new System.Drawing.Point(91, 188);
      this.m_drpStates.Name = "m_drpStates";
      this.m_drpStates.Size = new System.Drawing.Size(424, 21);
      this.m_drpStates.TabIndex = 18;
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(12, 196);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(37, 13);
      this.label8.TabIndex = 19;
      this.label8.Text = "States";
      // 
      // m_txtAnnotation
      // 
      this.m_txtAnnotation.Location = new System.Drawing.Point(91, 215);
      this.m_txtAnnotation.Name = "m_txtAnnotation";
      this.m_txtAnnotation.Size = new System.Drawing.Size(424, 20);
      this.m_txtAnnotation.TabIndex = 21;
      this.m_txtAnnotation.Text = "Test annotation";
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Location = new System.Drawing.Point(12, 218);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(58, 13);
      this.label9.TabIndex = 20;
      this.label9.Text = "Annotation";
      // 
      // m_btChangeState
      // 
      this.m_btChangeState.Location = new System.Drawing.Point(303, 353);
      this.m_btChangeState.Name = "m_btChangeState";
      this.m_btChangeState.Size = new System.Drawing.Size(140, 23);
      this.m_btChangeState.TabIndex = 22;
      this.m_btChangeState.Text = "Change State";
      this.m_btChangeState.UseVisualStyleBackColor = true;
      this.m_btChangeState.Click += new System.EventHandler(this.m_btChangeState_Click);
      // 
      // m_btAddAnnotation
      // 
      this.m_btAddAnnotation.Location = new System.Drawing.Point(11, 382);
      this.m_btAddAnnotation.Name = "m_btAddAnnotation";
      this.m_btAddAnnotation.Size = new System.Drawing.Size(140, 23);
      this.m_btAddAnnotation.TabIndex = 23;
      this.m_btAddAnnotation.Text = "Add Annotation";
      this.m_btAddAnnotation.UseVisualStyleBackColor = true;
      this.m_btAddAnnotation.Click += new System.EventHandler(this.m_btAddAnnotation_Click);
      // 
      // m_txtStatus
      // 
      this.m_txtStatus.Location = new System.Drawing.Point(91, 426);
      this.m_txtStatus.Multiline = true;
      this.m_txtStatus.Name = "m_txtStatus";
      this.m_txtStatus.ReadOnly = true;
      this.m_txtStatus.Size = new System.Drawing.Size(424, 134);
      this.m_txtStatus.TabIndex = 25;
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Location = new System.Drawing.Point(12, 429);
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size(37, 13);
      this.label10.TabIndex = 24;
      this.label10.Text = "Status";
      // 
      // m_txtTitle
      // 
      this.m_txtTitle.Location = new System.Drawing.Point(91, 241);
      this.m_txtTitle.Name = "m_txtTitle";
      this.m_txtTitle.Size = new System.Drawing.Size(424, 20);
      this.m_txtTitle.TabIndex = 27;
      this.m_txtTitle.Text = "Test title";
      // 
      // label11
      // 
      this.label11.AutoSize = true;
      this.label11.Location = new System.Drawing.Point(12, 244);
      this.label11.Name = "label11";
      this.label11.Size = new System.Drawing.Size(27, 13);
      this.label11.TabIndex = 26;
      this.label11.Text = "Title";
      // 
      // m_txtDescription
      // 
      this.m_txtDescription.Location = new System.Drawing.Point(91, 267);
      this.m_txtDescription.Name = "m_txtDescription";
      this.m_txtDescription.Size = new System.Drawing.Size(424, 20);
      this.m_txtDescription.TabIndex = 29;
      this.m_txtDescription.Text = "Test description";
      // 
      // label12
      // 
      this.label12.AutoSize = true;
      this.label12.Location = new System.Drawing.Point(12, 270);
      this.label12.Name = "label12";
      this.label12.Size = new System.Drawing.Size(60, 13);
      this.label12.TabIndex = 28;
      this.label12.Text = "Description";
      // 
      // m_btCreateEvent
      // 
      this.m_btCreateEvent.Location = new System.Drawing.Point(157, 382);
      this.m_btCreateEvent.Name = "m_btCreateEvent";
      this.m_btCreateEvent.Size = new System.Drawing.Size(140, 23);
      this.m_btCreateEvent.TabIndex = 30;
      this.m_btCreateEvent.Text = "Create Event";
      this.m_btCreateEvent.UseVisualStyleBackColor = true;
      this.m_btCreateEvent.Click += new System.EventHandler(this.m_btCreateEvent_Click);
      // 
      // m_txtDate
      // 
      this.m_txtDate.Location = new System.Drawing.Point(91, 293);
      this.m_txtDate.Name = "m_txtDate";
      this.m_txtDate.Size = new System.Drawing.Size(424, 20);
      this.m_txtDate.TabIndex = 32;
      this.m_txtDate.Text = "2015-09-02 14:13:33";
      // 
      // label13
      // 
      this.label13.AutoSize = true;
      this.label13.Location = new System.Drawing.Point(12, 296);
      this.label13.Name = "label13";
      this.label13.Size = new System.Drawing.Size(30, 13);
      this.label13.TabIndex = 31;
      this.label13.Text = "Date";
      // 
      // OMiTestForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(534, 572);
      this.Controls.Add(this.m_txtDate);
      this.Controls.Add(this.label13);
      this.Controls.Add(this.m_btCreateEvent);
      this.Controls.Add(this.m_txtDescription);
      this.Controls.Add(this.label12);
      this.Controls.Add(this.m_txtTitle);
      this.Controls.Add(this.label11);
      this.Controls.Add(this.m_txtStatus);
      this.Controls.Add(this.label10);
      this.Controls.Add(this.m_btAddAnnotation);
      this.Controls.Add(this.m_btChangeState);
      this.Controls.Add(this.m_txtAnnotation);
      this.Controls.Add(this.label9);
      this.Controls.Add(this.label8);
      this.Controls.Add(this.m_drpStates);
      this.Controls.Add(this.m_txtAssignToUser);
      this.Controls.Add(this.label7);
      this.Controls.Add(this.m_txtEventId);
      this.Controls.Add(this.label6);
      this.Controls.Add(this.m_btAssignUser);
      this.Controls.Add(this.m_btGetEventList);
      this.Controls.Add(this.m_txtLanguage);
      this.Controls.Add(this.label5);
      this.Controls.Add(this.m_txtPassword);
      this.Controls.Add(this.label4);
      this.Controls.Add(this.m_txtUsername);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.m_txtWSUrl);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.m_txtServerUrl);
      this.Controls.Add(this.label1);
      this.Name = "OMiTestForm";
      this.Text = "OMiTestForm";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
    #endregion
  }
}
