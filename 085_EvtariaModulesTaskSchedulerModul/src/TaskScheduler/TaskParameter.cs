namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler
{
    /// <summary>A parameter that a task takes: an argument placeholder of its action, e.g. "$(Arg0)".</summary>
    internal class TaskParameter
    {
        public TaskParameter(string strName)
        {
            Name = strName;
        }

        /// <summary>Gets the name of the parameter (the placeholder itself).</summary>
        public string Name { get; private set; }
    }   //End of class TaskParameter.
}   //End of namespace.
