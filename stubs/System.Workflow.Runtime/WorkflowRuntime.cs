// Stands in for the .NET Framework's Windows Workflow Foundation 3 (System.Workflow.Runtime),
// which Mono ships as an empty assembly. The host that runs a workflow: a workflow instance starts
// at once on the caller's thread, and the runtime reports whether it completed or ended faulting.
using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;

namespace System.Workflow.Runtime
{
    public class WorkflowEventArgs : EventArgs
    {
        internal WorkflowEventArgs(WorkflowInstance instance)
        {
            WorkflowInstance = instance;
        }

        public WorkflowInstance WorkflowInstance { get; private set; }
    }

    public class WorkflowCompletedEventArgs : WorkflowEventArgs
    {
        internal WorkflowCompletedEventArgs(WorkflowInstance instance)
            : base(instance)
        {
        }
    }

    public class WorkflowTerminatedEventArgs : WorkflowEventArgs
    {
        internal WorkflowTerminatedEventArgs(WorkflowInstance instance, Exception exception)
            : base(instance)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    public sealed class WorkflowInstance
    {
        private readonly WorkflowRuntime m_Runtime;
        private readonly Activity m_Workflow;

        internal WorkflowInstance(WorkflowRuntime runtime, Activity workflow)
        {
            m_Runtime = runtime;
            m_Workflow = workflow;
        }

        public void Start()
        {
            ActivityExecutionStatus status;
            try
            {
                status = ActivityExecutionContext.Run(m_Workflow);
            }
            catch (Exception ex)
            {
                m_Runtime.RaiseTerminated(this, ex);
                return;
            }

            if (status == ActivityExecutionStatus.Closed)
                m_Runtime.RaiseCompleted(this);
            else
                m_Runtime.RaiseTerminated(this, new InvalidOperationException("The workflow ended " + status + "."));
        }
    }

    public class WorkflowRuntime : IDisposable
    {
        public event EventHandler<WorkflowCompletedEventArgs> WorkflowCompleted;
        public event EventHandler<WorkflowTerminatedEventArgs> WorkflowTerminated;

        /// <summary>
        /// Creates the workflow and sets its public properties from the named arguments.
        /// </summary>
        public WorkflowInstance CreateWorkflow(Type workflowType, Dictionary<string, object> namedArgumentValues)
        {
            Activity workflow = (Activity)Activator.CreateInstance(workflowType);
            if (namedArgumentValues != null)
            {
                foreach (KeyValuePair<string, object> argument in namedArgumentValues)
                {
                    var property = workflowType.GetProperty(argument.Key);
                    if (property == null)
                        throw new ArgumentException("The workflow has no property " + argument.Key + ".");
                    property.SetValue(workflow, argument.Value, null);
                }
            }
            return new WorkflowInstance(this, workflow);
        }

        internal void RaiseCompleted(WorkflowInstance instance)
        {
            if (WorkflowCompleted != null)
                WorkflowCompleted(this, new WorkflowCompletedEventArgs(instance));
        }

        internal void RaiseTerminated(WorkflowInstance instance, Exception exception)
        {
            if (WorkflowTerminated != null)
                WorkflowTerminated(this, new WorkflowTerminatedEventArgs(instance, exception));
        }

        public void Dispose()
        {
        }
    }
}
