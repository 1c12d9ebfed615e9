namespace Evtaria.Web.UI
{
    /// <summary>
    /// The columns of the system event grid, in the order of SystemEventInfo's fields.
    /// </summary>
    public enum SystemEventsGridViewColumnIndex
    {
        Severity = 0,
        Source = 1,
        Timestamp = 2,
        Description = 3
    }
}
