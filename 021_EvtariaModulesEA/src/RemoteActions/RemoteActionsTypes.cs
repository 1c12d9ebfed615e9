/*
 * Declares two contracts for remote actions. One lets remote-action components reach the module's
 * logger, service name, info messages and exception handling. The other describes an executor that
 * advertises the action definitions and the job type it supports, runs a job, reports job status,
 * and exposes the sub-service and identifiers it belongs to.
 */
using System;
using System.Collections.Generic;
using Evtaria.Models.RemoteActions;
using Evtaria.Common.Logging;

namespace Evtaria.Modules.EA.RemoteActions
{
    #region Interfaces

    /// <summary>
    /// Interface for accessing business objects and methods of the Module
    /// </summary>
    public interface IJobAndActionManagerCallbackHandler
    {
        CTraceLogger Logger
        {
            get;
        }

        string MMServiceName
        {
            get;
        }

        bool SendInfoMessage(string strServiceFrom, string strInfoType, string strDescription, int nErrorCode);

        /// <summary>
        /// Takes the error code, source object, source name and logger explicitly, so a caller
        /// outside the module can report through the module's exception handling.
        /// </summary>
        void HandleException(Exception ex, ExceptionLevel exLevel, ExceptionFlags flags, int nErrorCode, object objSource, string strSource, CTraceLogger logger);
    };

    #endregion Interfaces


    #region Classes

    public interface IJobExecutor
    {
        bool Active
        {
            get;
        }

        string Name
        {
            get;
        }

        IEnumerable<ActionDefinition> GetActionDefinitions();
        RemoteActionTypes JobTypeSupported
        {
            get;
        }

        RemoteExecuteNextJobOptions ExecuteNextJobOptions
        {
            get;
        }

        string ModuleService
        {
            get;
        }

        JobExecutionStatus ExecuteJob(Job job);

        JobExecutionStatus GetJobStatus(Job job);

        SubService SubService
        {
            get;
        }

        /// <summary>
        /// The only member here with a setter, so the executor's status can be changed by code that
        /// holds the interface.
        /// </summary>
        JobExecutorStatus Status { get; set; }

        string ServiceID
        {
            get;
        }

        /// <summary>
        /// Nullable, so an executor can have no module ID.
        /// </summary>
        int? ModuleID
        {
            get;
        }
    }

    #endregion Classes
}
