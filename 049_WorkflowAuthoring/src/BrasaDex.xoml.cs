#pragma warning disable 1591

namespace WorkflowAuthoring
{
    
    [System.Workflow.ComponentModel.Compiler.WorkflowMarkupSourceAttribute(@"C:\_Raute\EnterpriseAlert20\Main\Components\SCSMConnector\ManagementPack\BrasaDex.xoml", "DC7FB50B795F76691D41E60059463D2B")]
    public partial class BrasaDex : System.Workflow.Activities.SequentialWorkflowActivity
    {
    }
}
#pragma warning restore 1591
