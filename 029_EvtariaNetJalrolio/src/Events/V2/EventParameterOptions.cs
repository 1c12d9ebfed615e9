namespace Evtaria.Net.Jalrolio.Events.V2
{
    /// <summary>
    /// None is 0, so a parameter with no options set excludes nothing from auto-categorization.
    /// </summary>
    public enum EventParameterOptions
    {
        None = 0,
        /// <summary>
        /// The <see cref="EventParameter"/> will not be considered during the auto-categorization of an event.
        /// </summary>
        ExcludeFromCategorization = 1,
    }
}
