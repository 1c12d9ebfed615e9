namespace Evtaria.Modules.HpConnector.Connectors.OMi.Tests {
  partial class OMiUnitTesterForm {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
        this.m_btActivateTestCase = new System.Windows.Forms.Button();
        this.m_btDeactivateTestCase = new System.Windows.Forms.Button();
        this.m_btDeactivateAllTestCases = new System.Windows.Forms.Button();
        this.m_lblStatus = new System.Windows.Forms.Label();
        this.m_listTestCases = new System.Windows.Forms.ListBox();
        this.SuspendLayout();
        // 
        // m_btActivateTestCase
        // 
        this.m_btActivateTestCase.Location = new System.Drawing.Point(82, 372);
        this.m_btActivateTestCase.Name = "m_btActivateTestCase";
        this.m_btActivateTestCase.Size = new System.Drawing.Size(115, 23);
        this.m_btActivateTestCase.TabIndex = 1;
        this.m_btActivateTestCase.Text = "Activate Test Case";
        this.m_btActivateTestCase.UseVisualStyleBackColor = true;
        this.m_btActivateTestCase.Click += new System.EventHandler(this.m_btActivateTestCase_Click);
        // 
        // m_btDeactivateTestCase
        // 
        this.m_btDeactivateTestCase.Location = new System.Drawing.Point(203, 372);
        this.m_btDeactivateTestCase.Name = "m_btDeactivateTestCase";
        this.m_btDeactivateTestCase.Size = new System.Drawing.Size(128, 23);
        this.m_btDeactivateTestCase.TabIndex = 2;
        this.m_btDeactivateTestCase.Text = "Deactivate Test Case";
        this.m_btDeactivateTestCase.UseVisualStyleBackColor = true;
        this.m_btDeactivateTestCase.Click += new System.EventHandler(this.m_btDeactivateTestCase_Click);
        // 
        // m_btDeactivateAllTestCases
        // 
        this.m_btDeactivateAllTestCases.Location = new System.Drawing.Point(337, 372);
        this.m_btDeactivateAllTestCases.Name = "m_btDeactivateAllTestCases";
        this.m_btDeactivateAllTestCases.Size = new System.Drawing.Size(137, 23);
        this.m_btDeactivateAllTestCases.TabIndex = 3;
        this.m_btDeactivateAllTestCases.Text = "Deactivate All Test Cases";
        this.m_btDeactivateAllTestCases.UseVisualStyleBackColor = true;
        this.m_btDeactivateAllTestCases.Click += new System.EventHandler(this.m_btDeactivateAllTestCases_Click);
        // 
        // m_lblStatus
        // 
        this.m_lblStatus.AutoSize = true;
        this.m_lblStatus.Location = new System.Drawing.Point(13, 402);
        this.m_lblStatus.Name = "m_lblStatus";
        this.m_lblStatus.Size = new System.Drawing.Size(35, 13);
        this.m_lblStatus.TabIndex = 4;
        this.m_lblStatus.Text = "label1";
        // 
        // m_listTestCases
        // 
        this.m_listTestCases.FormattingEnabled = true;
        this.m_listTestCases.Location = new System.Drawing.Point(16, 12);
        this.m_listTestCases.Name = "m_listTestCases";
        this.m_listTestCases.Size = new System.Drawing.Size(458, 355);
        this.m_listTestCases.TabIndex = 5;
        // 
        // OMiUnitTesterForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(498, 427);
        this.Controls.Add(this.m_listTestCases);
        this.Controls.Add(this.m_lblStatus);
        this.Controls.Add(this.m_btDeactivateAllTestCases);
        this.Controls.Add(this.m_btDeactivateTestCase);
        this.Controls.Add(this.m_btActivateTestCase);
        this.Name = "OMiUnitTesterForm";
        this.Text = "OMiUnitTesterForm";
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Button m_btActivateTestCase;
    private System.Windows.Forms.Button m_btDeactivateTestCase;
    private System.Windows.Forms.Button m_btDeactivateAllTestCases;
    private System.Windows.Forms.Label m_lblStatus;
    private System.Windows.Forms.ListBox m_listTestCases;
  }
}
