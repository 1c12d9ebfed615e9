/*
 * Client-facing models for remote actions and for the jobs that run them. ExecutableAction and
 * ExecutableActionParameter are built from database rows or from IRemoteAction instances, and they
 * expose only the parameters a client may set. In the other direction, a client submits an
 * ExecutableJob with ExecutableJobParameter values, and ToRemoteJob turns it into a database
 * RemoteJob whose parameters cover every action parameter. ExecutedJobParameter flattens a job
 * parameter, or its history record, for reporting back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Evtaria.Models.RemoteActions;
using Evtaria.WebService.EAClientAPI.Data;

namespace Evtaria.WebService.EAClientAPI.Models.RemoteActions
{
    [Serializable]
    [DataContract]
    public class ExecutableAction : RemoteAction, IRemoteAction
    {
        #region Properties

        [DataMember]
        public DateTime? LastExecuted { get; set; }

        [DataMember]
        public string LastExecutedBy { get; set; }

        [DataMember]
        public Contact LastExecutedByContact { get; set; }

        [DataMember]
        public RemoteJobStatus LastExecutedStatus { get; set; }

        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public List<ExecutableActionParameter> Parameters { get; set; }

        [DataMember]
        public bool PINRequired { get; set; }

        [DataMember]
        public RemoteActionTypes Type { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Copies the database row field by field. The executor's Contact comes from looking up the
        /// profile named in LastExecutedBy, and a null status falls back to the enum default.
        /// Location is empty when no definition is attached.
        /// </summary>
        public static ExecutableAction FromRemoteAction(DataAccess.EA.Database.RemoteAction remoteAction)
        {
            // PINRequired is the inverse of the PinNotRequired bit in Options. For example, if
            // Options holds only PinNotRequired, masking keeps that bit, the equality holds, and
            // PINRequired is false. ID and Name are assigned through the RemoteActionBasic view
            // after construction.
            var executableAction = new ExecutableAction
            {
                Description = remoteAction.Description,
                Type = remoteAction.ActionType,
                LastExecuted = remoteAction.LastExecuted,
                LastExecutedBy = remoteAction.LastExecutedBy,
                LastExecutedByContact = Contact.FromMMPROFILE(DataManager.GetMMPROFILE(remoteAction.LastExecutedBy)),
                LastExecutedStatus = remoteAction.LastExecutedStatus.GetValueOrDefault(),
                Location = remoteAction.RemoteActionDefinition != null ? remoteAction.RemoteActionDefinition.Location : string.Empty,
                Options = (RemoteActionOptions)remoteAction.Options,
                ServerID = remoteAction.ServerID,
                Parameters = new List<ExecutableActionParameter>(),
                Status = remoteAction.ActionStatus,
                StatusDescription = remoteAction.Description,
                PINRequired = !((remoteAction.Options & (int)RemoteActionOptions.PinNotRequired) == (int)RemoteActionOptions.PinNotRequired)
            };
            ((RemoteActionBasic)executableAction).ID = remoteAction.ID;
            ((RemoteActionBasic)executableAction).Name = remoteAction.Name;

            // Only non-definite parameters are exposed, so definite ones are left out of the
            // result.
            foreach (var param in remoteAction.RemoteActionParameters)
                if (!param.IsDefinite)
                    executableAction.Parameters.Add(ExecutableActionParameter.FromRemoteActionParameter(param));

            return executableAction;
        }

        /// <summary>
        /// Same mapping for an IRemoteAction. Type and Location come from its Definition and fall
        /// back to the enum default and an empty string when there is none. The LastExecuted fields
        /// are not filled in and keep their default values.
        /// </summary>
        public static ExecutableAction FromRemoteAction(IRemoteAction remoteAction)
        {
            var executableAction = new ExecutableAction
            {
                Definition = remoteAction.Definition,
                Description = remoteAction.Description,
                Type = remoteAction.Definition != null ? remoteAction.Definition.Type : default(RemoteActionTypes),
                Location = remoteAction.Definition != null ? remoteAction.Definition.Location : string.Empty,
                Options = remoteAction.Options,
                ServerID = remoteAction.ServerID,
                Parameters = new List<ExecutableActionParameter>(),
                Status = remoteAction.Status,
                StatusDescription = remoteAction.Description,
                PINRequired = !((remoteAction.Options & RemoteActionOptions.PinNotRequired) == RemoteActionOptions.PinNotRequired)
            };
            ((RemoteActionBasic)executableAction).ID = remoteAction.ID;
            ((RemoteActionBasic)executableAction).Name = remoteAction.Name;

            foreach (var param in remoteAction.Parameters)
                if (!param.IsDefinite)
                    executableAction.Parameters.Add(ExecutableActionParameter.FromRemoteActionParameter(param));

            return executableAction;
        }

        /// <summary>
        /// Keeps the input order; each element goes through the IRemoteAction overload.
        /// </summary>
        public static List<ExecutableAction> FromRemoteActions(IEnumerable<IRemoteAction> remoteActions)
        {
            var executableActions = new List<ExecutableAction>();

            foreach (var remoteAction in remoteActions)
                executableActions.Add(FromRemoteAction(remoteAction));

            return executableActions;
        }

        #endregion Methods
    }

    [Serializable]
    [DataContract]
    public class ExecutableActionParameter : RemoteActionParameter
    {
        #region Methods

        /// <summary>
        /// Values is stored as one semicolon-separated string. It is split with empty entries
        /// dropped, so "a;;b;" gives ["a","b"], and null gives an empty array.
        /// </summary>
        internal static ExecutableActionParameter FromRemoteActionParameter(DataAccess.EA.Database.RemoteActionParameter param)
        {
            return new ExecutableActionParameter
            {
                ID = param.ID,
                Name = param.Name,
                DisplayName = param.DisplayName,
                DefaultValue = param.DefaultValue,
                Values = param.Values != null ? param.Values.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries) : new string[0],
                IsDefinite = param.IsDefinite,
                IsRequired = param.IsRequired,
                Options = param.ParameterOptions
            };
        }

        /// <summary>
        /// The interface overload copies Values without splitting and also carries Definition over.
        /// </summary>
        internal static ExecutableActionParameter FromRemoteActionParameter(IRemoteActionParameter param)
        {
            return new ExecutableActionParameter
            {
                ID = param.ID,
                Name = param.Name,
                Definition = param.Definition,
                DisplayName = param.DisplayName,
                DefaultValue = param.DefaultValue,
                Values = param.Values,
                IsDefinite = param.IsDefinite,
                IsRequired = param.IsRequired,
                Options = param.Options
            };
        }

        #endregion Methods
    }

    /// <summary>
    /// A client request to run an action: ActionID names the action, and Parameters holds the
    /// values the client supplies. ToRemoteJob checks those values against the action's parameter
    /// definitions.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ExecutableJob : RemoteJob, IRemoteJob
    {
        #region Properties

        [DataMember(IsRequired = true)]
        [System.ComponentModel.DataAnnotations.Required]
        public int ActionID { get; set; }

        [DataMember]
        public List<ExecutableJobParameter> Parameters { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds a Ready job from the action the caller passes; the method does not check that
        /// this action matches ActionID. The server falls back to the definition's server when the
        /// action has none. Each supplied value replaces one action parameter, and every parameter
        /// left over gets its default value.
        /// </summary>
        public DataAccess.EA.Database.RemoteJob ToRemoteJob(DataAccess.EA.Database.RemoteAction remoteAction)
        {
            var remoteJob = new DataAccess.EA.Database.RemoteJob
            {
                ActionID = ActionID,
                CreationTime = DateTime.UtcNow,
                ExternalReferenceID = ReferenceID,
                JobStatus = RemoteJobStatus.Ready,
                LastTimestamp = DateTime.UtcNow,
                Options = 0,
                ResultCode = null,
                ServerID = remoteAction.ServerID ?? remoteAction.RemoteActionDefinition.ServerID,
                StartTime = null,
                RemoteJobParameters = new System.Data.Linq.EntitySet<DataAccess.EA.Database.RemoteJobParameter>(),
                StatusDescription = "Ready",
                ProfileID = 0
            };

            // A working copy of the action's parameters. Each parameter matched by a supplied
            // value is removed, so what remains afterwards is the set that needs defaults.
            var remoteActionParameters = new List<DataAccess.EA.Database.RemoteActionParameter>(remoteAction.RemoteActionParameters);

            if (Parameters != null)
            {
                foreach (var jobParam in Parameters)
                {
                    // SingleOrDefault throws if two action parameters share an ID. A supplied ID
                    // with no match throws ArgumentException, and so does a repeated supplied ID,
                    // because its first match has already been removed from the copy.
                    var actionParam = remoteActionParameters.Where(p => p.ID == jobParam.ActionParameterID).SingleOrDefault();

                    if (actionParam == null)
                        throw new ArgumentException(string.Format("No action parameter with ID {0} exists for the remote action with ID {1}!", jobParam.ActionParameterID, ActionID));

                    // definite parameters are ignored
                    if (actionParam.IsDefinite) continue;

                    // Only supplied values are checked for required parameters. For example, a
                    // required parameter sent with "" throws here, while one not sent at all
                    // passes and gets its default below.
                    if (actionParam.IsRequired && string.IsNullOrEmpty(jobParam.Value))
                        throw new InvalidOperationException(string.Format("Parameter {0} is required. The value must not be empty.", actionParam.Name));

                    // Once added to the job, the parameter is removed from the working copy so
                    // that it gets no default entry below.
                    var remoteJobParam = jobParam.ToRemoteJobParameter(remoteJob);
                    remoteJob.RemoteJobParameters.Add(remoteJobParam);
                    remoteActionParameters.Remove(actionParam);
                }
            }

            // This loop covers the parameters the client did not send, plus the definite ones
            // skipped above; each gets its DefaultValue.
            foreach (var remoteActionParameter in remoteActionParameters)
            {
                var remoteJobParameter = new DataAccess.EA.Database.RemoteJobParameter
                {
                    ActionParameterID = remoteActionParameter.ID,
                    Value = remoteActionParameter.DefaultValue
                };

                remoteJob.RemoteJobParameters.Add(remoteJobParameter);
            }

            return remoteJob;
        }

        #endregion Methods
    }

    /// <summary>
    /// One client-supplied value, matched to an action parameter by ActionParameterID.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ExecutableJobParameter
    {
        #region Properties

        [DataMember(IsRequired = true)]
        [System.ComponentModel.DataAnnotations.Required]
        public int ActionParameterID { get; set; }

        [DataMember]
        public string Value { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// JobID is taken from the given job's ID as it stands at the time of the call.
        /// </summary>
        public DataAccess.EA.Database.RemoteJobParameter ToRemoteJobParameter(DataAccess.EA.Database.RemoteJob job)
        {
            return new DataAccess.EA.Database.RemoteJobParameter
            {
                ActionParameterID = ActionParameterID,
                JobID = job.ID,
                Value = Value
            };
        }

        #endregion Methods
    }

    /// <summary>
    /// Flat view of a job parameter, with its name, type and flags, for returning to clients.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ExecutedJobParameter
    {
        #region Properties

        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public RemoteParameterTypes Type { get; set; }

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public bool IsDefinite { get; set; }

        [DataMember]
        public bool IsRequired { get; set; }

        [DataMember]
        public RemoteParameterOptions Options { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// History records carry the parameter's name, type and flags themselves, so these are
        /// copied directly.
        /// </summary>
        public static ExecutedJobParameter FromRemoteJobParameter(DataAccess.EA.Database.RemoteJobsHistoryParameter remoteJobHistoryParam)
        {
            return new ExecutedJobParameter
            {
                ID = remoteJobHistoryParam.ID,
                Name = remoteJobHistoryParam.Name,
                DisplayName = remoteJobHistoryParam.DisplayName,
                Type = remoteJobHistoryParam.ParameterType,
                Value = remoteJobHistoryParam.Value,
                IsDefinite = remoteJobHistoryParam.IsDefinite,
                IsRequired = remoteJobHistoryParam.IsRequired,
                Options = remoteJobHistoryParam.ParameterOptions
            };
        }

        /// <summary>
        /// A live job parameter holds only the value. Its name, type and flags are read through
        /// RemoteActionParameter, which must be non-null.
        /// </summary>
        public static ExecutedJobParameter FromRemoteJobParameter(DataAccess.EA.Database.RemoteJobParameter remoteJobParam)
        {
            return new ExecutedJobParameter
            {
                ID = remoteJobParam.ID,
                Name = remoteJobParam.RemoteActionParameter.Name,
                DisplayName = remoteJobParam.RemoteActionParameter.DisplayName,
                Type = remoteJobParam.RemoteActionParameter.ParameterType,
                Value = remoteJobParam.Value,
                IsDefinite = remoteJobParam.RemoteActionParameter.IsDefinite,
                IsRequired = remoteJobParam.RemoteActionParameter.IsRequired,
                Options = remoteJobParam.RemoteActionParameter.ParameterOptions
            };
        }

        #endregion Methods
    }
}
