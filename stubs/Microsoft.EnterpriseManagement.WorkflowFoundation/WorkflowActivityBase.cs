// Stands in for the System Center Service Manager workflow activity base
// (Microsoft.EnterpriseManagement.Workflow.Common in Microsoft.EnterpriseManagement.WorkflowFoundation),
// which is not served: the base of the activities that Service Manager's workflows run, and its
// designer.
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;

namespace Microsoft.EnterpriseManagement.Workflow.Common
{
    public abstract class WorkflowActivityBase : Activity
    {
        protected WorkflowActivityBase()
        {
        }

        /// <summary>
        /// The object the workflow runs for, where the authoring tool binds one.
        /// </summary>
        public object CurrentObject { get; set; }

        /// <summary>
        /// The property of the current object that the authoring tool binds.
        /// </summary>
        public object PropertyToBind { get; set; }
    }

    public class WorkflowActivityBaseDesigner : ActivityDesigner
    {
    }
}
