namespace Evtaria.Messaging.SDP
{
    /// <summary>
    /// SDP media states.
    /// </summary>
    public enum SDPMediaStates
    {
        /// <summary>
        /// Bit 0 means receive and bit 1 means send, so SendReceive is the two combined.
        /// </summary>
        Inactive=0,
        ReceiveOnly = 1,
        SendOnly = 2,
        SendReceive = 3
    }
}
