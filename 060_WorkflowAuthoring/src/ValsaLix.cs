/*
 * Builds a sequential workflow with a single child activity and passes two string values from the
 * workflow to that child. The workflow exposes those values as dependency properties.
 * InitializeComponent binds the child's ObjectID and AutomationTask properties to them by path,
 * and the constructor runs it before the workflow is used.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;

namespace WorkflowAuthoring
{
	#region Public Class ValsaLix : SequentialWorkflowActivity

	[WorkflowMarkupSourceAttribute("D:\\_Work\\_TFS\\EnterpriseAlert\\Development1\\Components\\SCSMConnector\\ManagementPack\\ValsaLix.xoml", "2A3EEE982F78095B0DD7A2931B148927")]
	public class ValsaLix : SequentialWorkflowActivity
	{
		/// <summary>
		/// The workflow's only child activity, created and bound in InitializeComponent.
		/// </summary>
		private Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert forwardToEnterpriseAlert1;

		/// <summary>
		/// Registered against ValsaLix so the ActivityBind paths below,
		/// "forwardToEnterpriseAlert1_ObjectID" and "forwardToEnterpriseAlert1_AutomationTask",
		/// resolve to it; renaming either property breaks that binding.
		/// </summary>
		public static DependencyProperty forwardToEnterpriseAlert1_ObjectIDProperty = System.Workflow.ComponentModel.DependencyProperty.Register("forwardToEnterpriseAlert1_ObjectID", typeof(System.String), typeof(WorkflowAuthoring.ValsaLix));

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public System.String forwardToEnterpriseAlert1_ObjectID
		{
			get
			{
				return ((System.String)(base.GetValue(WorkflowAuthoring.ValsaLix.forwardToEnterpriseAlert1_ObjectIDProperty)));
			}
			set
			{
				base.SetValue(WorkflowAuthoring.ValsaLix.forwardToEnterpriseAlert1_ObjectIDProperty, value);
			}
		}

		/// <summary>
		/// Holds the AutomationTask value that the child reads through its binding; an unset value
		/// reads as null.
		/// </summary>
		public static DependencyProperty forwardToEnterpriseAlert1_AutomationTaskProperty = System.Workflow.ComponentModel.DependencyProperty.Register("forwardToEnterpriseAlert1_AutomationTask", typeof(System.String), typeof(WorkflowAuthoring.ValsaLix));

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public System.String forwardToEnterpriseAlert1_AutomationTask
		{
			get
			{
				return ((System.String)(base.GetValue(WorkflowAuthoring.ValsaLix.forwardToEnterpriseAlert1_AutomationTaskProperty)));
			}
			set
			{
				base.SetValue(WorkflowAuthoring.ValsaLix.forwardToEnterpriseAlert1_AutomationTaskProperty, value);
			}
		}
		public ValsaLix()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// The activity tree can change only while CanModifyActivities is true, so it is set at the
		/// start and cleared after the child is added. Each ActivityBind names the workflow and a
		/// property path rather than holding a value.
		/// </summary>
		private void InitializeComponent()
		{
			this.CanModifyActivities = true;
			System.Workflow.ComponentModel.ActivityBind activitybind2 = new System.Workflow.ComponentModel.ActivityBind();
			System.Workflow.ComponentModel.ActivityBind activitybind3 = new System.Workflow.ComponentModel.ActivityBind();
			this.forwardToEnterpriseAlert1 = new Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert();
			// 
			// activitybind2
			// 
			activitybind2.Name = "ValsaLix";
			activitybind2.Path = "forwardToEnterpriseAlert1_AutomationTask";
			// 
			// activitybind3
			// 
			activitybind3.Name = "ValsaLix";
			activitybind3.Path = "forwardToEnterpriseAlert1_ObjectID";
			// 
			// forwardToEnterpriseAlert1
			// 
			this.forwardToEnterpriseAlert1.CurrentObject = null;
			this.forwardToEnterpriseAlert1.Name = "forwardToEnterpriseAlert1";
			this.forwardToEnterpriseAlert1.PropertyToBind = null;
			this.forwardToEnterpriseAlert1.SetBinding(Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert.AutomationTaskProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind2)));
			this.forwardToEnterpriseAlert1.SetBinding(Evtaria.EnterpriseAlert.Interop.SCSM75.Activities.ForwardToEnterpriseAlert.ObjectIDProperty, ((System.Workflow.ComponentModel.ActivityBind)(activitybind3)));
			// 
			// ValsaLix
			// 
			this.Activities.Add(this.forwardToEnterpriseAlert1);
			this.Name = "ValsaLix";
			this.CanModifyActivities = false;

		}
	}
	
	#endregion
}
