/*
 * Carries a client's request to run a remote action: the action ID, an optional reference ID,
 * parameter values, and the PIN in plain or hashed form. ToRemoteJob turns it into a new RemoteJob
 * row in Inactive state with one parameter row per action parameter. Supplied values are used for
 * non-definite parameters and defaults for all others. The job managers then set the profile ID,
 * insert the row, and move it to Ready.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.RemoteActions;

namespace Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy
{
    [Serializable]
    [DataContract]
    public class ExecutableJob
    {
        [DataMember(IsRequired = true)]
        [Required]
        public int ActionID { get; set; }

        [DataMember]
        public int Options { get; set; }

        [DataMember]
        public List<ExecutableJobParameter> Parameters { get; set; }

        /// <summary>
        /// Plain PIN as an integer, 0 when the client sends none; it is used only when
        /// RemoteActionPINHashed is empty.
        /// </summary>
        [DataMember]
        public int RemoteActionPIN { get; set; }

        [DataMember]
        [StringLength(255)]
        public string ReferenceID { get; set; }

        [DataMember]
        public string RemoteActionPINHashed { get; set; }

        /// <summary>
        /// Converts the job to a remote job object.
        /// </summary>
        /// <param name="remoteAction">The remote action.</param>
        /// <returns></returns>
        public Evtaria.DataAccess.EA.Database.RemoteJob ToRemoteJob (Evtaria.DataAccess.EA.Database.RemoteAction remoteAction)
        {
            // ProfileID starts at 0 for the caller to set. The server is the action's own
            // ServerID, or its definition's ServerID when the action has none.
            Evtaria.DataAccess.EA.Database.RemoteJob job = new Evtaria.DataAccess.EA.Database.RemoteJob ()
            {
                // Values to overtake
                ActionID = ActionID,
                CreationTime = DateTime.UtcNow,
                JobStatus = RemoteJobStatus.Inactive,
                LastTimestamp = DateTime.UtcNow,
                Options = 0,
                ExternalReferenceID = ReferenceID,
                RemoteJobParameters = new System.Data.Linq.EntitySet<RemoteJobParameter> (),
                
                // Values to reset
                ResultCode = null,
                StartTime = null,
                StatusDescription = "Ready",
                ServerID = remoteAction.ServerID.HasValue ? remoteAction.ServerID : remoteAction.RemoteActionDefinition.ServerID,
                ProfileID = 0
            };

            // Working copy of the action's parameters. Each one taken over in step 1 is removed,
            // so step 2 fills only the rest.
            List<Evtaria.DataAccess.EA.Database.RemoteActionParameter> actionParams = new List<Evtaria.DataAccess.EA.Database.RemoteActionParameter> (remoteAction.RemoteActionParameters);

            // Step 1: Take over the non-definite parameter values supplied with the job
            if (Parameters != null)
            {
                foreach (ExecutableJobParameter jobParam in Parameters)
                {
                    // SingleOrDefault throws if the action holds two parameters with the same ID.
                    Evtaria.DataAccess.EA.Database.RemoteActionParameter param = actionParams.Where (p => p.ID == jobParam.ActionParameterID).SingleOrDefault ();

                    // Unknown IDs land here, and so does a second value for a non-definite
                    // parameter already removed from the working copy.
                    if (param == null)
                    {
                        throw new ArgumentException (
                                string.Format ("No action parameter with ID {0} exists for the remote action with ID {1}!",
                                    jobParam.ActionParameterID, ActionID));
                    }

                    // Values sent for definite parameters are ignored; those parameters stay in
                    // the copy and get their default in step 2.
                    if (param.IsDefinite)
                    {
                        continue;
                    }

                    // Only a supplied value is checked. A required parameter the job omits falls
                    // through to step 2 and gets its default value.
                    if (param.IsRequired && string.IsNullOrEmpty (jobParam.Value))
                    {
                        throw new InvalidOperationException (string.Format ("Parameter {0} is required. The value must not be empty.", param.Name));
                    }

                    RemoteJobParameter jobParamter = jobParam.ToRemoteJobParameter (job);
                    job.RemoteJobParameters.Add (jobParamter);

                    actionParams.Remove (param);
                }
            }

            // Step 2: Add default values for all remote action parameters not taken over in step 1
            foreach (Evtaria.DataAccess.EA.Database.RemoteActionParameter param in actionParams)
            {
                // Example: the action has parameters 1 (definite, default "x"), 2 (required) and 3
                // (default "5"), and the job sends {2: "abc"}. Parameter 2 gets "abc", while 1
                // gets "x" and 3 gets "5" here.
                RemoteJobParameter jobParameter = new RemoteJobParameter ()
                {
                    ActionParameterID = param.ID,
                    Value = param.DefaultValue
                };

                job.RemoteJobParameters.Add (jobParameter);
            }

            return job;
        }
    }
}
