/*
 * Builds a serializable view of one remote job from either a current job row or a history row,
 * together with the action it runs, the users who created the action and the job, its parameters
 * and its execution status. Both FromRemoteJob overloads fill the same fields. Action data comes
 * through the job's link to its action (RemoteAction or RemoteActionsHistory). Creator contacts
 * are looked up through DataManager and Contact.FromMMPROFILE, the status comes from
 * JobExecutionStatus.FromRemoteJob, and each stored parameter is converted by
 * ExecutedJobParameter.FromRemoteJobParameter. A null source yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Evtaria.DataAccess.EA.Database;

using Evtaria.Models.RemoteActions;

namespace Evtaria.WebService.EAClientAPI.Models.RemoteActions
{
    [Serializable]
    [DataContract]
    public class ExecutedOrRunningJob
    {
        /// <summary>
        /// The job's own ID, not the ID of the action it runs, which is held in ActionID.
        /// </summary>
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public int? ActionID { get; set; }

        [DataMember]
        public DateTime? ActionCreated { get; set; }

        [DataMember]
        public int? ActionCreatedBy { get; set; }

        [DataMember]
        public string ActionCreatedByProfName { get; set; }

        /// <summary>
        /// Neither factory below assigns this, so objects they build carry null here.
        /// </summary>
        [DataMember]
        public string ActionCreatedByFullName { get; set; }

        /// <summary>
        /// Resolved by looking up the profile by the action's creator profile name, not by the
        /// ActionCreatedBy number.
        /// </summary>
        [DataMember]
        public Contact ActionCreatedByContact { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public RemoteActionTypes Type { get; set; }

        [DataMember]
        public int? ServerID { get; set; }

        /// <summary>
        /// Raw option bits of the job; a null stored value becomes 0.
        /// </summary>
        [DataMember]
        public int Options { get; set; }

        [DataMember]
        public string ReferenceID { get; set; }

        [DataMember]
        public DateTime? JobCreated { get; set; }

        /// <summary>
        /// Profile ID stored on the job row for the user who created the job.
        /// </summary>
        [DataMember]
        public int? JobCreatedBy { get; set; }

        [DataMember]
        public string JobCreatedByProfName { get; set; }

        [DataMember]
        public string JobCreatedByFullName { get; set; }

        /// <summary>
        /// Built from the job's linked profile, so it depends on that link being loaded.
        /// </summary>
        [DataMember]
        public Contact JobCreatedByContact { get; set; }

        [DataMember]
        public List<ExecutedJobParameter> Parameters { get; set; }

        /// <summary>
        /// Built from the same source row, so its JobID and ReferenceID match ID and ReferenceID
        /// here.
        /// </summary>
        [DataMember]
        public JobExecutionStatus JobStatus { get; set; }

        /// <summary>
        /// Creates an executed or running job object from an executed or running remote job object.
        /// </summary>
        /// <param name="remoteJob">The remote job.</param>
        /// <returns></returns>
        public static ExecutedOrRunningJob FromRemoteJob (Evtaria.DataAccess.EA.Database.RemoteJob remoteJob)
        {
            // Null in gives null out, so callers must check the result before use.
            if (remoteJob == null)
                return null;

            // Name, description and type come from the linked action, not the job. Both
            // JobCreatedBy name strings fall back to an empty string when the job has no linked
            // profile.
            ExecutedOrRunningJob job = new ExecutedOrRunningJob ()
                {
                    ID = remoteJob.ID,
                    ActionID = remoteJob.ActionID,
                    ActionCreated = remoteJob.RemoteAction.Created,
                    ActionCreatedBy = remoteJob.RemoteAction.CreatedBy,
                    ActionCreatedByProfName = remoteJob.RemoteAction.CreatedByProfName,
                    ActionCreatedByContact = Contact.FromMMPROFILE(Data.DataManager.GetMMPROFILE(remoteJob.RemoteAction.CreatedByProfName)),
                    Name = remoteJob.RemoteAction.Name,
                    Description = remoteJob.RemoteAction.Description,
                    Type = remoteJob.RemoteAction.ActionType,
                    ServerID = remoteJob.ServerID,
                    Options = remoteJob.Options.GetValueOrDefault(),
                    ReferenceID = remoteJob.ExternalReferenceID,
                    JobCreated = remoteJob.CreationTime,
                    JobCreatedBy = remoteJob.ProfileID,
                    JobCreatedByProfName = remoteJob.MMPROFILE != null ? remoteJob.MMPROFILE.PROFNAME : string.Empty,
                    JobCreatedByFullName = remoteJob.MMPROFILE != null ? remoteJob.MMPROFILE.ADRNAME : string.Empty,
                    JobCreatedByContact = Contact.FromMMPROFILE(remoteJob.MMPROFILE),
                    JobStatus = JobExecutionStatus.FromRemoteJob(remoteJob),
                    Parameters = new List<ExecutedJobParameter>()
                };

            // Each stored parameter is converted in stored order; a job with no parameters keeps
            // the empty list instead of null.
            foreach (RemoteJobParameter param in remoteJob.RemoteJobParameters)
            {
                job.Parameters.Add(ExecutedJobParameter.FromRemoteJobParameter(param));
            }

            return job;
        }

        /// <summary>
        /// Creates an executed or running job from a running remote job history entry.
        /// </summary>
        /// <param name="remoteJob">The running remote job history entry</param>
        /// <returns></returns>
        public static ExecutedOrRunningJob FromRemoteJob(RemoteJobsHistory remoteJob)
        {
            // Same null guard as the current-job overload.
            if (remoteJob == null)
                return null;

            // Same mapping as the current-job overload, except that action data comes from the
            // history copy of the action and ReferenceID is read directly. When no profile is
            // linked, JobCreatedByProfName falls back to the stored ProfileName instead of an
            // empty string.
            ExecutedOrRunningJob job = new ExecutedOrRunningJob()
                {
                    ID = remoteJob.ID,
                    ActionID = remoteJob.RemoteActionsHistory.ActionID,
                    ActionCreated = remoteJob.RemoteActionsHistory.Created,
                    ActionCreatedBy = remoteJob.RemoteActionsHistory.CreatedBy,
                    ActionCreatedByProfName = remoteJob.RemoteActionsHistory.CreatedByProfName,
                    ActionCreatedByContact = Contact.FromMMPROFILE(Data.DataManager.GetMMPROFILE(remoteJob.RemoteActionsHistory.CreatedByProfName)),
                    Name = remoteJob.RemoteActionsHistory.Name,
                    Description = remoteJob.RemoteActionsHistory.Description,
                    Type = remoteJob.RemoteActionsHistory.ActionType,
                    ServerID = remoteJob.ServerID,
                    Options = remoteJob.Options.GetValueOrDefault(),
                    ReferenceID = remoteJob.ReferenceID,
                    JobCreated = remoteJob.CreationTime,
                    JobCreatedBy = remoteJob.ProfileID,
                    JobCreatedByProfName = remoteJob.MMPROFILE != null ? remoteJob.MMPROFILE.PROFNAME : remoteJob.ProfileName,
                    JobCreatedByFullName = remoteJob.MMPROFILE != null ? remoteJob.MMPROFILE.ADRNAME : string.Empty,
                    JobCreatedByContact = Contact.FromMMPROFILE(remoteJob.MMPROFILE),
                    JobStatus = JobExecutionStatus.FromRemoteJob(remoteJob),
                    Parameters = new List<ExecutedJobParameter>()
                };

            // Parameters come from the history parameter rows, converted by the matching
            // FromRemoteJobParameter overload.
            foreach (RemoteJobsHistoryParameter param in remoteJob.RemoteJobsHistoryParameters)
            {
                job.Parameters.Add(ExecutedJobParameter.FromRemoteJobParameter(param));
            }

            return job;
        }
    }
}
