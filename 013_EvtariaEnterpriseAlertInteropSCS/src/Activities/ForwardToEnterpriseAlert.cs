/*
 * A workflow activity that forwards one Service Manager work item to Enterprise Alert. Execute
 * opens a ServerFramework and turns on debug logging when a _EvtariaDebug folder exists at the
 * drive root of this assembly. It then connects to localhost, turns ObjectID into a work item ID
 * (through the SLA lookup for the two SLA tasks) and hands that ID with AutomationTask to
 * ForwardWorkItemToEA. The designer sets both inputs as dependency properties before the activity
 * runs. Any exception is logged and ends the activity as Faulting instead of Closed.
 */
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Server;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.Workflow.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Activities
{
    /// <summary>
    /// The toolbox bitmap is loaded from the alarm.png resource found next to this type. The
    /// toolbox item and designer classes named here supply the display name and the look on the
    /// design surface.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(ForwardToEnterpriseAlert), "alarm.png")]
    [DisplayName("Forward to Enterprise Alert")]
    [ToolboxItem(typeof(ForwardToEnterpriseAlertToolboxItem))]
    [Designer(typeof(ForwardToEnterpriseAlertDesigner))]
    public class ForwardToEnterpriseAlert : WorkflowActivityBase
    {
        #region Properties
        /// <summary>
        /// The value is kept in the activity's dependency property store, so the workflow designer
        /// can set and serialize it with the Browsable and DesignerSerializationVisibility settings
        /// below.
        /// </summary>
        public static DependencyProperty ObjectIDProperty = DependencyProperty.Register("ObjectID", typeof(string), typeof(ForwardToEnterpriseAlert));

        [Description("The ID of the work item to forward to Enterprise Alert.")]
        [Category("")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ObjectID
        {
            get { return ((string)(base.GetValue(ForwardToEnterpriseAlert.ObjectIDProperty))); }
            set { base.SetValue(ForwardToEnterpriseAlert.ObjectIDProperty, value); }
        }

        public static DependencyProperty AutomationTaskProperty = DependencyProperty.Register("AutomationTask", typeof(string), typeof(ForwardToEnterpriseAlert));

        [Description("An identifer that defines which automated task must be performed by Enterprise Alert.")]
        [Category("")]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string AutomationTask
        {
            get { return ((string)(base.GetValue(ForwardToEnterpriseAlert.AutomationTaskProperty))); }
            set { base.SetValue(ForwardToEnterpriseAlert.AutomationTaskProperty, value); }
        }
        #endregion

        private const string EVTARIA_MP_KEY_TOKEN = "2e109d131ff74bfd";

        public ForwardToEnterpriseAlert()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The log folder comes from the assembly's own location. Only its drive root is kept, so
        /// the folder name does not depend on where under that root the library is installed.
        /// </summary>
        private void InitLogging(ServerFramework framework)
        {
            try
            {
                string scsmForwardingWorkflowActivityLibraryName = Assembly.GetExecutingAssembly().Location;
                // Keeps the path up to and including the first backslash, the drive root, and
                // appends the folder name. For example, C:\x\lib.dll becomes C:\_EvtariaDebug.
                string scsm2eaForwardingLogFile = scsmForwardingWorkflowActivityLibraryName.Remove(scsmForwardingWorkflowActivityLibraryName.IndexOf('\\') + 1) + "_EvtariaDebug";
                // Debug logging is opt-in: the folder only has to exist. Without it the framework
                // keeps whatever level and folder it already had.
                if (System.IO.Directory.Exists(scsm2eaForwardingLogFile) == true)
                {
                    framework.LogLevel = Framework.Internal.LoggingLevels.Debug;
                    framework.LogfileFolder = scsm2eaForwardingLogFile;
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// The using block disposes the framework on every path, including the Faulting return from
        /// the catch.
        /// </summary>
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            using (ServerFramework framework = new ServerFramework())
            {
                try
                {
                    InitLogging(framework);

                    // The connection is made before anything is logged or looked up. A failure
                    // here goes to the catch and ends as Faulting.
                    framework.Connect("localhost");

                    framework.TryLog("Object ID: " + this.ObjectID);
                    framework.TryLog("Automation Task: " + this.AutomationTask);

                    // A null or non-GUID ObjectID throws at this point, and the catch turns that
                    // into Faulting. A null AutomationTask likewise throws on the Equals call
                    // below.
                    Guid workItemID = new Guid(this.ObjectID);
                    // The comparison is ordinal and case-sensitive, so "slawarning" does not
                    // match. For the two SLA tasks the ID is passed to GetWorkItemAffectedBySLA
                    // and its result replaces workItemID. Every other task forwards the parsed ID
                    // itself.
                    if ((this.AutomationTask.Equals("SLAWarning") == true) || (this.AutomationTask.Equals("SLABreached") == true))
                    {
                        workItemID = framework.GetWorkItemAffectedBySLA(new Guid(ObjectID));
                    }

                    IncidentForwardArgs args = new IncidentForwardArgs(workItemID, "", this.AutomationTask);
                    framework.ForwardWorkItemToEA(args);

                    return ActivityExecutionStatus.Closed;
                }
                catch (Exception ex)
                {
                    // Two blank lines come before the message and stack trace to set them apart in
                    // the log. The exception is not rethrown; the workflow only sees the Faulting
                    // status.
                    framework.TryLog("\r\n\r\n" + ex.Message + "\r\n" + ex.StackTrace);
                    return ActivityExecutionStatus.Faulting;
                }
            }
        }

        /// <summary>
        /// Gives each new instance its default activity name.
        /// </summary>
        [DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "forwardToEnterpriseAlert1";
        }
    }
}
