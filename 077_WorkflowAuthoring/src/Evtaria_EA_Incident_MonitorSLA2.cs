/*
 * Defines a sequential workflow whose only child is a ForwardToEnterpriseAlert activity set to the
 * "SLABreached" task. The workflow's forwardToEnterpriseAlert1_ObjectID value reaches the child's
 * ObjectID through an ActivityBind, so setting that workflow property supplies the object the
 * child acts on.
 */
namespace WorkflowAuthoring
{
    using System;
    using System.ComponentModel.Design;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Runtime;
    using System.Workflow.Activities;
    
    [System.Workflow.ComponentModel.Compiler.WorkflowMarkupSourceAttribute(@"C:\Users\workflowauthor\Desktop\EAMP_Workflow\Evtaria_EA_Incident_MonitorSLA2.xoml", "60C9ABA327553F2036CC5CF86994C475")]
    public class Evtaria_EA_Incident_MonitorSLA2 : System.Workflow.Activities.SequentialWorkflowActivity
    {
        /// <summary>
        /// Registered dependency property backing the object ID; the ActivityBind path names it, so
        /// the two names must match.
        /// </summary>
        public static DependencyProperty forwardToEnterpriseAlert1_ObjectIDProperty = DependencyProperty.Register("forwardToEnterpriseAlert1_ObjectID", typeof(System.String), typeof(WorkflowAuthoring.Evtaria_EA_Incident_MonitorSLA2));

        private Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert forwardToEnterpriseAlert1;

        public System.String forwardToEnterpriseAlert1_ObjectID
        {
            get
            {
                return ((System.String)(base.GetValue(WorkflowAuthoring.Evtaria_EA_Incident_MonitorSLA2.forwardToEnterpriseAlert1_ObjectIDProperty)));
            }
            set
            {
                base.SetValue(WorkflowAuthoring.Evtaria_EA_Incident_MonitorSLA2.forwardToEnterpriseAlert1_ObjectIDProperty, value);
            }
        }

        public Evtaria_EA_Incident_MonitorSLA2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the activity tree. CanModifyActivities is true while the child is added, then
        /// false to lock the tree.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            this.forwardToEnterpriseAlert1 = new Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert();
            // 
            // forwardToEnterpriseAlert1
            // 
            activitybind1.Name = "Evtaria_EA_Incident_MonitorSLA2";
            activitybind1.Path = "forwardToEnterpriseAlert1_ObjectID";
            this.forwardToEnterpriseAlert1.AutomationTask = "SLABreached";
            this.forwardToEnterpriseAlert1.CurrentObject = null;
            this.forwardToEnterpriseAlert1.Name = "forwardToEnterpriseAlert1";
            this.forwardToEnterpriseAlert1.PropertyToBind = null;
            this.forwardToEnterpriseAlert1.SetBinding(Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert.ObjectIDProperty, activitybind1);
            // 
            // Evtaria_EA_Incident_MonitorSLA2
            // 
            this.Activities.Add(this.forwardToEnterpriseAlert1);
            this.Name = "Evtaria_EA_Incident_MonitorSLA2";
            this.CanModifyActivities = false;
        }
    }
}
