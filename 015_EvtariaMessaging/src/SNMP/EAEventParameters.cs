/*
 * Collects string keys for SNMP message fields; several raw keys have a companion key ending in
 * _Display.
 */
namespace Evtaria.Messaging.SNMP
{
    /// <summary>
    /// The class is public but every member is internal, so only this assembly can use these keys.
    /// </summary>
    public static class EAEventParameters
    {
        /// <summary>
        /// Every key is the same as its constant name, except that the _Display constants put an
        /// underscore before Display.
        /// </summary>
        internal const string SnmpVersion = "SnmpVersion";
        internal const string TimeStamp = "TimeStamp";
        internal const string TimeStampDisplay = "TimeStamp_Display";
        internal const string AgentAddress = "AgentAddress";
        internal const string Community = "Community";
        internal const string Enterprise = "Enterprise";
        internal const string RequestID = "RequestID";
        /// <summary>
        /// ErrorStatus, TrapType, GenericType and TimeStamp each have a _Display companion;
        /// SpecificType, RequestID and ErrorIndex do not.
        /// </summary>
        internal const string ErrorStatusDisplay = "ErrorStatus_Display";
        internal const string ErrorStatus = "ErrorStatus";
        internal const string ErrorIndex = "ErrorIndex";
        internal const string TrapTypeDisplay = "TrapType_Display";
        internal const string TrapType = "TrapType";
        internal const string GenericTypeDisplay = "GenericType_Display";
        internal const string GenericType = "GenericType";
        internal const string SpecificType = "SpecificType";
    }
}
