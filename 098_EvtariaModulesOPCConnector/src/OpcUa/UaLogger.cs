/*
 * Writes OPC UA monitored-item setups and event type structures to the trace logger. Each logging
 * method returns at once unless the logger level is DEBUG, so no text is built otherwise. Type
 * hierarchies and type trees are rendered recursively as indented text. Each nesting level appends
 * "    - " to the prefix and lists a node's properties, then its subtypes.
 */
using Evtaria.Common.Logging;
using Opc.Ua;
using Opc.Ua.Client;
using System.Linq;
using System.Text;
using static Evtaria.Common.Logging.CTraceLogger;

namespace Evtaria.Modules.OPCConnector.OpcUa
{
    internal class UaLogger
    {
        private readonly CTraceLogger _logger;

        public UaLogger(CTraceLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Each select clause goes on its own line, and the where clause is a single entry.
        /// eventFilter and its WhereClause are dereferenced without null checks.
        /// </summary>
        public void LogMonitoredItem(object source, string method, MonitoredItem item, EventFilter eventFilter)
        {
            if (_logger.LoggingLevel != ELoggingLevel.DEBUG) return;
            _logger.LogDebug(source, method, "", "Item: " + item);
            _logger.LogDebug(source, method, "", "Select: " + string.Join("\r\n", eventFilter.SelectClauses.Select(c => c.ToString())));
            _logger.LogDebug(source, method, "", "Where: " + string.Join("\r\n", new[] { eventFilter.WhereClause.ToString() }));
        }
        public void LogEventTypeHierarchy(object source, string method, string eventType, System.Collections.Generic.List<UaType> typeHierarchy)
        {
            if (_logger.LoggingLevel != ELoggingLevel.DEBUG) return;
            // A null hierarchy is logged explicitly, so a missing type lookup still shows in the
            // log.
            if (typeHierarchy == null)
            {
                _logger.LogDebug(source, method, "", eventType + " - Type Hierarchy: null");
            }
            else
            {
                _logger.LogDebug(source, method, "", eventType + " - Type Hierarchy: ");
                foreach (UaType uaType in typeHierarchy)
                {
                    _logger.LogDebug(source, method, "", UaTypeToString("", uaType));
                }
            }
        }
        /// <summary>
        /// Recurses through Properties. With prefix "" and one property, the output is the type,
        /// then "  Properties:", then "    - " followed by the property. Deeper levels add to the
        /// prefix.
        /// </summary>
        public string UaTypeToString(string prefix, UaType type)
        {
            var logString = new StringBuilder(prefix + type);
            if (type.Properties?.Any() == true)
            {
                logString.AppendLine();
                logString.AppendLine(prefix + "  Properties:");
                foreach (UaType uaType in type.Properties)
                {
                    logString.AppendLine(UaTypeToString(prefix + "    - ", uaType));
                }
            }
            return logString.ToString();
        }

        public void LogTypeTree(object source, string method, UaTypeTree typeTree)
        {
            if (_logger.LoggingLevel != ELoggingLevel.DEBUG) return;
            _logger.LogDebug(source, method, "", "Type Tree: ");
            _logger.LogDebug(source, method, "", UaTypeTreeToString("", typeTree));
        }
        /// <summary>
        /// Works like UaTypeToString, but also recurses into SubTypes, which are themselves trees.
        /// Properties are listed before subtypes.
        /// </summary>
        public string UaTypeTreeToString(string prefix, UaTypeTree typeTree)
        {
            var logString = new StringBuilder(prefix + typeTree);
            if (typeTree.Properties?.Any() == true)
            {
                logString.AppendLine();
                logString.AppendLine(prefix + "  Properties:");
                foreach (UaType uaType in typeTree.Properties)
                {
                    logString.AppendLine(UaTypeToString(prefix + "    - ", uaType));
                }
            }
            if (typeTree.SubTypes?.Any() == true)
            {
                logString.AppendLine();
                logString.AppendLine(prefix + "  SubTypes:");
                foreach (UaTypeTree uaType in typeTree.SubTypes)
                {
                    logString.AppendLine(UaTypeTreeToString(prefix + "    - ", uaType));
                }
            }
           
            return logString.ToString();
        }
    }
}
