using System.Collections.Generic;
using System.Security;
using System.Threading.Tasks;

namespace Evtaria.Modules.TaskSchedulerModule.TaskScheduler
{
    /// <summary>Abstraction for connecting Task Schedulers of all versions.</summary>
    internal interface ITaskScheduler
    {
        /// <summary>Gets or sets the target machine.</summary>
        /// <value>FQDN name of machine that should be connected to.</value>
        string TargetMachine { get; set; }

        /// <summary>Gets or sets the domain.</summary>
        /// <value>Domain name.</value>
        string Domain { get; set; }

        /// <summary>Gets or sets the user.</summary>
        /// <value>Username.</value>
        string User { get; set; }

        /// <summary>Gets or sets the password.</summary>
        /// <value>The password.</value>
        SecureString Password { get; set; }

        /// <summary>Gets the highest supported version of the driver on the machine (the zero based index of the (major) version).</summary>
        uint HighestVersion { get; }

        /// <summary>Connects to task scheduler.</summary>
        void Connect();

        /// <summary>Gets a spefic task.</summary>
        /// <param name="strName">Name of task.</param>
        ITask GetTask(string strName);

        /// <summary>Gets all tasks of machine.</summary>
        IEnumerable<ITask> GetAllTasks();
    }   //End of interface ITaskScheduler.

    /// <summary>Additional abstraction needed for all Task Schedulers with version 2 or higher.</summary>
    internal interface ITaskSchedulerV2 : ITaskScheduler
    {
        /// <summary>Gets all task folder paths.</summary>
        string[] GetAllFolderPaths();

        /// <summary>Gets/sets the folder path in which the tasks are placed.</summary>
        string BaseFolderPath { get; set; }
    }   //End of interface ITaskSchedulerV2.
}   //End of namespace.
