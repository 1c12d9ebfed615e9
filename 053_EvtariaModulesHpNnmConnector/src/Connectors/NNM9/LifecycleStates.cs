/*
 * Converts between LifecycleStatesEnum, the full dotted lifecycle identifiers and
 * LifecycleStatesFlags. FromEnum maps each enum member to its constant.
 * LifecycleStatesFlagsFromString drops everything up to and including the last dot, then parses
 * the rest as a flag name, ignoring case.
 */
using System;

namespace Evtaria.Modules.HpNnmConnector.Connectors.NNM9
{
    internal static class LifecycleStates
    {
        internal const string Registered = "com.hp.nms.incident.lifecycle.Registered";
        internal const string InProgress = "com.hp.nms.incident.lifecycle.InProgress";
        internal const string Completed = "com.hp.nms.incident.lifecycle.Completed";
        internal const string Closed = "com.hp.nms.incident.lifecycle.Closed";


        internal static string FromEnum(LifecycleStatesEnum state)
        {
            switch (state)
            {
                case LifecycleStatesEnum.Registered:
                    return Registered;
                case LifecycleStatesEnum.InProgress:
                    return InProgress;
                case LifecycleStatesEnum.Completed:
                    return Completed;
                case LifecycleStatesEnum.Closed:
                    return Closed;
            }
            // Reached only for a value outside the four declared members, such as an integer cast
            // to the enum.
            throw new ArgumentException("Unknown State");
        }

        internal static LifecycleStatesFlags LifecycleStatesFlagsFromString(string strState)
        {
            if (String.IsNullOrEmpty(strState))
                return LifecycleStatesFlags.None;

            LifecycleStatesFlags flags;
            // For example, the Completed identifier is cut to Completed and parses to 4, and an
            // unknown tail gives None; Enum.TryParse also accepts numbers, so a tail of 3 gives
            // Registered | InProgress.
            if (Enum.TryParse(CutNamespace(strState), true, out flags)) return flags;
            return LifecycleStatesFlags.None;
        }

        private static string CutNamespace(string strValue)
        {
            int nIndex = strValue.LastIndexOf('.');
            if (nIndex >= 0)
                return strValue.Substring(nIndex + 1);
            return strValue;
        }
    }
}
