/*
 * Wraps a RemoteJob database entity and exposes its columns, and those of its linked remote action
 * and action definition, as properties. Most properties are read-only views. Status, status
 * description, result code, timestamp and internal reference ID have internal setters that write
 * straight into the entity. The Parameters list is built once in the constructor by wrapping each
 * entity job parameter in a JobParameter. Later changes to the entity's parameter collection do
 * not show up in it. StatusToString turns a status into its StringTable text for display.
 */
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.RemoteActions;
using RemoteJob = Evtaria.DataAccess.EA.Database.RemoteJob;
using System;
using System.Collections.Generic;

namespace Evtaria.Modules.EA.RemoteActions
{
    public class Job
    {
        /// <summary>
        /// Any status without its own case, including values outside the enum, maps to the
        /// unknown-status text.
        /// </summary>
        public static string StatusToString(RemoteJobStatus status)
        {
            switch (status)
            {
                case RemoteJobStatus.Inactive: return StringTable.JOB_STATUS_INACTIVE;
                case RemoteJobStatus.Executed: return StringTable.JOB_STATUS_EXECUTED;
                case RemoteJobStatus.Ready: return StringTable.JOB_STATUS_READY;
                case RemoteJobStatus.Running: return StringTable.JOB_STATUS_RUNNING;
                case RemoteJobStatus.Error: return StringTable.JOB_STATUS_ERROR;
                default: return StringTable.JOB_STATUS_UNKNOWN;
            }
        }

        public Job(RemoteJob entity)
        {
            Entity = entity;
            // Entity must be assigned before ReadParameters, which enumerates its parameter
            // collection.
            ReadParameters();
        }

        internal RemoteJob Entity { get; private set; }

        private void ReadParameters()
        {
            Parameters = new List<JobParameter>();
            foreach (var p in Entity.RemoteJobParameters)
            {
                var jp = new JobParameter(p);
                Parameters.Add(jp);
            }
        }

        public List<JobParameter> Parameters { get; private set; }

        public int ID
        {
            get { return Entity.ID; }
        }

        public int ActionID
        {
            // Assumes ActionID is set; reading it when null throws InvalidOperationException.
            // ServerID, StartTime and LastTimestamp below behave the same way.
            get { return Entity.ActionID.Value; }
        }

        public int? ProfileID
        {
            get { return Entity.ProfileID; }
        }

        public string ProfileName
        {
            get
            {
                // Prefers the name from the linked profile record, falling back to the name stored
                // on the job itself when no profile is linked.
                if (Entity.MMPROFILE == null)
                    return Entity.ProfileName;
                else
                    return Entity.MMPROFILE.PROFNAME;
            }
        }

        public int ServerID
        {
            get { return Entity.ServerID.Value; }
        }

        public DateTime CreationTime
        {
            get { return Entity.CreationTime; }
        }

        public DateTime StartTime
        {
            get { return Entity.StartTime.Value; }
        }

        public DateTime LastTimestamp
        {
            get { return Entity.LastTimestamp.Value; }
            internal set { Entity.LastTimestamp = value; }
        }

        public RemoteJobStatus Status
        {
            get { return Entity.JobStatus; }
            internal set { Entity.JobStatus = value; }
        }

        public string StatusDescription
        {
            get { return Entity.StatusDescription; }
            internal set { Entity.StatusDescription = value; }
        }

        public int? ResultCode
        {
            get { return Entity.ResultCode; }
            internal set { Entity.ResultCode = value; }
        }

        public int Options
        {
            // A null Options column reads as 0.
            get { return Entity.Options.GetValueOrDefault(); }
        }

        #region Database View Properties

        /// <summary>
        /// This and the following view properties navigate through Entity.RemoteAction and, for
        /// most, its RemoteActionDefinition; both must be loaded or these getters throw
        /// NullReferenceException.
        /// </summary>
        public string ActionName
        {
            get { return Entity.RemoteAction.Name; }
        }

        public string ActionDescription
        {
            get { return Entity.RemoteAction.Description; }
        }

        public RemoteActionStatus ActionStatus
        {
            get { return Entity.RemoteAction.ActionStatus; }
        }

        public string ActionStatusDescription
        {
            get { return Entity.RemoteAction.StatusDescription; }
        }

        public int ActionOptions
        {
            // A null action Options value reads as 0, as with DefinitionOptions.
            get { return Entity.RemoteAction.Options.GetValueOrDefault(); }
        }

        public RemoteActionTypes Type
        {
            // The definition stores Type as an integer; it is parsed to RemoteActionTypes with
            // Unknown passed as the fallback value.
            get { return EnumHelper.ParseToEnum<RemoteActionTypes>(Entity.RemoteAction.RemoteActionDefinition.Type, RemoteActionTypes.Unknown); }
        }

        public string ModuleService
        {
            get { return Entity.RemoteAction.RemoteActionDefinition.ModuleService; }
        }
        
        public string Name
        {
            get { return Entity.RemoteAction.RemoteActionDefinition.Name; }
        }

        public string Description
        {
            get { return Entity.RemoteAction.RemoteActionDefinition.Description; }
        }

        public string ActionDefinitionReferenceID
        {
            get { return Entity.RemoteAction.RemoteActionDefinition.ReferenceID; }
        }

        public string InternalReferenceID
        {
            get { return Entity.InternalReferenceID; }
            internal set { Entity.InternalReferenceID = value; }
        }

        public string ExternalReferenceID 
        {
            get { return Entity.ExternalReferenceID; }
        }

        public string Command
        {
            get { return Entity.RemoteAction.RemoteActionDefinition.Command; }
        }

        public string Arguments
        {
            get { return Entity.RemoteAction.RemoteActionDefinition.Arguments; }
        }

        public string WorkingDirectory
        {
            // The working directory is the definition's Location column.
            get { return Entity.RemoteAction.RemoteActionDefinition.Location; }
        }

        public string ExecutionData
        {
            get { return Entity.RemoteAction.RemoteActionDefinition.ExecutionData; }
        }

        public int DefinitionOptions
        {
            get { return Entity.RemoteAction.RemoteActionDefinition.Options.GetValueOrDefault(); }
        }

        public AccountCredential Credentials
        {
            get { return Entity.AccountCredential; }
        }

        #endregion

        public override string ToString()
        {
            // Delegates to the entity's own ToString.
            return Entity.ToString();
        }
    }
}
