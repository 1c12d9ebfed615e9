/*
 * Defines a sequential Windows Workflow Foundation workflow with one forwarding activity, set to
 * the "NewEvent" task. The activity's ObjectID is bound to this workflow's own
 * forwardToEnterpriseAlert1_ObjectID property, so a value set on the workflow reaches the
 * activity.
 */
namespace WorkflowAuthoring {
    using System.Workflow.Activities;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Compiler;
    using Evtaria.EnterpriseAlert.Interop.SCSM75.Activities;

    [WorkflowMarkupSource("C:\\Users\\jdoe\\Desktop\\EAMP_Workflow\\Evtaria_EA_Incident_ApplyNotificationWorkflows.xoml", "D6A9045AC13CD14173335B1348ED2594")]
    public class Evtaria_EA_Incident_ApplyNotificationWorkflows : SequentialWorkflowActivity {
        private Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert forwardToEnterpriseAlert1;
        
        public Evtaria_EA_Incident_ApplyNotificationWorkflows() {
            InitializeComponent();
        }

        public string forwardToEnterpriseAlert1_ObjectID {
            get {
                return ((string)(this.GetValue(forwardToEnterpriseAlert1_ObjectIDProperty)));
            }
            set {
                this.SetValue(forwardToEnterpriseAlert1_ObjectIDProperty, value);
            }
        }

        /// <summary>
        /// CanModifyActivities stays true only while the child activity is added, and is locked
        /// again afterwards.
        /// </summary>
        private void InitializeComponent() {
			this.CanModifyActivities = true;
			System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
			this.forwardToEnterpriseAlert1 = new Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert();
			activitybind1.Name = "Evtaria_EA_Incident_ApplyNotificationWorkflows";
			activitybind1.Path = "forwardToEnterpriseAlert1_ObjectID";
			this.forwardToEnterpriseAlert1.AutomationTask = "NewEvent";
			this.forwardToEnterpriseAlert1.CurrentObject = null;
			this.forwardToEnterpriseAlert1.Name = "forwardToEnterpriseAlert1";
			this.forwardToEnterpriseAlert1.PropertyToBind = null;
			this.forwardToEnterpriseAlert1.SetBinding(Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert.ObjectIDProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind1)));
			this.Activities.Add(this.forwardToEnterpriseAlert1);
			this.Name = "Evtaria_EA_Incident_ApplyNotificationWorkflows";
			this.CanModifyActivities = false;

        }
        
        /// <summary>
        /// Stores the string behind the wrapper property, which the activity binding resolves by
        /// this name.
        /// </summary>
        public static DependencyProperty forwardToEnterpriseAlert1_ObjectIDProperty = DependencyProperty.Register("forwardToEnterpriseAlert1_ObjectID", typeof(string), typeof(Evtaria_EA_Incident_ApplyNotificationWorkflows));
    }
}
