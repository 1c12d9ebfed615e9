/*
 * Describes one queried table: Name appears after FROM, Parent fills the table element, and
 * parameters are keyed by logical name and start empty.
 */
using System.Collections.Generic;

namespace Evtaria.Modules.ITMConnector.Core
{
    internal sealed class ITMTable
    {
        public string Name
        {
            get; set;
        }
        public string Parent
        {
            get; set;
        }
        public Dictionary<string, ITMTableParameter> DictParameters
        {
            get; set;
        }
        public ITMTable()
        {
            DictParameters = new Dictionary<string, ITMTableParameter>();
        }
    }
}
