using System;
using System.IO;
using System.Threading;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.RemoteActions;
using Evtaria.Modules.EA.RemoteActions;
using Evtaria.Modules.TaskSchedulerModule;
using Evtaria.Modules.TaskSchedulerModule.JobExecution;
using RemoteAction = Evtaria.DataAccess.EA.Database.RemoteAction;
using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
using RemoteActionParameter = Evtaria.DataAccess.EA.Database.RemoteActionParameter;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;
using Xunit;

namespace BackEnd.Tests.OperationsAndTaskScheduler
{
    /// <summary>
    /// The task scheduler module's job: a due job runs its task on this machine's task scheduler
    /// (the stand-in's task folder) with the job's values in the task's $(ArgN) places, and the
    /// job's status follows the task's instance and last result.
    /// </summary>
    public class TaskSchedulerModuleTests : IDisposable
    {
        private readonly string m_strTasks = Path.Combine(Path.GetTempPath(), "m6-tasks-" + Guid.NewGuid().ToString("N"));

        public TaskSchedulerModuleTests()
        {
            Directory.CreateDirectory(Path.Combine(m_strTasks, "Jobs"));
            Environment.SetEnvironmentVariable("TASKSCHEDULER_TASKS", m_strTasks);
        }

        public void Dispose()
        {
            Directory.Delete(m_strTasks, true);
        }

        private void WriteTask(string strName, string strCommand, string strArguments)
        {
            File.WriteAllText(Path.Combine(m_strTasks, "Jobs", strName + ".xml"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Task version=\"1.2\" xmlns=\"http://schemas.microsoft.com/windows/2004/02/mit/task\">" +
                "<RegistrationInfo><Description>test task</Description></RegistrationInfo>" +
                "<Actions><Exec><Command>" + strCommand + "</Command><Arguments>" + System.Security.SecurityElement.Escape(strArguments) + "</Arguments></Exec></Actions></Task>");
        }

        private static JobExecutorTaskScheduler NewExecutor()
        {
            var subService = new TaskSchedulerSubService { Name = "TaskScheduler", MainModule = TaskSchedulerMainModule.Instance };
            subService.TargetMachine = "localhost";
            subService.TaskSchedulerVersion = 1;
            return subService.JobExecutor;
        }

        private static Job NewJob(string strTaskPath, string strInstanceID, params string[] parameters)
        {
            var entity = new RemoteJob
            {
                InternalReferenceID = strInstanceID,
                RemoteAction = new RemoteAction { Name = "Backup", RemoteActionDefinition = new RemoteActionDefinition { ReferenceID = strTaskPath } },
            };
            for (int i = 0; i < parameters.Length; i += 2)
            {
                entity.RemoteJobParameters.Add(new RemoteJobParameter
                {
                    Value = parameters[i + 1],
                    RemoteActionParameter = new RemoteActionParameter { RemoteActionDefinitionParameter = new RemoteActionDefinitionParameter { Name = parameters[i] } },
                });
            }
            return new Job(entity);
        }

        private static JobExecutionStatus WaitForEnd(JobExecutorTaskScheduler executor, string strTaskPath, string strInstanceID)
        {
            JobExecutionStatus status = null;
            DateTime dtUntil = DateTime.Now.AddSeconds(30);
            do
            {
                Thread.Sleep(200);
                status = executor.GetJobStatus(NewJob(strTaskPath, strInstanceID));
            } while (status.Status == RemoteJobStatus.Running && DateTime.Now < dtUntil);
            return status;
        }

        [Fact]
        public void ADueJobRunsItsTaskWithTheJobsValuesAndEndsExecuted()
        {
            string strOut = Path.Combine(m_strTasks, "backup.txt");
            WriteTask("Backup", "/bin/sh", "-c \"echo backup of $1 to $2 > '" + strOut + "'\" sh $(Arg0) $(Arg1)");
            JobExecutorTaskScheduler executor = NewExecutor();

            JobExecutionStatus started = executor.ExecuteJob(NewJob("\\Jobs\\Backup", null, "$(Arg1)", "tape", "$(Arg0)", "db01"));

            Assert.Equal(RemoteJobStatus.Running, started.Status);
            Assert.False(string.IsNullOrEmpty(started.ReferenceID));
            JobExecutionStatus ended = WaitForEnd(executor, "\\Jobs\\Backup", started.ReferenceID);
            Assert.Equal(RemoteJobStatus.Executed, ended.Status);
            Assert.Equal(0, ended.ResultCode);
            Assert.Equal("backup of db01 to tape", File.ReadAllText(strOut).Trim());
        }

        [Fact]
        public void AnArgumentTheJobLeavesOutIsPassedAsItsPlaceholder()
        {
            string strOut = Path.Combine(m_strTasks, "args.txt");
            WriteTask("Args", "/bin/sh", "-c \"echo $1,$2 > '" + strOut + "'\" sh $(Arg0) $(Arg1)");
            JobExecutorTaskScheduler executor = NewExecutor();

            JobExecutionStatus started = executor.ExecuteJob(NewJob("\\Jobs\\Args", null, "$(Arg1)", "b"));
            WaitForEnd(executor, "\\Jobs\\Args", started.ReferenceID);

            Assert.Equal("$(Arg0),b", File.ReadAllText(strOut).Trim());
        }

        [Fact]
        public void ATaskThatFailsMakesTheJobAnErrorWithItsExitCode()
        {
            WriteTask("Fails", "/bin/sh", "-c \"exit 3\"");
            JobExecutorTaskScheduler executor = NewExecutor();

            JobExecutionStatus started = executor.ExecuteJob(NewJob("\\Jobs\\Fails", null));
            JobExecutionStatus ended = WaitForEnd(executor, "\\Jobs\\Fails", started.ReferenceID);

            Assert.Equal(RemoteJobStatus.Error, ended.Status);
            Assert.Equal(3, ended.ResultCode);
        }

        [Fact]
        public void AJobWhoseTaskIsGoneIsAnErrorWithResultMinusOne()
        {
            JobExecutionStatus status = NewExecutor().GetJobStatus(NewJob("\\Jobs\\Gone", "{0}"));

            Assert.Equal(RemoteJobStatus.Error, status.Status);
            Assert.Equal(-1, status.ResultCode);
        }

        [Fact]
        public void ATaskSchedulerOnAnotherHostIsNotFound()
        {
            JobExecutorTaskScheduler executor = NewExecutor();
            executor.TargetMachine = "host.invalid";

            Assert.Throws<FileNotFoundException>(() => executor.ExecuteJob(NewJob("\\Jobs\\Backup", null)));
            Assert.Equal(Evtaria.Modules.ServiceHealths.Error, ((TaskSchedulerSubService)((IJobExecutor)executor).SubService).ServiceStatus.ServiceHealth);
        }
    }
}
