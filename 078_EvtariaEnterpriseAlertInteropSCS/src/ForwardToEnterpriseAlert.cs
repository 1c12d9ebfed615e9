/*
 * Defines a workflow activity that opens a FrameworkClient pointed at "localhost" and passes it
 * descriptions of three management packs, one by one, through InitMP. It then asks the client to
 * forward the work item whose id is held in the ObjectID dependency property. That id is stored as
 * a string, set in the designer or bound at run time, and is parsed to a Guid only inside Execute.
 * Any exception during setup, parsing or forwarding ends the activity as Faulting; otherwise it
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;

using Microsoft.EnterpriseManagement;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.ConnectorFramework;
using Microsoft.EnterpriseManagement.Workflow.Common;


namespace Evtaria.EnterpriseAlert.Interop.SCSM.WF.Activities
{
    [Designer(typeof(ForwardToEnterpriseAlertDesigner))]
    [ToolboxItem(typeof(ForwardToEnterpriseAlertToolboxItem))]
    [ToolboxBitmap(typeof(ForwardToEnterpriseAlert), "alarm.png")]
    [DisplayName("Forward to Enterprise Alert")]
    public partial class ForwardToEnterpriseAlert : WorkflowActivityBase
    {
        /// <summary>
        /// Both sealed packs get this same public key token, and the unsealed pack is described
        /// without one.
        /// </summary>
        private const string EVTARIA_MP_KEY_TOKEN = "2e109d131ff74bfd";
        private EnterpriseManagementGroup m_EnterpriseMgmtGroup;
        /// <summary>
        /// Registered under the name "ObjectID", which is the name workflow bindings and designer
        /// serialization use for the value behind the ObjectID property.
        /// </summary>
        public static DependencyProperty ObjectIDProperty = DependencyProperty.Register("ObjectID", typeof(string), typeof(ForwardToEnterpriseAlert));
        [Description("The if of the work item that should be forwarded.")]
        [Category("")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public string ObjectID
        {
            get
            {
                return ((string)(base.GetValue(ForwardToEnterpriseAlert.ObjectIDProperty)));
            }
            set
            {
                base.SetValue(ForwardToEnterpriseAlert.ObjectIDProperty, ((System.Object)(value)));
            }
        }

        public ForwardToEnterpriseAlert() : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// All three packs are handed to InitMP before ForwardWorkItemToEA runs, and the using
        /// block disposes the client whether the calls succeed or throw.
        /// </summary>
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            try
            {
                using (FrameworkClient client = new FrameworkClient())
                {
                    client.ServerName = "localhost";
                    List<ManagementPackMeta> listMP = new List<ManagementPackMeta>();
                    listMP.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Library", "1.0.0.0",
                                                      ManagementPackMeta.MPTypes.MP_sealed, EVTARIA_MP_KEY_TOKEN));
                    listMP.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Templates", "1.0.0.0",
                                                      ManagementPackMeta.MPTypes.MP_sealed, EVTARIA_MP_KEY_TOKEN));
                    listMP.Add(new ManagementPackMeta("Evtaria.EnterpriseAlert.Resources", "1.0.0.0",
                                                      ManagementPackMeta.MPTypes.MPB_unsealed));


                    foreach (ManagementPackMeta mpMeta in listMP)
                    {
                        client.InitMP(mpMeta);
                    }
                    // new Guid throws if ObjectID is null or not in a GUID format; the catch below
                    // turns that into a Faulting result instead of letting it escape.
                    client.ForwardWorkItemToEA(new Guid(ObjectID));
                }
            }
            catch
            {
                return ActivityExecutionStatus.Faulting;
            }

            return ActivityExecutionStatus.Closed;
        }
    }
}
