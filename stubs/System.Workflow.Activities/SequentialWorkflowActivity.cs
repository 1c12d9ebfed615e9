// Stands in for the .NET Framework's Windows Workflow Foundation 3 (System.Workflow.Activities),
// which Mono ships as an empty assembly: the sequential workflow, which runs its activities in order.
using System.Workflow.ComponentModel;

namespace System.Workflow.Activities
{
    public class SequenceActivity : CompositeActivity
    {
    }

    public class SequentialWorkflowActivity : SequenceActivity
    {
    }
}
