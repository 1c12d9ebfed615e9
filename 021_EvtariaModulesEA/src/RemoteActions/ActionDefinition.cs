/*
 * Maps an in-memory remote action definition and its parameters onto the database entities that
 * store them. ActionDefinition.UpdateEntity copies the definition's fields, plus the type, module
 * and service taken from the supplied job executor, onto a RemoteActionDefinition entity. It then
 * reconciles the entity's parameter collection by name: it updates matches, adds new ones and
 * deletes those no longer listed. Each parameter writes itself through
 * ActionDefinitionParameter.UpdateEntity, which relies on Order already being filled in by that
 * reconciliation.
 */
using Evtaria.DataAccess.EA;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.RemoteActions;
using RemoteActionDefinition = Evtaria.DataAccess.EA.Database.RemoteActionDefinition;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Modules.EA.RemoteActions
{
    public class ActionDefinitionParameter
    {
        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string DefaultValue { get; set; }

        public string[] Values { get; set; }

        public RemoteParameterTypes Type { get; set; }

        public string ReferenceID { get; set; }

        public RemoteParameterOptions Options { get; set; }

        public int? Order { get; set; }

        internal void UpdateEntity(RemoteActionDefinitionParameter entity)
        {
            entity.Name = Name;
            entity.DisplayName = DisplayName;
            entity.DefaultValue = DefaultValue;
            entity.Type = Type;
            entity.ReferenceID = ReferenceID;
            // The flags enum is stored as its integer value.
            entity.Options = (int)Options;
            // Reading Order.Value throws InvalidOperationException when Order is null;
            // ActionDefinition.UpdateEntity numbers every parameter before calling this whenever
            // any Order is missing.
            entity.Order = Order.Value; // Should be checked before

            // The values are stored as one semicolon-separated string, for example ["a","b"]
            // becomes "a;b", an empty array becomes an empty string and null stays null.
            if (Values == null)
                entity.Values = null;
            else
                entity.Values = string.Join(";", Values);
        }
    }

    public class ActionDefinition
    {
        public bool ExecutableAtCurrentServerOnly { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ReferenceID { get; set; }

        public string Command { get; set; }

        public string Arguments { get; set; }

        public string Location { get; set; }

        public string ExecutionData { get; set; }

        public RemoteActionDefinitionOptions Options { get; set; }

        public RemoteActionStatus Status { get; set; }

        public List<ActionDefinitionParameter> Parameters { get; private set; }

        public ActionDefinition()
        {
            // New definitions start as Active with an empty parameter list.
            Status = RemoteActionStatus.Active;
            Parameters = new List<ActionDefinitionParameter>();
        }

        internal void UpdateEntity(RemoteActionDefinition entity, int nServerID, IJobExecutor jobExecutor)
        {
            entity.Type = (int)jobExecutor.JobTypeSupported;
            entity.ModuleService = jobExecutor.ModuleService;
            entity.Name = Name;
            entity.Description = Description;
            entity.ReferenceID = ReferenceID;
            entity.Command = Command;
            entity.Arguments = Arguments;
            entity.Location = Location;
            entity.ExecutionData = ExecutionData;
            entity.Options = (int)Options;

            // Set additional options here
            entity.Options &= ~(int)RemoteActionDefinitionOptions.ExecutableAtCurrentServerOnly;

            entity.Status = (int)Status;
            entity.ModuleID = jobExecutor.ModuleID;
            entity.ServiceID = jobExecutor.ServiceID;

            // The flag was cleared from the copied Options just above, so only this property
            // decides it. For example, Options carrying the flag with the property false leaves
            // the flag off and ServerID null.
            if (ExecutableAtCurrentServerOnly)
            {
                entity.Options |= (int)RemoteActionDefinitionOptions.ExecutableAtCurrentServerOnly;
                entity.ServerID = nServerID;
            }
            else
                entity.ServerID = null;

            // Now update parameters
            List<RemoteActionDefinitionParameter> paramsToBeRemoved = new List<RemoteActionDefinitionParameter>(entity.RemoteActionDefinitionParameters);

            // If even one parameter lacks an Order, all of them are renumbered 1..n in list order,
            // discarding any given orders: (5, null, 2) becomes (1, 2, 3). An empty list passes
            // All and is left untouched.
            if (!Parameters.All(p => p.Order.HasValue)) // Order values are not specified
            {
                int nOrder = 1;
                foreach (var param in Parameters)
                    param.Order = nOrder++;
            }

            // paramsToBeRemoved starts as a copy of the existing entity parameters; each one
            // matched by name is taken out of it, so after this loop it holds only stale
            // parameters.
            foreach (var param in Parameters)
            {
                // Matching is by exact Name; SingleOrDefault throws InvalidOperationException if
                // the entity already holds two parameters with that name.
                RemoteActionDefinitionParameter exitEntityParam = entity.RemoteActionDefinitionParameters.Where(p => p.Name == param.Name).SingleOrDefault();
                if (exitEntityParam == null)
                {
                    exitEntityParam = new RemoteActionDefinitionParameter();
                    entity.RemoteActionDefinitionParameters.Add(exitEntityParam);
                    param.UpdateEntity(exitEntityParam);
                }
                else
                {
                    param.UpdateEntity(exitEntityParam);
                    paramsToBeRemoved.Remove(exitEntityParam);
                }
            }

            // Now remove all params that are no longer needed
            foreach (var param in paramsToBeRemoved)
                entity.RemoteActionDefinitionParameters.Remove(param);
        }

        public override string ToString()
        {
            // Gives "Name (ReferenceID)", or just Name when there is no reference ID.
            if (string.IsNullOrEmpty(ReferenceID))
                return Name;
            return string.Format("{0} ({1})", Name, ReferenceID);
        }
    }
}
