namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Implemented by elements that can handle named events.
    /// </summary>
    public interface ICatchElement
    {
        /// <summary>
        /// Determines whether the specified string event name is supported.
        /// </summary>
        /// <param name="strEventName">Name of the STR event.</param>
        /// <returns>
        /// 	<c>true</c> if the specified string event name is supported; otherwise, <c>false</c>.
        /// </returns>
        bool IsEventNameSupported(string strEventName);
    }
}
