namespace Evtaria.Net.Jalrolio.Models.V2.RemoteActions.Actions
{
    /// <summary>
    /// Text is 0, so a parameter with no control type set renders as single-line text. Password and
    /// PIN have no description; their values, 8 and 9, must stay fixed like the rest.
    /// </summary>
    public enum RemoteActionParameterControlTypes
    {
        /// <summary>
        /// String - single line
        /// </summary>
        Text = 0,
        /// <summary>
        /// String - n-lines
        /// </summary>
        MultiLineText = 1,
        /// <summary>
        /// Whole numbers only, positive and negative whole numbers are possible
        /// </summary>
        Integer = 2,
        /// <summary>
        /// Floating-point / decimal numbers, positive and negative numbers are possible
        /// </summary>
        Double = 3,
        /// <summary>
        /// Bool is 4, between Double and Time.
        /// </summary>
        Bool = 4,
        /// <summary>
        /// Time of day
        /// </summary>
        Time = 5,
        /// <summary>
        /// Date e.g. for start dates etc.
        /// </summary>
        Date = 6,
        /// <summary>
        /// Timezone - usually no individual input is required here, this parameter can be ignored.
        /// </summary>
        TimeZone = 7,
        /// <summary>
        /// Password and PIN stay at 8 and 9 between TimeZone and SingleChoice.
        /// </summary>
        Password = 8,
        PIN = 9,
        /// <summary>
        /// A single choice from a predefined default value list.
        /// </summary>
        SingleChoice = 10,
        /// <summary>
        /// Multiple selection from a group of checkboxes
        /// </summary>
        MultiChoice = 11,
        /// <summary>
        /// Suggestions offered as a drop-down
        /// </summary>
        Suggestion = 12,
    }
}
