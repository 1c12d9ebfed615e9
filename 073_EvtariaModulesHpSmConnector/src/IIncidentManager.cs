/*
 * Declares the incident operations independent of web service version; HPSMIncidentWebClient puts
 * a version 6 or version 7 implementation behind this interface and can swap it after a failed
 * first call.
 */
using System.Collections.Generic;

namespace Evtaria.Modules.HpSmConnector
{
    public interface IIncidentManager
    {
        /// <summary>
        /// Returns incident IDs only; GetIncidents takes such an ID list and loads the entities.
        /// </summary>
        List<string> GetIncidentIdsForQuery(string strQuery);

        List<IncidentEntity> GetIncidents(List<string> listIncidentIds);

        IncidentEntity GetIncident(string strIncidentID);

        IncidentEntity GetIncidentWithoutJournalUpdates(string strIncidentID);

        void ResolveIncident(string strIncidentID, string strAnnotation, string strCloseCode, string strSolution);

        void CloseIncident(string strIncidentID, string strAnnotation, string strCloseCode, string strSolution);

        IncidentEntity CreateIncident(IncidentEntity incident);

        void UpdateAnnotation(string strIncidentID, string strAnnotation);

        void UpdateAssignee(string strIncidentID, string strAssignee);

        void UpdateStatus(string strIncidentID, string strStatus);

        void ReopenIncident(string strIncidentID);
    }
}
