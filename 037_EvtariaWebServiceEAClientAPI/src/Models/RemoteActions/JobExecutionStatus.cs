using System;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

using Evtaria.DataAccess.EA.Database;

using Evtaria.Models.RemoteActions;


namespace Evtaria.WebService.EAClientAPI.Models.RemoteActions
{
    /// <summary>
    /// Status reported to the client for a job, used both for stored jobs and for requests rejected
    /// before any job was stored.
    /// </summary>
    [DataContract]
    public class JobExecutionStatus
    {
        [DataContract]
        public enum ErrorTypes
        {
            /// <summary>
            /// Zero is the default, so a status built without setting ErrorType reports no error.
            /// </summary>
            None = 0,
            Unknown,
            InvalidPIN,
            RemoteActionNotFound,
            NoRemoteActionExecutionPermissions
        }

        /// <summary>
        /// Rejections built directly by JobManager leave JobID at 0, so 0 means no job was stored.
        /// </summary>
        [DataMember(IsRequired = true)]
        [Required]
        public int JobID { get; set; }

        [DataMember]
        public RemoteJobStatus Status { get; set; }

        [DataMember]
        public string StatusDescription { get; set; }

        /// <summary>
        /// A missing result code is reported as 0 by the mappers, so 0 does not prove the job
        /// finished.
        /// </summary>
        [DataMember]
        public int ResultCode { get; set; }

        [DataMember]
        public ErrorTypes ErrorType { get; set; }

        [DataMember]
        public DateTime? StartTime { get; set; }

        [DataMember]
        public DateTime? LastTimestamp { get; set; }

        [DataMember]
        public string ReferenceID { get; set; }

        /// <summary>
        /// Creates the status from a remote job object.
        /// </summary>
        /// <param name="remoteJob">The remote job.</param>
        /// <returns></returns>
        public static JobExecutionStatus FromRemoteJob(Evtaria.DataAccess.EA.Database.RemoteJob remoteJob)
        {
            // ErrorType stays None here even for a failed job; only the history overload derives
            // Unknown from an Error status.
            return new JobExecutionStatus()
            {
                JobID = remoteJob.ID,
                ReferenceID = remoteJob.ExternalReferenceID,
                Status = remoteJob.JobStatus,
                ResultCode = remoteJob.ResultCode ?? 0,
                StatusDescription = remoteJob.StatusDescription,
                StartTime = remoteJob.StartTime,
                LastTimestamp = remoteJob.LastTimestamp
            };
        }

        /// <summary>
        /// Creates the status from a running remote job object.
        /// </summary>
        /// <param name="remoteJob">The running remote job.</param>
        /// <returns></returns>
        public static JobExecutionStatus FromRemoteJob(RemoteJobsHistory remoteJob)
        {
            return new JobExecutionStatus()
            {
                JobID = remoteJob.ID,
                ReferenceID = remoteJob.ReferenceID,
                Status = remoteJob.JobStatus,
                ErrorType = remoteJob.JobStatus == RemoteJobStatus.Error ? ErrorTypes.Unknown : ErrorTypes.None,
                ResultCode = remoteJob.ResultCode ?? 0,
                StatusDescription = remoteJob.StatusDescription,
                StartTime = remoteJob.StartTime,
                LastTimestamp = remoteJob.LastTimestamp
            };
        }

        /// <summary>
        /// Creates the status from an exception.
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <param name="nJobID"></param>
        /// <param name="strReferenceID"></param>
        /// <returns></returns>
        public static JobExecutionStatus FromException(Exception ex, int nJobID, string strReferenceID)
        {
            // Defaults the error type to Unknown for exceptions with no more specific cause.
            return FromException (ex, JobExecutionStatus.ErrorTypes.Unknown, nJobID, strReferenceID);
        }

        /// <summary>
        /// Creates the status from an exception.
        /// </summary>
        /// <param name="ex">The exception.</param>
        /// <param name="errorType">Type of the error.</param>
        /// <param name="nJobID"></param>
        /// <param name="strReferenceID"></param>
        /// <returns></returns>
        public static JobExecutionStatus FromException(Exception ex, JobExecutionStatus.ErrorTypes errorType, int nJobID, string strReferenceID)
        {
            return new JobExecutionStatus()
            {
                JobID = nJobID,
                ReferenceID = strReferenceID,
                Status = RemoteJobStatus.Error,
                ErrorType = errorType,
                ResultCode = -1,
                StatusDescription = ex.Message,
                LastTimestamp = DateTime.UtcNow
            };
        }
    }
}
