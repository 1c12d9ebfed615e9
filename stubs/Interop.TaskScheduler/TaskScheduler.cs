// Stands in for the Windows Task Scheduler 2.0 COM library (taskschd.dll, used through its interop
// assembly Interop.TaskScheduler), which only Windows has. A plain stand-in for the task scheduler
// service of this machine: its tasks are task XML files (the scheduler's own export format) in a
// folder tree, by default Tasks/ beside the program, or the folder that TASKSCHEDULER_TASKS names;
// a subfolder is a task folder. Running a task starts its Exec action's command with the
// arguments, $(Arg0)...$(Arg31) replaced by the values given; the instance, its state and the
// task's last run time and result (the exit code) are kept while the process lives. A run while
// an instance is running follows the task's MultipleInstancesPolicy (IgnoreNew when not set).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace TaskScheduler
{
    public enum _TASK_STATE
    {
        TASK_STATE_UNKNOWN = 0,
        TASK_STATE_DISABLED = 1,
        TASK_STATE_QUEUED = 2,
        TASK_STATE_READY = 3,
        TASK_STATE_RUNNING = 4
    }

    public interface ITaskService
    {
        void Connect(object serverName, object user, object domain, object password);
        bool Connected { get; }
        uint HighestVersion { get; }
        ITaskFolder GetFolder(string Path);
    }

    public interface ITaskFolder
    {
        string Name { get; }
        string Path { get; }
        ITaskFolderCollection GetFolders(int flags);
        IRegisteredTaskCollection GetTasks(int flags);
        IRegisteredTask GetTask(string Path);
    }

    public interface ITaskFolderCollection : IEnumerable
    {
        int Count { get; }
    }

    public interface IRegisteredTaskCollection : IEnumerable
    {
        int Count { get; }
    }

    public interface IRunningTaskCollection : IEnumerable
    {
        int Count { get; }
    }

    public interface IRegisteredTask
    {
        string Name { get; }
        string Path { get; }
        _TASK_STATE State { get; }
        DateTime LastRunTime { get; }
        int LastTaskResult { get; }
        ITaskDefinition Definition { get; }
        IRunningTask Run(object @params);
        IRunningTaskCollection GetInstances(int flags);
    }

    public interface IRunningTask
    {
        string InstanceGuid { get; }
        string Name { get; }
        _TASK_STATE State { get; }
    }

    public interface ITaskDefinition
    {
        IRegistrationInfo RegistrationInfo { get; }
        IActionCollection Actions { get; }
    }

    public interface IRegistrationInfo
    {
        string Description { get; }
    }

    public interface IActionCollection : IEnumerable
    {
        int Count { get; }
    }

    public interface IAction
    {
    }

    public interface IExecAction : IAction
    {
        string Path { get; }
        string Arguments { get; }
    }

    /// <summary>The scheduler service of this machine (another machine is not found).</summary>
    public class TaskSchedulerClass : ITaskService
    {
        // Version 1.2 (Task Scheduler 2.0 as of Windows 7), major in the high word.
        private const uint VERSION = 0x00010002;

        public bool Connected { get; private set; }

        public uint HighestVersion { get { return VERSION; } }

        public static string TasksFolder
        {
            get
            {
                string strFolder = Environment.GetEnvironmentVariable("TASKSCHEDULER_TASKS");
                return string.IsNullOrEmpty(strFolder) ? System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tasks") : strFolder;
            }
        }

        public void Connect(object serverName, object user, object domain, object password)
        {
            string strServer = serverName as string;
            if (!string.IsNullOrEmpty(strServer) && !IsThisMachine(strServer))
            {
                // What the COM call reports for an unreachable host: ERROR_BAD_NETPATH.
                throw new FileNotFoundException("The network path was not found. (" + strServer + ")");
            }
            Connected = true;
        }

        public ITaskFolder GetFolder(string Path)
        {
            if (!Connected)
                throw new InvalidOperationException("The Task Scheduler service is not connected.");
            string strPath = TaskFolder.Normalize(Path);
            if (!Directory.Exists(TaskFolder.ToDirectory(strPath)))
                throw new FileNotFoundException("The system cannot find the file specified. (" + Path + ")");
            return new TaskFolder(strPath);
        }

        private static bool IsThisMachine(string strServer)
        {
            string strHost = strServer.TrimStart('\\').Split('.')[0];
            return string.Equals(strHost, "localhost", StringComparison.OrdinalIgnoreCase) ||
                strServer == "127.0.0.1" || strServer == "::1" ||
                string.Equals(strHost, Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }
    }

    internal class Collection<T> : IRegisteredTaskCollection, ITaskFolderCollection, IRunningTaskCollection, IActionCollection
    {
        private readonly List<T> m_items;
        public Collection(IEnumerable<T> items) { m_items = items.ToList(); }
        public int Count { get { return m_items.Count; } }
        public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }
    }

    internal class TaskFolder : ITaskFolder
    {
        public TaskFolder(string strPath) { Path = strPath; }

        public string Path { get; private set; }
        public string Name { get { return Path == "\\" ? "\\" : Path.Substring(Path.LastIndexOf('\\') + 1); } }

        /// <summary>A task path as the scheduler writes it: rooted, backslashes.</summary>
        internal static string Normalize(string strPath)
        {
            string strResult = "\\" + (strPath ?? "").Replace('/', '\\').Trim('\\');
            return strResult;
        }

        internal static string ToDirectory(string strPath)
        {
            string strRelative = strPath.Trim('\\').Replace('\\', System.IO.Path.DirectorySeparatorChar);
            return strRelative.Length == 0 ? TaskSchedulerClass.TasksFolder : System.IO.Path.Combine(TaskSchedulerClass.TasksFolder, strRelative);
        }

        private string Child(string strName) { return (Path == "\\" ? "" : Path) + "\\" + strName; }

        public ITaskFolderCollection GetFolders(int flags)
        {
            return new Collection<ITaskFolder>(Directory.GetDirectories(ToDirectory(Path)).OrderBy(d => d)
                .Select(d => (ITaskFolder)new TaskFolder(Child(System.IO.Path.GetFileName(d)))));
        }

        public IRegisteredTaskCollection GetTasks(int flags)
        {
            return new Collection<IRegisteredTask>(Directory.GetFiles(ToDirectory(Path), "*.xml").OrderBy(f => f)
                .Select(f => (IRegisteredTask)RegisteredTask.Load(Child(System.IO.Path.GetFileNameWithoutExtension(f)))));
        }

        public IRegisteredTask GetTask(string Path)
        {
            string strPath = Path.StartsWith("\\") || Path.StartsWith("/") ? Normalize(Path) : Normalize(Child(Path));
            return RegisteredTask.Load(strPath);
        }
    }

    internal class ExecAction : IExecAction
    {
        public string Path { get; set; }
        public string Arguments { get; set; }
    }

    internal class TaskDefinition : ITaskDefinition, IRegistrationInfo
    {
        public string Description { get; set; }
        public string MultipleInstancesPolicy { get; set; }
        public List<IAction> ActionList { get; } = new List<IAction>();
        public IRegistrationInfo RegistrationInfo { get { return this; } }
        public IActionCollection Actions { get { return new Collection<IAction>(ActionList); } }
    }

    internal class RunningTask : IRunningTask
    {
        public string InstanceGuid { get; set; }
        public string Name { get; set; }
        public string TaskPath { get; set; }
        public Process Process { get; set; }
        public DateTime Started { get; set; }
        public bool Ended { get; set; }
        public _TASK_STATE State { get { return Ended ? _TASK_STATE.TASK_STATE_READY : Started == DateTime.MinValue ? _TASK_STATE.TASK_STATE_QUEUED : _TASK_STATE.TASK_STATE_RUNNING; } }
    }

    internal class RegisteredTask : IRegisteredTask
    {
        // SCHED_S_TASK_HAS_NOT_RUN and SCHED_S_TASK_RUNNING.
        private const int HAS_NOT_RUN = 0x41303;
        private const int RUNNING = 0x41301;

        private static readonly List<RunningTask> s_instances = new List<RunningTask>();
        private static readonly Dictionary<string, KeyValuePair<DateTime, int>> s_lastRuns = new Dictionary<string, KeyValuePair<DateTime, int>>(StringComparer.OrdinalIgnoreCase);

        private TaskDefinition m_definition;
        private bool m_bEnabled;

        public string Name { get { return Path.Substring(Path.LastIndexOf('\\') + 1); } }
        public string Path { get; private set; }
        public ITaskDefinition Definition { get { return m_definition; } }

        internal static RegisteredTask Load(string strPath)
        {
            string strFile = TaskFolder.ToDirectory(strPath) + ".xml";
            if (!File.Exists(strFile))
                throw new FileNotFoundException("The system cannot find the file specified. (" + strPath + ")", strFile);
            XElement task = XDocument.Load(strFile).Root;
            var definition = new TaskDefinition
            {
                Description = task.Elements().Where(e => e.Name.LocalName == "RegistrationInfo").Elements().Where(e => e.Name.LocalName == "Description").Select(e => e.Value).FirstOrDefault()
            };
            foreach (XElement exec in task.Descendants().Where(e => e.Name.LocalName == "Exec"))
            {
                definition.ActionList.Add(new ExecAction
                {
                    Path = exec.Elements().Where(e => e.Name.LocalName == "Command").Select(e => e.Value).FirstOrDefault(),
                    Arguments = exec.Elements().Where(e => e.Name.LocalName == "Arguments").Select(e => e.Value).FirstOrDefault()
                });
            }
            string strEnabled = task.Descendants().Where(e => e.Name.LocalName == "Enabled" && e.Parent.Name.LocalName == "Settings").Select(e => e.Value).FirstOrDefault();
            definition.MultipleInstancesPolicy = task.Descendants().Where(e => e.Name.LocalName == "MultipleInstancesPolicy").Select(e => e.Value.Trim()).FirstOrDefault() ?? "IgnoreNew";
            return new RegisteredTask { Path = strPath, m_definition = definition, m_bEnabled = strEnabled == null || strEnabled.Trim() != "false" };
        }

        private List<RunningTask> Instances
        {
            get { lock (s_instances) { return s_instances.Where(i => string.Equals(i.TaskPath, Path, StringComparison.OrdinalIgnoreCase) && !i.Ended).ToList(); } }
        }

        public _TASK_STATE State
        {
            get
            {
                if (!m_bEnabled) return _TASK_STATE.TASK_STATE_DISABLED;
                return Instances.Count > 0 ? _TASK_STATE.TASK_STATE_RUNNING : _TASK_STATE.TASK_STATE_READY;
            }
        }

        public DateTime LastRunTime
        {
            get { lock (s_instances) { return s_lastRuns.TryGetValue(Path, out var last) ? last.Key : DateTime.MinValue; } }
        }

        public int LastTaskResult
        {
            get { lock (s_instances) { return s_lastRuns.TryGetValue(Path, out var last) ? last.Value : HAS_NOT_RUN; } }
        }

        public IRunningTaskCollection GetInstances(int flags)
        {
            return new Collection<IRunningTask>(Instances);
        }

        /// <summary>Runs the task's first Exec action; @params is null, a string or an array of strings.</summary>
        public IRunningTask Run(object @params)
        {
            ExecAction action = m_definition.ActionList.OfType<ExecAction>().FirstOrDefault();
            if (action == null || string.IsNullOrEmpty(action.Path))
                throw new InvalidOperationException("The task has no action that can be run. (" + Path + ")");
            string[] astrParams = @params is string ? new[] { (string)@params } : (@params as IEnumerable)?.Cast<object>().Select(o => o?.ToString()).ToArray() ?? new string[0];
            string strArguments = Regex.Replace(action.Arguments ?? "", @"\$\(Arg(\d+)\)", m =>
            {
                int nIndex = int.Parse(m.Groups[1].Value);
                return nIndex < astrParams.Length ? astrParams[nIndex] : m.Value;
            });

            var instance = new RunningTask { InstanceGuid = Guid.NewGuid().ToString("B").ToUpperInvariant(), Name = Name, TaskPath = Path };
            var process = new Process { StartInfo = new ProcessStartInfo(Environment.ExpandEnvironmentVariables(action.Path), strArguments) { UseShellExecute = false }, EnableRaisingEvents = true };
            string strPath = Path;
            instance.Process = process;
            process.Exited += (sender, e) =>
            {
                lock (s_instances)
                {
                    // The result is the last run's: an instance stopped for a newer one leaves it.
                    if (s_lastRuns[strPath].Key == instance.Started)
                        s_lastRuns[strPath] = new KeyValuePair<DateTime, int>(instance.Started, process.ExitCode);
                    instance.Ended = true;
                    RunningTask next = s_instances.FirstOrDefault(i => string.Equals(i.TaskPath, strPath, StringComparison.OrdinalIgnoreCase) && !i.Ended && i.Started == DateTime.MinValue);
                    try { if (next != null) Start(next); }
                    catch (Exception) { next.Ended = true; }
                }
            };
            lock (s_instances)
            {
                List<RunningTask> running = Instances;
                if (running.Count > 0 && m_definition.MultipleInstancesPolicy == "IgnoreNew")
                    return running[0];
                if (m_definition.MultipleInstancesPolicy == "StopExisting")
                {
                    foreach (RunningTask old in running)
                    {
                        old.Ended = true;
                        if (old.Started != DateTime.MinValue)
                            old.Process.Kill();
                    }
                }
                if (running.Count == 0 || m_definition.MultipleInstancesPolicy != "Queue")
                    Start(instance);
                s_instances.Add(instance);
            }
            return instance;
        }

        /// <summary>Starts an instance now (called under the lock); the task's result reads running.</summary>
        private static void Start(RunningTask instance)
        {
            instance.Process.Start();
            instance.Started = DateTime.Now;
            s_lastRuns[instance.TaskPath] = new KeyValuePair<DateTime, int>(instance.Started, RUNNING);
        }
    }
}
