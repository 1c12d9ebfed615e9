/// <summary>
/// Declared outside any namespace, unlike the other statistic control types.
/// </summary>
public enum TimeFrameInfoTypes
{
    /// <summary>
    /// English: Informs the FilterControl about a time frame that should be used for all selected days.
    /// </summary>
    TimeFrameOverAllDays = 0,

    /// <summary>
    /// English: Informs the FilterControl about a time frame that should be used as a time frame of each single day.
    /// </summary>
    TimeFramePerDay = 1
}
