/*
 * Models that link remote actions and jobs to cloud teams. The basic form carries only a name,
 * description and tags. The action info adds team, external id, CRUD status and the linked
 * RemoteActionInfo, while the job info ties a RemoteJobInfo to its team action record.
 */
using Evtaria.Models.RemoteActions;
using System;
using System.Collections.Generic;

namespace Evtaria.Models.CloudTeams
{
    public class CloudTeamRemoteActionBasic
    {
        public int Id { get; set; }

        public int? RemoteActionId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public List<string> Tags { get; set; }
    }

    public class CloudTeamRemoteActionInfo
    {
        public int Id { get; set; }

        public int TeamId { get; set; }

        public int? RemoteActionId { get; set; }

        public string Name { get; set; }

        public string ExternalId { get; set; }

        public CloudTeamRemoteActionCrudStatus CrudStatus { get; set; }

        /// <summary>
        /// No initializer, unlike LastUpdate in the other cloud team models, so it stays
        /// DateTime.MinValue until set.
        /// </summary>
        public DateTime LastUpdate { get; set; }

        public int Options { get; set; }

        public RemoteActionInfo RemoteAction { get; set; }
    }

    public class CloudTeamRemoteJobInfo
    {
        public int Id { get; set; }

        public int CloudTeamRemoteActionId { get; set; }

        public int RemoteJobId { get; set; }

        /// <summary>
        /// Status and ExternalStatus share the RemoteJobStatus type, so local and team-side state
        /// can be compared directly.
        /// </summary>
        public RemoteJobStatus Status { get; set; }

        public string ExternalId { get; set; }

        public RemoteJobStatus ExternalStatus { get; set; }

        public DateTime LastUpdate { get; set; }

        public int Options { get; set; }

        public RemoteJobInfo RemoteJob { get; set; }

        public CloudTeamRemoteActionInfo CloudTeamRemoteAction { get; set; }

    }
}
