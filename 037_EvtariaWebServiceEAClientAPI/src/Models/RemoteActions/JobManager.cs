using System;
using System.Security;

using Evtaria.Common.Security;
using Evtaria.Common.Logging;

using Evtaria.WebService.EAClientAPI.Data;
using Evtaria.WebService.EAClientAPI.Logging;
using Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy;
using Evtaria.WebService.EAClientAPI.Module;

using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.RemoteActions;
using Evtaria.Models.RemoteActions;


namespace Evtaria.WebService.EAClientAPI.Models.RemoteActions
{
    /// <summary>
    /// Validates a client's job request, checks permission and PIN, then stores the job and marks
    /// it queued.
    /// </summary>
    public static class JobManager
    {
        private static CTraceLogger Logger
        {
            get { return LogManager.Logger; }
        }
        
        /// <summary>
        /// Executes a remote job using the specified client profile, model.RemoteActions, and remote job.
        /// </summary>
        /// <param name="profile">The client profile submitted by the user.</param>
        /// <param name="strProfileName">The profile name reported when no executable action is found.</param>
        /// <param name="remoteJob">The remote job.</param>
        /// <returns>The executed job.</returns>
        public static JobExecutionStatus Execute (ClientProfile profile, string strProfileName, IRemoteJob remoteJob)
        {
            // No main module is passed; the overload below does not use it anyway.
            return Execute (null, profile, strProfileName, remoteJob);
        }

        /// <summary>
        /// Executes a remote job using the main module, client profile and the remote jobs.
        /// </summary>
        /// <param name="mainModule">The main module.</param>
        /// <param name="profile">The client profile submitted by the user.</param>
        /// <param name="strProfileName">The profile name reported when no executable action is found.</param>
        /// <param name="remoteJob">The remote job.</param>
        /// <returns>The executed job.</returns>
        public static JobExecutionStatus Execute (ClientAPIMain mainModule, ClientProfile profile, string strProfileName, IRemoteJob remoteJob)
        {
            if (remoteJob == null)
            {
                string strErrMsg = "The remote job is null.";

                Logger.LogError (strErrMsg);

                // The message goes into the parameter-name slot of ArgumentNullException, so it
                // shows as the parameter name.
                throw new ArgumentNullException (strErrMsg);
            }

            // ExecutableJob is the only job type handled; any other IRemoteJob is rejected.
            if (remoteJob is ExecutableJob)
            {
                return ExecuteJob (profile, strProfileName, remoteJob as ExecutableJob);
            }
            else
	        {
                throw new ArgumentException ("Unkown job type.");
            }
        }

        /// <summary>
        /// Executes the job.
        /// </summary>
        /// <param name="profile">The profile.</param>
        /// <param name="strProfileName">The profile name reported when no executable action is found.</param>
        /// <param name="job">The job.</param>
        /// <returns></returns>
        private static JobExecutionStatus ExecuteJob(ClientProfile profile, string strProfileName, ExecutableJob job)
        {
            Logger.LogDebug ("EXECUTE REMOTE JOB START");

            try
            {
                // The guard avoids formatting each parameter when debug logging is off; values,
                // which may be user input, are written to the log only at debug level.
                if (Logger.IsDebugLogging)
                {
                    Logger.LogDebugFormat ("Action ID: {0}", job.ActionID);
                    Logger.LogDebugFormat ("Reference ID: {0}", job.ReferenceID);
                    Logger.LogDebugFormat ("Options: {0}", job.Options);

                    if (job.Parameters != null && job.Parameters.Count > 0)
                    {
                        Logger.LogDebug ("Parameters:");

                        foreach (ExecutableJobParameter param in job.Parameters)
                        {
                            Logger.LogDebugFormat ("ID: {0} | Value: {1}", param.ActionParameterID, param.Value);
                        }
                    }
                }

                // Returns null both when the action is missing and when the user may not run it;
                // ActionExists tells the two apart for the error message.
                Evtaria.DataAccess.EA.Database.RemoteAction action = DataManager.GetActionExecutableByUser (profile, job.ActionID);

                if (action == null)
                {
                    if (DataManager.ActionExists (job.ActionID))
                    {
                        return new JobExecutionStatus
                            {
                                ErrorType = JobExecutionStatus.ErrorTypes.NoRemoteActionExecutionPermissions,
                                Status = RemoteJobStatus.Error,
                                StatusDescription = $"You do not have permissions to execute Remote Action with ID '{job.ActionID}'."
                            };
                    }
                    else
                    {
                        return new JobExecutionStatus
                            {
                                ErrorType = JobExecutionStatus.ErrorTypes.RemoteActionNotFound,
                                Status = RemoteJobStatus.Error,
                                StatusDescription = string.Format("Could not execute job. No action with ID '{0}' executable by user '{1}' found!", job.ActionID, strProfileName)
                            };
                    }
                }

                // Building the full ExecutableAction here also triggers a profile lookup just to
                // read PINRequired.
                if (ExecutableAction.FromRemoteAction(action).PINRequired)
                {
                    bool bPINValid = false;

                    // A prehashed PIN takes precedence; the plain integer PIN, which defaults to 0
                    // when not sent, is used only when no hash is given.
                    if (!string.IsNullOrEmpty (job.RemoteActionPINHashed))
                    {
                        bPINValid = IsRemotePinValid (profile.Id, job.RemoteActionPINHashed);
                    }
                    else
                    {
                        bPINValid = IsRemotePinValid (profile.Id, job.RemoteActionPIN);
                    }

                    if (!bPINValid)
                    {
                        // Unlike the Legacy manager, which returns an InvalidPIN status, a bad PIN
                        // here surfaces as an exception to the caller.
                        throw new SecurityException("Could not execute remote job. The remote action PIN is invalid or not specified.");
                    }
                }

                Evtaria.DataAccess.EA.Database.RemoteJob remoteJob = job.ToRemoteJob (action);
                // Set after conversion because ToRemoteJob always resets ProfileID to 0.
                remoteJob.ProfileID = profile.Id;

                // The job is stored as Inactive first and then moved to Ready in a second update, so
                // it briefly exists as Inactive.
                ActionDataManager.InsertJob (remoteJob);

                remoteJob.JobStatus = RemoteJobStatus.Ready;
                ActionDataManager.UpdateJobStatus (remoteJob);

                return JobExecutionStatus.FromRemoteJob (remoteJob);
            }
            finally
            {
                Logger.LogDebug ("EXECUTE REMOTE JOB END");
            }
        }

        /// <summary>
        /// MD5 hashes the plain PIN, then reuses the same second hashing step as a PIN that
        /// arrives prehashed, so both forms are compared the same way.
        /// </summary>
        private static bool IsRemotePinValid(int nProfileId, int nRemotePin)
        {
            string strRemotePinMd5Hashed = new CryptHelper ().ComputeMD5Hex (nRemotePin.ToString (), true);
            return IsRemotePinValid (nProfileId, strRemotePinMd5Hashed);
        }

        private static bool IsRemotePinValid(int nProfileId, string strRemotePinMd5Hashed)
        {
            string strRemotePinMd5HashedHashed = CryptHelper.ComputeHash (nProfileId, strRemotePinMd5Hashed, true);
            return ActionDataManager.VerifyRemoteActionPIN (nProfileId, strRemotePinMd5HashedHashed);
        }
    }
}
