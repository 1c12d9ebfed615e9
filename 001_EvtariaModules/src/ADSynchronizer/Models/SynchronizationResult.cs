namespace Evtaria.Modules.ADSynchronizer.Models
{
    /// <summary>
    /// Contains statistical data about a synchronization operation
    /// </summary>
    public class SynchronizationResult
    {
        /// <summary>
        /// All three stats objects are created up front so counters can be incremented without null
        /// checks. Success starts as false until the operation sets it.
        /// </summary>
        public SynchronizationResult()
        {
            // Users and SubscriptionUsers are separate instances of the same type, so normal and
            // subscription users are counted independently.
            this.Users = new SynchronizationStatsUsers();
            this.SubscriptionUsers = new SynchronizationStatsUsers();
            this.Teams = new SynchronizationStatsTeams();
        }

        /// <summary>
        /// Gets or sets a value indicating whether operation was successful.
        /// </summary>
        /// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
        public bool Success { get; set; }
        /// <summary>
        /// Gets or sets the statistical data of processed filter teams.
        /// </summary>
        /// <value>The teams.</value>
        public SynchronizationStatsTeams Teams { get; set; }
        /// <summary>
        /// Gets or sets the statistical data of processed respondees.
        /// </summary>
        /// <value>The users.</value>
        public SynchronizationStatsUsers Users { get; set; }
        /// <summary>
        /// Gets or sets the statistical data of processed subscription users.
        /// </summary>
        /// <value>The subscription users.</value>
        public SynchronizationStatsUsers SubscriptionUsers { get; set; }
    }

    /// <summary>
    /// Contains statistical data about filter team synchronizations
    /// </summary>
    public class SynchronizationStatsTeams
    {
        /// <summary>
        /// Gets or sets the number of team member changes.
        /// </summary>
        /// <value>The memberships processed.</value>
        public int MembershipsProcessed { get; set; }

        /// <summary>
        /// Gets or sets the number of deleted filter teams.
        /// </summary>
        /// <value>The delete.</value>
        public int Deleted { get; set; }

        /// <summary>
        /// Gets or sets the number of filter team synchronizations with error issues.
        /// </summary>
        /// <value>The error.</value>
        public int Error { get; set; }

        /// <summary>
        /// Gets or sets the number of filter team synchronizations with warning issues.
        /// </summary>
        /// <value>The warning.</value>
        public int Warning { get; set; }
    }

    /// <summary>
    /// Contains statistical data about user synchronizations
    /// </summary>
    public class SynchronizationStatsUsers
    {
        /// <summary>
        /// Gets or sets the number of new users.
        /// </summary>
        /// <value>The new.</value>
        public int New { get; set; }

        /// <summary>
        /// Gets or sets the number of updated users.
        /// </summary>
        /// <value>The updated.</value>
        public int Updated { get; set; }

        /// <summary>
        /// Gets or sets the number of deactivated users.
        /// </summary>
        /// <value>The deleted.</value>
        public int Deleted { get; set; }

        /// <summary>
        /// Gets or sets the number of omitted users.
        /// </summary>
        /// <value>The omitted.</value>
        public int Omitted { get; set; }

        /// <summary>
        /// Gets or sets the number of invalid users.
        /// </summary>
        /// <value>The invalid.</value>
        public int Invalid { get; set; }

        /// <summary>
        /// Gets or sets the number of inactive users.
        /// </summary>
        /// <value>The inactive.</value>
        public int Inactive { get; set; }

        /// <summary>
        /// Gets or sets the number of error users.
        /// </summary>
        /// <value>The error.</value>
        public int Error { get; set; }

        /// <summary>
        /// Gets or sets the initial.
        /// </summary>
        /// <value>The initial.</value>
        public int Initial { get; set; }
    }
}
