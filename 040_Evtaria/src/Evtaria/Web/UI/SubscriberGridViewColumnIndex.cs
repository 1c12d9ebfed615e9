namespace Evtaria.Web.UI
{
    /// <summary>
    /// The columns of the subscriber grid that are fitted to their width; the name is the second
    /// column, as ProfileSummaryViewInfo fits it.
    /// </summary>
    public enum SubscriberGridViewColumnIndex
    {
        Name = 1
    }
}
