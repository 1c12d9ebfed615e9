namespace WorkflowAuthoring {
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Runtime;
    using System.Workflow.Activities;
    using Evtaria.EnterpriseAlert.Interop.SCSM.WF.Activities;
    using Microsoft.EnterpriseManagement.Workflow.Common;
    
    
    public partial class BrasaDex : System.Workflow.Activities.SequentialWorkflowActivity {
        
        public static System.Workflow.ComponentModel.DependencyProperty forwardToEnterpriseAlert1_ObjectIDProperty = System.Workflow.ComponentModel.DependencyProperty.Register("forwardToEnterpriseAlert1_ObjectID", typeof(string), typeof(WorkflowAuthoring.BrasaDex));
        
        private Evtaria.EnterpriseAlert.Interop.SCSM.WF.Activities.ForwardToEnterpriseAlert forwardToEnterpriseAlert1;
        
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCode("", "4.0.0.0")]
        [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Category("Misc")]
        [System.ComponentModel.Browsable(true)]
        public string forwardToEnterpriseAlert1_ObjectID {
            get {
                return ((string)(this.GetValue(WorkflowAuthoring.BrasaDex.forwardToEnterpriseAlert1_ObjectIDProperty)));
            }
            set {
                this.SetValue(WorkflowAuthoring.BrasaDex.forwardToEnterpriseAlert1_ObjectIDProperty, value);
            }
        }
        
        public BrasaDex() {
            this.InitializeComponent();
        }
        
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCode("", "4.0.0.0")]
        private void InitializeComponent() {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind activitybind9 = new System.Workflow.ComponentModel.ActivityBind();
            this.forwardToEnterpriseAlert1 = new Evtaria.EnterpriseAlert.Interop.SCSM.WF.Activities.ForwardToEnterpriseAlert();
            // 
            // activitybind9
            // 
            activitybind9.Name = "BrasaDex";
            activitybind9.Path = "forwardToEnterpriseAlert1_ObjectID";
            // 
            // forwardToEnterpriseAlert1
            // 
            this.forwardToEnterpriseAlert1.CurrentObject = null;
            this.forwardToEnterpriseAlert1.Name = "forwardToEnterpriseAlert1";
            this.forwardToEnterpriseAlert1.PropertyToBind = null;
            this.forwardToEnterpriseAlert1.SetBinding(Evtaria.EnterpriseAlert.Interop.SCSM.WF.Activities.ForwardToEnterpriseAlert.ObjectIDProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind9)));
            // 
            // BrasaDex
            // 
            this.Activities.Add(this.forwardToEnterpriseAlert1);
            this.Name = "BrasaDex";
            this.CanModifyActivities = false;
        }
    }
}
