using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evtaria.Common.Logging;

namespace Evtaria.Modules.HpConnector.Connectors.OMi
{
    /// <summary>
    /// The calls the connector service makes on the OMi event web service; OMiWsClient is the
    /// REST implementation that OMiClientBuilder hands out.
    /// </summary>
    public interface IOMiClient
    {
        CTraceLogger Logger { get; set; }
        Dictionary<string, string> AdditionalHeaders { get; set; }
        int Timeout { get; set; }

        Task<event_list_type> GetEventList(int nPageSize, int nStartIndex, DateTime dtChangeSinceUTC, bool bIncludeClosed, bool bIncludeRelationships, bool bIncludeHistory, bool bIncludeCI, string strOrderBy, bool bOrderAscending, string strQuery);
        Task<event_type> GetEvent(string strId);
        Task<event_type> AssignUser(string strEventId, string strUsername);
        Task<event_type> ChangeState(string strEventId, string strNewState);
        Task<annotation_type> AddAnnotation(string strEventId, string strUser, string strAnnotation);
    }
}
