/*
 * Converts a stored remote action into a serializable description a client can use to run it:
 * identity, last-run data, location, options, server, status, whether a PIN is required, and the
 * parameters the caller may fill in. FromRemoteAction copies most fields directly and resolves the
 * last executor's contact through DataManager. It keeps only non-definite parameters. Both job
 * managers also call it just to read PINRequired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.RemoteActions;
using Evtaria.Models;

namespace Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy
{
    [Serializable]
    [DataContract]
    public class ExecutableAction
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public RemoteActionTypes Type { get; set; }

        [DataMember]
        public DateTime? LastExecuted { get; set; }

        [DataMember]
        public string LastExecutedBy { get; set; }

        /// <summary>
        /// Looked up through DataManager by the LastExecutedBy profile name.
        /// </summary>
        [DataMember]
        public Contact LastExecutedByContact { get; set; }

        [DataMember]
        public RemoteJobStatus LastExecutedStatus { get; set; }

        [DataMember]
        public string Location { get; set; }

        /// <summary>
        /// A null stored options value becomes 0.
        /// </summary>
        [DataMember]
        public int Options { get; set; }

        [DataMember]
        public int? ServerID { get; set; }

        [DataMember]
        public List<ExecutableActionParameter> Parameters { get; set; }

        [DataMember]
        public RemoteActionStatus Status { get; set; }

        [DataMember]
        public string StatusDescription { get; set; }

        /// <summary>
        /// Derived from bit 0x0001 of the stored action options; the PIN is required when that bit
        /// is clear.
        /// </summary>
        [DataMember]
        public bool PINRequired { get; set; }

        /// <summary>
        /// Creates an executable action object from a remote action object.
        /// </summary>
        /// <param name="remoteAction">The action.</param>
        /// <returns></returns>
        public static ExecutableAction FromRemoteAction (Evtaria.DataAccess.EA.Database.RemoteAction remoteAction)
        {
            // For PINRequired, Options 0 or 2 give true, while 1 or 3 give false. A null Options
            // also gives true, because the lifted & yields null and null != 1 is true. Location is
            // empty when the action has no definition.
            ExecutableAction action = new ExecutableAction ()
            {
                ID = remoteAction.ID,
                Name = remoteAction.Name,
                Description = remoteAction.Description,
                Type = remoteAction.ActionType,
                LastExecuted = remoteAction.LastExecuted,
                LastExecutedBy = remoteAction.LastExecutedBy,
                LastExecutedByContact = Contact.FromMMPROFILE(Data.DataManager.GetMMPROFILE(remoteAction.LastExecutedBy)),
                LastExecutedStatus = remoteAction.LastExecutedStatus.GetValueOrDefault(),
                Location = remoteAction.RemoteActionDefinition != null ? remoteAction.RemoteActionDefinition.Location : string.Empty,
                Options = remoteAction.Options.GetValueOrDefault(),
                ServerID = remoteAction.ServerID,
                Parameters = new List<ExecutableActionParameter>(),
                Status = remoteAction.ActionStatus,
                StatusDescription = remoteAction.Description,
                PINRequired = ((remoteAction.Options & 0x0001) != 0x0001)
            };

            // Definite parameters are left out of the list, so a client sees only parameters it
            // can supply values for.
            foreach (Evtaria.DataAccess.EA.Database.RemoteActionParameter param in remoteAction.RemoteActionParameters)
            {
                if (!param.IsDefinite)
                {
                    action.Parameters.Add (ExecutableActionParameter.FromRemoteActionParameter (param));
                }
            }

            return action;
        }
    }
}
