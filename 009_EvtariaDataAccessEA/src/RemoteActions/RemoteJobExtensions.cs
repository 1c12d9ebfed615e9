using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.RemoteActions;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;

namespace Evtaria.DataAccess.EA.RemoteActions
{
    public static class RemoteJobExtensions
    {
        /// <summary>
        /// Converts the remote job to the remote job info..
        /// </summary>
        /// <param name="job">The remote job.</param>
        /// <returns>The remote job info</returns>
        public static RemoteJobInfo ToRemoteJobInfo(this RemoteJob job)
        {
            return new RemoteJobInfo
            {
                Id = job.ID,
                ActionId = job.ActionID,
                ActionHistoryId = null,
                ProfileId = job.ProfileID,
                ProfileName = job.MMPROFILE?.PROFNAME,
                ServerId = job.ServerID,
                CredentialsId = job.CredentialsID,
                CreationTime = job.CreationTime,
                StartTime = job.StartTime,
                LastTimestamp = job.LastTimestamp,
                Status = EnumHelper.ParseToEnum<RemoteJobStatus>(job.Status, default(RemoteJobStatus)),
                StatusDescription = job.StatusDescription,
                ResultCode = job.ResultCode,
                ReferenceId = job.ExternalReferenceID,
                Options = EnumHelper.ParseToEnum<RemoteJobOptions>(job.Options, default(RemoteJobOptions)),
                Parameters = job.RemoteJobParameters?.Select(p => p.ToRemoteJobParameterInfo()).ToList()
            };
        }

        /// <summary>
        /// Converts the remote job parameter to the remote job parameter info.
        /// </summary>
        /// <param name="parameter">The remote job parameter.</param>
        /// <returns>The remote job parameter info.</returns>
        public static RemoteJobParameterInfo ToRemoteJobParameterInfo(this RemoteJobParameter parameter)
        {
            return new RemoteJobParameterInfo
            {
                Id = parameter.ID,
                ActionParameterId = parameter.ActionParameterID,
                Name = parameter.RemoteActionParameter?.RemoteActionDefinitionParameter?.Name,
                DisplayName = parameter.RemoteActionParameter?.DisplayName,
                Value = parameter.Value
            };
        }

        /// <summary>
        /// Converts the remote job info to the remote job.
        /// </summary>
        /// <param name="jobInfo">The remote job info.</param>
        /// <returns>The remote job.</returns>
        public static RemoteJob ToRemoteJob(this RemoteJobInfo jobInfo)
        {
            var job = new RemoteJob
            {
                ID = jobInfo.Id,
                ActionID = jobInfo.ActionId.Value,
                ProfileID = jobInfo.ProfileId,
                ProfileName = jobInfo.ProfileName,
                ServerID = jobInfo.ServerId,
                CredentialsID = jobInfo.CredentialsId,
                CreationTime = jobInfo.CreationTime,
                StartTime = jobInfo.StartTime,
                LastTimestamp = jobInfo.LastTimestamp,
                Status = (int)jobInfo.Status,
                StatusDescription = jobInfo.StatusDescription,
                ResultCode = jobInfo.ResultCode,
                ExternalReferenceID = jobInfo.ReferenceId,
                Options = (int)jobInfo.Options
            };

            // Parameters are only added when there is at least one. A null or empty list leaves
            // the job with no parameters.
            if (jobInfo.Parameters?.Any() == true)
            {
                job.RemoteJobParameters.AddRange(jobInfo.Parameters?.Select(p => p.ToRemoteJobParameter()));
            }

            return job;
        }

        /// <summary>
        /// Converts the remote job parameter info to the remote job parameter.
        /// </summary>
        /// <param name="parameter">The remote job parameter info.</param>
        /// <returns>The remote job parameter.</returns>
        public static RemoteJobParameter ToRemoteJobParameter(this RemoteJobParameterInfo parameter)
        {
            return new RemoteJobParameter
            {
                ID = parameter.Id,
                ActionParameterID = parameter.ActionParameterId.Value,
                Value = parameter.Value
            };
        }

        /// <summary>
        /// Converts the remote job history to the remote job info..
        /// </summary>
        /// <param name="job">The remote job history.</param>
        /// <returns>The remote job info</returns>
        public static RemoteJobInfo ToRemoteJobInfo(this RemoteJobsHistory job)
        {
            return new RemoteJobInfo
            {
                Id = job.ID,
                ActionId = job.RemoteActionsHistory.ActionID,
                ActionHistoryId = job.ActionHistoryID,
                ProfileId = job.ProfileID,
                ProfileName = job.MMPROFILE?.PROFNAME,
                ServerId = job.ServerID,
                CredentialsId = null,
                CreationTime = job.CreationTime,
                StartTime = job.StartTime,
                LastTimestamp = job.LastTimestamp,
                Status = EnumHelper.ParseToEnum<RemoteJobStatus>(job.Status, default(RemoteJobStatus)),
                StatusDescription = job.StatusDescription,
                ResultCode = job.ResultCode,
                ReferenceId = job.ReferenceID,
                Options = EnumHelper.ParseToEnum<RemoteJobOptions>(job.Options, default(RemoteJobOptions)),
                Parameters = job.RemoteJobsHistoryParameters?.Select(p => p.ToRemoteJobParameterInfo()).ToList()
            };
        }

        /// <summary>
        /// Converts the remote job History parameter to the remote job parameter info.
        /// </summary>
        /// <param name="parameter">The remote job History parameter.</param>
        /// <returns>The remote job parameter info.</returns>
        public static RemoteJobParameterInfo ToRemoteJobParameterInfo(this RemoteJobsHistoryParameter parameter)
        {
            return new RemoteJobParameterInfo
            {
                Id = parameter.ID,
                ActionParameterId = null,
                Name = parameter.Name,
                DisplayName = parameter.DisplayName,
                Value = parameter.Value
            };
        }
    }
}
