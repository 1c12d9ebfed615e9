/*
 * Maps an OPC UA built-in value type to per-property defaults: whether events are generated and
 * whether the property is skipped. The other members ignore their argument and return fixed values
 * for every type: no deadband, no alert or reset condition, and OpcUaNodeOptions.None.
 */
using Evtaria.Models.Opc;
using Opc.Ua;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
    internal static class UaPropertyTypeDefaults
    {
        /// <summary>
        /// Boolean, numeric, status code and enumeration types return true. String, DateTime and
        /// all remaining types return false.
        /// </summary>
        public static bool GenerateEvents(BuiltInType valueType)
        {
            switch (valueType)
            {
                case BuiltInType.Boolean:
                case BuiltInType.SByte:
                case BuiltInType.Byte:
                case BuiltInType.Int16:
                case BuiltInType.UInt16:
                case BuiltInType.Int32:
                case BuiltInType.UInt32:
                case BuiltInType.Float:
                case BuiltInType.Double:
                case BuiltInType.Int64:
                case BuiltInType.UInt64:
                case BuiltInType.StatusCode:
                case BuiltInType.Number:
                case BuiltInType.Integer:
                case BuiltInType.UInteger:
                case BuiltInType.Enumeration:
                    return true;
                default:
                    // Ignore all other BuiltInType properties
                    return false;
            }
        }
        /// <summary>
        /// Flags types that have no simple scalar value, such as NodeId or ExtensionObject. A type
        /// can be neither ignored nor event-generating; String is one example.
        /// </summary>
        public static bool Ignore(BuiltInType valueType)
        {
            switch (valueType)
            {
                case BuiltInType.Null:
                case BuiltInType.Variant:
                case BuiltInType.DiagnosticInfo:
                case BuiltInType.XmlElement:
                case BuiltInType.DataValue:
                case BuiltInType.NodeId:
                case BuiltInType.ExpandedNodeId:
                case BuiltInType.ExtensionObject:
                    return true;
                default:
                    return false;
            }
        }

        public static (double? deadband, DeadbandType? type) Deadband(BuiltInType valueType)
        {
            // Both defaults are null for nullable tuple members, so every type gets no deadband.
            return (default, default);
        }

        public static string AlertCondition(BuiltInType valueType)
        {
            return null;
        }
        public static string ResetCondition(BuiltInType valueType)
        {
            return null;
        }

        public static OpcUaNodeOptions Options(BuiltInType valueType)
        {
            return OpcUaNodeOptions.None;
        }
    }
}
