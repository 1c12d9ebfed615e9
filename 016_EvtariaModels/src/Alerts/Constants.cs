namespace Evtaria.Models.Alerts
{   
    /// <summary>
    /// Undefined is -1, so default(AlertActionStatuses) is NoChange, not Undefined.
    /// </summary>
    public enum AlertActionStatuses
    {
        Undefined = -1,
        NoChange = 0,
        AlertStatusChanged
    }

    /// <summary>
    /// Numbers are fixed explicitly; keep them stable because the values are exchanged between
    /// server, portal and apps.
    /// </summary>
    public enum AlertActions
    {
        Undefined = -1,
        Accept = 0,
        Decline = 1,
        Close = 2,
        Cancel = 3,
        Update = 4,
        Forward = 5,
        MoveToClosed = 6, //Means Put overdue alert to closed, of cause to be used by other alerts as well for the moment.
        AssignToDestination = 7,
        AssignToTeam = 8,
        Notify = 9,
    }

    public enum AlertResponseOptions
    {
        None                = 0,
    }
    
    public enum AlertResponseTypes
    {
        Default = 0,
    }
        
    /// <summary>
    /// Value 6 is skipped; AllVisible is 7.
    /// </summary>
    public enum AlertStatusViews
    {
        None                = 0,        // for queries
        Open                = 1,        // View_AlertsAndAlertPlans
        Acknowledged        = 2,        // View_AlertsAndAlertPlans
        Overdue             = 3,        // View_AlertsAndAlertPlansOverdue
        Closed              = 4,        // View_AlertsClosed
        InternalFF          = 5,        // stg_All
        AllVisible          = 7,        // stg_All
    }
} // namespace
