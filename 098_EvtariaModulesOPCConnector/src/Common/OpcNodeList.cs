using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Evtaria.Modules.OPCConnector.Common
{
    /// <summary>
    /// Provides finding nodes by value.
    /// </summary>
    public class OpcNodeList : System.Collections.ObjectModel.Collection<OpcNode>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public OpcNodeList() { }

        /// <summary>
        /// Constructor with initial size.
        /// </summary>
        /// <param name="initialSize">Initial size.</param>
        public OpcNodeList(int initialSize)
        {
            // Pre-fills the list with nulls, so Count equals initialSize and slots can be assigned
            // by index.
            for (int i = 0; i < initialSize; i++)
                Items.Add(null);
        }

        /// <summary>
        /// Find by value.
        /// </summary>
        /// <param name="value">The value to find.</param>
        /// <returns>Node if found, or null.</returns>
        public OpcNode FindByValue(object value)
        {
            // Null slots and null values are skipped. The first node whose Value.Equals the
            // argument wins.
            foreach (OpcNode node in Items)
                if (node != null && node.Value != null && node.Value.Equals(value))
                    return node;

            return null;
        }
    }
}
