/*
 * Runs one forward-to-alert activity with automation task "SLAWarning" and binds that activity's
 * ObjectID by path to the string property declared here, so the workflow's own ObjectID value
 * reaches the activity.
 */
namespace WorkflowAuthoring
{
    using System;
    using System.Workflow.ComponentModel;
    using System.Workflow.Activities;


    public partial class Evtaria_EA_Incident_MonitorSLA1 : SequentialWorkflowActivity
    {

        public Evtaria_EA_Incident_MonitorSLA1()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// The registered name must equal activitybind1.Path in InitializeComponent, or the
        /// activity's binding cannot resolve.
        /// </summary>
        public static DependencyProperty forwardToEnterpriseAlert1_ObjectIDProperty = DependencyProperty.Register("forwardToEnterpriseAlert1_ObjectID", typeof(System.String), typeof(WorkflowAuthoring.Evtaria_EA_Incident_MonitorSLA1));

        public string forwardToEnterpriseAlert1_ObjectID
        {
            get
            {
                return ((string)(base.GetValue(WorkflowAuthoring.Evtaria_EA_Incident_MonitorSLA1.forwardToEnterpriseAlert1_ObjectIDProperty)));
            }
            set
            {
                base.SetValue(WorkflowAuthoring.Evtaria_EA_Incident_MonitorSLA1.forwardToEnterpriseAlert1_ObjectIDProperty, value);
            }
        }
    }
}
