/*
 * Runs a client's job request. It finds the action the profile may execute, checks the PIN when
 * the action needs one, builds the job row from the request, stores it, and returns its status.
 * Access and PIN failures come back as Error statuses with an ErrorType and a JobID of 0.
 * Parameter problems raised by ExecutableJob.ToRemoteJob surface as exceptions.
 */
using System;

using Evtaria.Models.RemoteActions;
using Evtaria.Common.Security;
using Evtaria.WebService.EAClientAPI.Data;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.RemoteActions;

namespace Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy
{
    /// <summary>
    /// Older execution path; it reports an invalid PIN as an Error status with InvalidPIN instead
    /// of throwing.
    /// </summary>
    public static class JobManager
    {
        public static JobExecutionStatus ExecuteJob(ClientProfile profile, ExecutableJob job)
        {
            Evtaria.DataAccess.EA.Database.RemoteAction action = DataManager.GetActionExecutableByUser (profile, job.ActionID);

            // A null action means either that no such action exists or that the profile may not
            // run it; ActionExists tells the two apart.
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
                            StatusDescription = string.Format("Could not execute job. No action with ID '{0}' executable by user '{1}' found!", job.ActionID, profile.Name)
                        };
                }
            }

            if (ExecutableAction.FromRemoteAction(action).PINRequired)
            {
                // A non-empty hashed PIN takes precedence over the plain integer PIN.
                string strRemoteActionPINMd5 = job.RemoteActionPINHashed;

                if (!string.IsNullOrEmpty (strRemoteActionPINMd5))
                {
                    // The hashed form is rehashed with the profile ID and the flag true.
                    strRemoteActionPINMd5 = CryptHelper.ComputeHash (profile.Id, strRemoteActionPINMd5, true);
                }
                else
                {
                    // With no hashed PIN, an omitted plain PIN is 0 and is checked as "0". Its
                    // decimal string is hashed with the flag false.
                    strRemoteActionPINMd5 = job.RemoteActionPIN.ToString ();
                    strRemoteActionPINMd5 = CryptHelper.ComputeHash (profile.Id, strRemoteActionPINMd5, false);
                }

                // Both forms are compared for this profile by VerifyRemoteActionPIN; a mismatch
                // returns an error status and stores nothing.
                if (!ActionDataManager.VerifyRemoteActionPIN (profile.Id, strRemoteActionPINMd5))
                {
                    return new JobExecutionStatus
                        {
                            ErrorType = JobExecutionStatus.ErrorTypes.InvalidPIN,
                            Status = RemoteJobStatus.Error,
                            StatusDescription = "Could not execute job. Remote Action PIN invalid or not specified."
                        };
                }
            }

            // May throw for unknown parameter IDs or empty required values; nothing has been
            // stored yet at that point.
            Evtaria.DataAccess.EA.Database.RemoteJob remoteJob = job.ToRemoteJob(action);
            remoteJob.ProfileID = profile.Id;

            // ToRemoteJob created the row as Inactive; the row becomes Ready only after the
            // following status update.
            ActionDataManager.InsertJob(remoteJob);

            remoteJob.JobStatus = RemoteJobStatus.Ready;
            ActionDataManager.UpdateJobStatus(remoteJob);

            // Reports the stored row's state with ErrorType None.
            return JobExecutionStatus.FromRemoteJob(remoteJob);
        }
    }
}
