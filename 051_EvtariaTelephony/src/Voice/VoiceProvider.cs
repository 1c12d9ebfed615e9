namespace Evtaria.Telephony.Voice
{
    /// <summary>
    /// Speech provider used for voice output
    /// </summary>
    public enum VoiceProvider
    {
        /// <summary>
        /// The numeric values are explicit and fixed.
        /// </summary>
        NET = 0,
        Microsoft = 1,
    }
}
