namespace WorkflowAuthoring {
    
    
    public class Evtaria_EA_Incident_MonitorSLA : System.Workflow.Activities.SequentialWorkflowActivity {
        
        public static System.Workflow.ComponentModel.DependencyProperty forwardToEnterpriseAlert1_ObjectIDProperty = System.Workflow.ComponentModel.DependencyProperty.Register("forwardToEnterpriseAlert1_ObjectID", typeof(string), typeof(Evtaria_EA_Incident_MonitorSLA));
        
        private Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert forwardToEnterpriseAlert1;
        
        public Evtaria_EA_Incident_MonitorSLA() {
            InitializeComponent();
        }
        
        public string forwardToEnterpriseAlert1_ObjectID {
            get {
                return (string)this.GetValue(forwardToEnterpriseAlert1_ObjectIDProperty);
            }
            set {
                this.SetValue(forwardToEnterpriseAlert1_ObjectIDProperty, value);
            }
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Workflow.ComponentModel.Design.ComponentSynchronizer", "1.2.0.0")]
        private void InitializeComponent() {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            this.forwardToEnterpriseAlert1 = new Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert();
            // 
            // forwardToEnterpriseAlert1
            // 
            activitybind1.Name = "Evtaria_EA_Incident_MonitorSLA";
            activitybind1.Path = "forwardToEnterpriseAlert1_ObjectID";
            this.forwardToEnterpriseAlert1.AutomationTask = "SLAWarning";
            this.forwardToEnterpriseAlert1.CurrentObject = null;
            this.forwardToEnterpriseAlert1.Name = "forwardToEnterpriseAlert1";
            this.forwardToEnterpriseAlert1.PropertyToBind = null;
            this.forwardToEnterpriseAlert1.SetBinding(Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert.ObjectIDProperty, activitybind1);
            this.Activities.Add(this.forwardToEnterpriseAlert1);
            this.Name = "Evtaria_EA_Incident_MonitorSLA";
            this.CanModifyActivities = false;
        }
    }
}
#pragma warning restore 1591
