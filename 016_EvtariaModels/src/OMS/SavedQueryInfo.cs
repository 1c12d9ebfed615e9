/*
 * Data contract for a stored query: its id, a name for display and the query text, all serialized.
 */
using System.Runtime.Serialization;

namespace Evtaria.Models.OMS
{
    [System.Serializable()]
    [DataContract()]
    public class SavedQueryInfo
    {
        [DataMember()]
        public string QueryId { get; set; }

        [DataMember()]
        public string QueryDisplayName { get; set; }

        [DataMember()]
        public string Query { get; set; }
    }
}
