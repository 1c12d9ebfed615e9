namespace Evtaria.Telephony
{
    /// <summary>
    /// Dialling modes of a telephone line
    /// </summary>
    public enum DiallingModes
    {
        /// <summary>
        /// The numeric values are explicit and fixed.
        /// </summary>
        Tone = 0,
        Pulse = 1,
    }
}
