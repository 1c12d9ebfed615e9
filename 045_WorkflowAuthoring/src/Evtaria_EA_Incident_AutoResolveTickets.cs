/*
 * Builds a sequential workflow with a single child activity that runs the "UpdateTicketStatus"
 * automation task. The workflow's forwardToEnterpriseAlert1_ObjectID property is bound to the
 * child's ObjectID, so a value the host sets on the workflow is the one the activity reads.
 */
namespace WorkflowAuthoring
{
    using Evtaria.EnterpriseAlert.Interop.SCSM75.Activities;
    using System;
    using System.ComponentModel.Design;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Activities;
    using System.Windows.Forms;
    using System.Workflow.Runtime;
    using System.IO;

    [WorkflowMarkupSourceAttribute(@"C:\Users\developer\Desktop\EAMP_Workflow\Evtaria_EA_Incident_AutoResolveTickets.xoml", @"FD474A8522E15877A0EA67E11E590AE0")]
    public class Evtaria_EA_Incident_AutoResolveTickets : System.Workflow.Activities.SequentialWorkflowActivity
    {
        private Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert forwardToEnterpriseAlert1;
        /// <summary>
        /// Backed by the dependency property below so that the ActivityBind can resolve it.
        /// </summary>
        public String forwardToEnterpriseAlert1_ObjectID
        {
            get
            {
                return ((String)(this.GetValue(Evtaria_EA_Incident_AutoResolveTickets.forwardToEnterpriseAlert1_ObjectIDProperty)));
            }
            set
            {
                this.SetValue(Evtaria_EA_Incident_AutoResolveTickets.forwardToEnterpriseAlert1_ObjectIDProperty, value);
            }
        }

        /// <summary>
        /// The registered name must match activitybind1.Path exactly, or the child's ObjectID
        /// binding will not resolve.
        /// </summary>
        public static DependencyProperty forwardToEnterpriseAlert1_ObjectIDProperty = System.Workflow.ComponentModel.DependencyProperty.Register("forwardToEnterpriseAlert1_ObjectID", typeof(System.String), typeof(WorkflowAuthoring.Evtaria_EA_Incident_AutoResolveTickets));
        public Evtaria_EA_Incident_AutoResolveTickets()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Activities can only be added while CanModifyActivities is true, so it is reset to false
        /// once setup ends. The binding's Name is this workflow's own Name, so Path is looked up on
        /// this class.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            this.forwardToEnterpriseAlert1 = new Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert();
            // 
            // activitybind1
            // 
            activitybind1.Name = "Evtaria_EA_Incident_AutoResolveTickets";
            activitybind1.Path = "forwardToEnterpriseAlert1_ObjectID";
            // 
            // forwardToEnterpriseAlert1
            // 
            this.forwardToEnterpriseAlert1.AutomationTask = "UpdateTicketStatus";
            ((Microsoft.EnterpriseManagement.Workflow.Common.WorkflowActivityBase)(this.forwardToEnterpriseAlert1)).CurrentObject = null;
            this.forwardToEnterpriseAlert1.Name = "forwardToEnterpriseAlert1";
            ((Microsoft.EnterpriseManagement.Workflow.Common.WorkflowActivityBase)(this.forwardToEnterpriseAlert1)).PropertyToBind = null;
            this.forwardToEnterpriseAlert1.SetBinding(Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert.ObjectIDProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind1)));
            // 
            // Evtaria_EA_Incident_AutoResolveTickets
            // 
            this.Activities.Add(this.forwardToEnterpriseAlert1);
            this.Name = "Evtaria_EA_Incident_AutoResolveTickets";
            this.CanModifyActivities = false;
        }
    }
}
