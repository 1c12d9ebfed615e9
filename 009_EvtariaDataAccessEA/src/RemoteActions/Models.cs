/*
 * Plain holders that bundle a database remote action with its last-execution details and its
 * access-control data; the only logic is one permission value derived from the attached
 * access-list item.
 */
using System;

namespace Evtaria.DataAccess.EA.RemoteActions
{
    class RemoteActionStats
    {
        public int ID { get; set; }

        public DateTime? ExecutionLastTimestamp { get; set; }

        public string ExecutionLastProfileName { get; set; }
    }

    class RemoteActionAccess
    {
        public int? AccessItemID { get; set; }

        public Database.AccessControlList AccessListItem { get; set; }

        /// <summary>
        /// Null when AccessListItem is null; otherwise the value is read straight from that item,
        /// so it is never stored separately.
        /// </summary>
        public int? Permission => AccessListItem?.Permission;

        public int? AccessListCount { get; set; }
    }

    class RemoteActionOverview
    {
        public Database.RemoteAction Action { get; set; }

        public RemoteActionStats Info { get; set; }

        public RemoteActionAccess Access { get; set; }
    }
}
