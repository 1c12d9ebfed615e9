#pragma warning disable 1591

namespace WorkflowAuthoring {
    
    
    /// <summary>
    /// Evtaria_EA_Incident_MonitorSLA1
    /// </summary>
    public partial class Evtaria_EA_Incident_MonitorSLA1 : global::System.Workflow.Activities.SequentialWorkflowActivity {
        
        private global::Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert forwardToEnterpriseAlert1;

#region Activity Designer generated code

        private void InitializeComponent() {
            this.CanModifyActivities = true;
            global::System.Workflow.ComponentModel.ActivityBind activitybind1 = new global::System.Workflow.ComponentModel.ActivityBind();
            this.forwardToEnterpriseAlert1 = new global::Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert();
            // 
            // activitybind1
            // 
            activitybind1.Name = "Evtaria_EA_Incident_MonitorSLA1";
            activitybind1.Path = "forwardToEnterpriseAlert1_ObjectID";
            // 
            // forwardToEnterpriseAlert1
            // 
            this.forwardToEnterpriseAlert1.AutomationTask = "SLAWarning";
            this.forwardToEnterpriseAlert1.CurrentObject = null;
            this.forwardToEnterpriseAlert1.Name = "forwardToEnterpriseAlert1";
            this.forwardToEnterpriseAlert1.PropertyToBind = null;
            this.forwardToEnterpriseAlert1.SetBinding(global::Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert.ObjectIDProperty, ((global::System.Workflow.ComponentModel.ActivityBind)(activitybind1)));
            // 
            // Evtaria_EA_Incident_MonitorSLA1
            // 
            this.Activities.Add(this.forwardToEnterpriseAlert1);
            this.Name = "Evtaria_EA_Incident_MonitorSLA1";
            this.CanModifyActivities = false;

        }

#endregion
    }
}
#pragma warning restore 1591
