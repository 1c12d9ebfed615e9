/*
 * Windows Forms harness that drives the incident manager of an HpConnectorSubService against a
 * live server. GetService builds a fresh sub-service from the ServiceUrl app setting and the
 * username and password typed into the form. Each button handler then calls Initialize and reads
 * the sub-service's IncidentManager. Each step goes to PerformTest as a delegate; PerformTest
 * counts it in m_iTestCounter and shows any exception in a message box, so the steps after it
 * still run. Calls made outside PerformTest are not caught, and an exception from one ends the
 * handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Evtaria.Modules.HpSmConnector.Connectors.sc62server;
using Evtaria.Modules.HpSmConnector.HPSM.sc62server.IncidentManagement;

namespace Evtaria.Modules.HpSmConnector
{
    public class HPSMTester : Form
    {


        public HPSMTester()
        {
            InitializeComponent();
            // The combo box items are added inside InitializeComponent, so this must come after
            // it; setting index 0 on an empty list throws ArgumentOutOfRangeException.
            m_drpWebService.SelectedIndex = 0;
        }

        /// <summary>
        /// Counts PerformTest calls. Only the Test All handler resets it, so the query steps add to
        /// whatever count is already there.
        /// </summary>
        private int m_iTestCounter = 0;

        /// <summary>
        /// Each call creates a new sub-service and reads the text boxes at that moment, so edits to
        /// the credentials apply to the next click. ConfigurationManager.AppSettings returns null
        /// when the ServiceUrl key is absent. Both callers set these values first, then call
        /// Initialize, and only then read IncidentManager.
        /// </summary>
        private HpConnectorSubService GetService()
        {
            HpConnectorSubService Service = new HpConnectorSubService();
            Service.SubServiceImplementor.Authenticate = true;
            Service.SubServiceImplementor.ServiceUrl = ConfigurationManager.AppSettings["ServiceUrl"];
            Service.SubServiceImplementor.ServiceUser = m_txtUsername.Text;
            Service.SubServiceImplementor.ServicePassword = m_txtPassword.Text;

            Service.Name = "Test";

            return Service;
        }

        #region SM62 tests

        private void m_btQuery_Click(object sender, EventArgs e)
        {
            //test incidents

            HpConnectorSubService Service = GetService();
            Service.SubServiceImplementor.Initialize();
            IIncidentManager IncidentManager = Service.SubServiceImplementor.IncidentManager;

            // The cutoff is the current local time minus a TimeSpan of 2 days, 0 hours, 0 minutes
            // and 0 seconds; every filter below compares against it.
            DateTime CalcDate = DateTime.Now.Subtract(new TimeSpan(2, 0, 0, 0));
            // InvariantCulture makes the custom '/' separator a literal slash, so the value is
            // two-digit month, two-digit day and four-digit year whatever the machine's culture
            // is.
            string sQuery = string.Format("update.time>'{0}'", CalcDate.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            PerformTest("Query1", sQuery, delegate
            {
            });

            // The same cutoff is written year first with slashes, again fixed by InvariantCulture.
            sQuery = string.Format("open.time>'{0}'", CalcDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
            PerformTest("Query1", sQuery, delegate
            {
            });
            // The quoted 'T' and 'Z' are copied literally, giving an ISO-style timestamp with
            // milliseconds fixed at .000.
            sQuery = string.Format("open.time>'{0}'", CalcDate.ToString("yyyy-MM-dd'T'HH:mm:ss.000'Z'", System.Globalization.CultureInfo.InvariantCulture));
            PerformTest("Query1", sQuery, delegate
            {
            });
            // Unquoted T, Z and 0 are not custom DateTime specifiers, so they are copied as they
            // stand and this string comes out the same as the quoted form above.
            sQuery = string.Format("open.time>'{0}'", CalcDate.ToString("yyyy-MM-ddTHH:mm:ss.000Z", System.Globalization.CultureInfo.InvariantCulture));
            PerformTest("Query1", sQuery, delegate
            {
            });
            // The same ISO-style timestamp without the milliseconds part.
            sQuery = string.Format("open.time>'{0}'", CalcDate.ToString("yyyy-MM-ddTHH:mm:ss'Z'", System.Globalization.CultureInfo.InvariantCulture));
            PerformTest("Query1", sQuery, delegate
            {
            });
            // A space separates date and time here, and HH gives a 24-hour clock.
            sQuery = string.Format("open.time>'{0}'", CalcDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
            PerformTest("Query1", sQuery, delegate
            {
            });
            // Like the format above, but it stops at minutes.
            sQuery = string.Format("open.time>'{0}'", CalcDate.ToString("yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.InvariantCulture));
            PerformTest("Query1", sQuery, delegate
            {
            });
            // The filter now uses update.time again with the month-first date.
            sQuery = string.Format("update.time>'{0}'", CalcDate.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            PerformTest("Query1", "Query1", delegate
            {
            });
            // The last filter compares close.time against the month-first date.
            sQuery = string.Format("close.time>'{0}'", CalcDate.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture));
            PerformTest("Query1", "Query1", delegate
            {
            });
        }

       
#endregion

        private void m_btTest_Click(object sender, EventArgs e)
        {
            // Zeroing the counter here means the count shown by the steps below starts from this
            // run.
            m_iTestCounter = 0;

            #region Initialize
            HpConnectorSubService Service = GetService();
            Service.SubServiceImplementor.Initialize();

            // The as cast gives null if Initialize produced a different IIncidentManager
            // implementation; the NewIncidentUpdateInstance calls below would then throw outside
            // PerformTest.
            Connectors.sc62server.IncidentManager IncidentManager = Service.SubServiceImplementor.IncidentManager as Connectors.sc62server.IncidentManager;

            IncidentEntity newIncident = null;
            HPSM.sc62server.IncidentManagement.IncidentInstanceType instance = new HPSM.sc62server.IncidentManagement.IncidentInstanceType
            {
                Title = "sample incident from WS2",
                Category = "incident",
                Area = "hardware",
                Subarea = "hardware failure",
                SiteCategory = "D",
                AssignmentGroup = "Application",
                Urgency = "1",
                Impact = "2",
                Service = "Applications",
                Contact = "MILLER, SAM",
                Description = new HPSM.sc62server.IncidentManagement.IncidentInstanceTypeDescription
                {
                    Description = new HPSM.sc62server.IncidentManagement.StringType[] { "sample incident"}
                }

                
            };

            #endregion

            #region Create Incident


            IncidentEntity newIncidentEntity = new IncidentEntity
            {
                Title = "sample incident from WSX",
                AssignmentGroup = "Application",
                Service = "Applications",
                Area = "hardware",
                Subarea = "hardware failure",
                Urgency = "1",
                Impact = "2"
            };

            // newIncident stays null if creation throws, because PerformTest catches the
            // exception.
            PerformTest("CreateIncident", "CreateIncident2", delegate
            {
                // The lambda assigns the captured local, so the created incident is visible after
                // PerformTest returns.
                newIncident = ((IIncidentManager)IncidentManager).CreateIncident(newIncidentEntity);
            });



            instance = new HPSM.sc62server.IncidentManagement.IncidentInstanceType
            {
                Title = "sample incident from WS3",
                Category = "incident",
                Area = "hardware",
                Subarea = "hardware failure",
                SiteCategory = "D",
                AssignmentGroup = "Application",
                Urgency = "1",
                Impact = "2",
                Service = "Applications",
                Contact = "MILLER, SAM",
                Assignee = "Change.Coordinator",
                Description = new HPSM.sc62server.IncidentManagement.IncidentInstanceTypeDescription
                {
                    Description = new HPSM.sc62server.IncidentManagement.StringType[] { "sample incident"}
                }
            };

            // Each call replaces instance, and all of them run outside PerformTest, so an
            // exception from any of them ends the handler before the reopen and update steps.
            instance = IncidentManager.NewIncidentUpdateInstance(null, "Problem.Analyst", null, null, null, null, null, null);
            instance = IncidentManager.NewIncidentUpdateInstance("Problem.Analyst", null, null, null, null, null, null, null);
            instance = IncidentManager.NewIncidentUpdateInstance(null, "Problem.Analyst", null, null, "Some or other comment at the same time", null, null, null);
            instance = IncidentManager.NewIncidentUpdateInstance(null, null, "Open", null, null, null, null, null);
            instance = IncidentManager.NewIncidentUpdateInstance(null, null, "Resolved", null, null, "A resolution comment2", null, null);
            instance = IncidentManager.NewIncidentUpdateInstance(null, null, "Closed", null, null, "A closed comment2", null, null);
            instance = IncidentManager.NewIncidentUpdateInstance(null, null, "Closed", null, "This is actually a journal updated", null, null, null);
            instance = IncidentManager.NewIncidentUpdateInstance(null, null, "Closed", null, "This is actually a journal updated", "Some or other closure code", null, "permanent");
            instance = IncidentManager.NewIncidentUpdateInstance(null, null, "Closed", null, "This is actually a journal updated", "Some or other closure code", null, "permanent2");
            instance = IncidentManager.NewIncidentUpdateInstance(null, null, "alert stage 1", null, null, null, null, null);
            instance = IncidentManager.NewIncidentUpdateInstance(null, null, "EvtariaStatus", null, null, null, null, null);
            instance = IncidentManager.NewIncidentUpdateInstance(null, null, null, "alert stage 1", null, null, null, null);


            // The reopen and both updates target the same hard-coded incident id and run in this
            // order; each is wrapped separately, so a failed reopen still lets the updates be
            // attempted.
            PerformTest("Reopen", "Reopen", delegate
            {
                 IncidentManager.ReopenIncident("IM10158");
            });

            instance = IncidentManager.NewIncidentUpdateInstance(null, "Problem.Analyst", null, null, null, null, null, null);

            // The lambda captures the variable instance, not its value; PerformTest runs it at
            // once, so it sends the instance built just above.
            PerformTest("UpdateIncident", "UpdateIncident - Basic6", delegate
            {
                IncidentManager.UpdateIncident("IM10158", instance);
            });


            // Reassigning after the first update means the second update sends only the comment.
            instance = IncidentManager.NewIncidentUpdateInstance(null, null, null, null, "THIS COMMENT MUST BE VISIBLEXX", null, null, null);

            PerformTest("UpdateIncident", "UpdateIncident - Basic6", delegate
            {
                IncidentManager.UpdateIncident("IM10158", instance);
            });


            #endregion
        }

        /// <summary>
        /// Runs one step and reports any exception without rethrowing it, so a failing step never
        /// stops the steps after it.
        /// </summary>
        private void PerformTest(string strTestType, string strParam, Action action)
        {
            // The count goes up before the action runs, so failed and null steps are counted too.
            m_iTestCounter++;
            try
            {
                // A null action is counted but does nothing and reports nothing.
                if(action != null)
                {
                    action();
                }
            }
            catch (Exception ex)
            {
                // With this form as owner the box is modal, so the next step waits until the user
                // closes it.
                MessageBox.Show(this, string.Format("Test {0} ({1}) failed: {2}", strTestType, strParam, ex.Message), "HPSMTester", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless the designer added non-visual components, so this check
            // avoids a NullReferenceException.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button m_btQuery;
        /// <summary>
        /// InitializeComponent fills this with two entries, and the constructor selects the first
        /// one.
        /// </summary>
        private System.Windows.Forms.ComboBox m_drpWebService;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// InitializeComponent gives this a default user name; GetService reads it on every call.
        /// </summary>
        private System.Windows.Forms.TextBox m_txtUsername;
        private System.Windows.Forms.TextBox m_txtPassword;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button m_btTest;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_btQuery = new System.Windows.Forms.Button();
            this.m_drpWebService = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.m_txtUsername = new System.Windows.Forms.TextBox();
            this.m_txtPassword = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.m_btTest = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_btQuery
            // 
            this.m_btQuery.Location = new System.Drawing.Point(184, 33);
            this.m_btQuery.Name = "m_btQuery";
            this.m_btQuery.Size = new System.Drawing.Size(146, 23);
            this.m_btQuery.TabIndex = 0;
            this.m_btQuery.Text = "Query Incidents";
            this.m_btQuery.UseVisualStyleBackColor = true;
            this.m_btQuery.Click += new System.EventHandler(this.m_btQuery_Click);
            // 
            // m_drpWebService
            // 
            this.m_drpWebService.FormattingEnabled = true;
            this.m_drpWebService.Items.AddRange(new object[] {
            "62 server",
            "SM7"});
            this.m_drpWebService.Location = new System.Drawing.Point(88, 6);
            this.m_drpWebService.Name = "m_drpWebService";
            this.m_drpWebService.Size = new System.Drawing.Size(242, 21);
            this.m_drpWebService.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Web service:";
            // 
            // m_txtUsername
            // 
            this.m_txtUsername.Location = new System.Drawing.Point(666, 7);
            this.m_txtUsername.Name = "m_txtUsername";
            this.m_txtUsername.Size = new System.Drawing.Size(100, 20);
            this.m_txtUsername.TabIndex = 4;
            this.m_txtUsername.Text = "System.Admin";
            // 
            // m_txtPassword
            // 
            this.m_txtPassword.Location = new System.Drawing.Point(666, 34);
            this.m_txtPassword.Name = "m_txtPassword";
            this.m_txtPassword.Size = new System.Drawing.Size(100, 20);
            this.m_txtPassword.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(585, 14);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Username";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(587, 38);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Password";
            // 
            // m_btTest
            // 
            this.m_btTest.Location = new System.Drawing.Point(184, 62);
            this.m_btTest.Name = "m_btTest";
            this.m_btTest.Size = new System.Drawing.Size(146, 23);
            this.m_btTest.TabIndex = 11;
            this.m_btTest.Text = "Test All";
            this.m_btTest.UseVisualStyleBackColor = true;
            this.m_btTest.Click += new System.EventHandler(this.m_btTest_Click);
            // 
            // HPSMTester
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(778, 93);
            this.Controls.Add(this.m_btTest);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_txtPassword);
            this.Controls.Add(this.m_txtUsername);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_drpWebService);
            this.Controls.Add(this.m_btQuery);
            this.Name = "HPSMTester";
            this.Text = "HPSMTester";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
