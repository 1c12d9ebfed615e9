/*
 * Plain, attribute-free view of a remote action. Beyond what RemoteAction carries, it also records
 * the definition id, access-control item, executor type, credentials and dashboard options, and it
 * lists parameters as RemoteActionParameterInfo rows.
 */
using System;
using System.Collections.Generic;

namespace Evtaria.Models.RemoteActions
{
    public class RemoteActionInfo
    {
        public int Id { get; set; }
        public int? ActionDefinitionID { get; set; }
        public int? AccessControlItemID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public RemoteActionTypes Type { get; set; }
        public RemoteActionExecutorTypes ExecutorType { get; set; }
        public int? ServerID { get; set; }
        public int? CredentialsID { get; set; }
        /// <summary>
        /// Unlike RemoteAction.Created this is not nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Created { get; set; }
        public int? CreatedBy { get; set; }
        public string CreatedByProfName { get; set; }
        public RemoteActionStatus Status { get; set; }
        public string StatusDescription { get; set; }
        public RemoteActionDashboardOptions DashboardOptions { get; set; }
        public RemoteActionOptions Options { get; set; }

        public List<RemoteActionParameterInfo> Parameters { get; set; }
    }
}
