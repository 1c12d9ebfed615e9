namespace Evtaria.Modules.HpSmConnector
{
    /// <summary>
    /// Implemented once for each web service version; HPSMIncidentWebClient swaps the active
    /// instance when it falls back to the other version.
    /// </summary>
    public interface IIncidentManager
    {
        bool Open(string strServiceName, string strServiceInstance, string strServiceFrom);

        bool Close();

        bool SearchIncidents(string strSearchString, out IncidentEntity[] incidents);

        bool RetrieveIncidentByID(string strIncidentID, out IncidentEntity incident);

        /// <summary>
        /// strSolutionCode is optional and defaults to null.
        /// </summary>
        bool CloseIncidentById(string strIncidentID, string strClosureCode, string strSolution, string strClosedBy, string strCloseReason, string strSolutionCode = null);

        bool AddIncidentWorkLogEntry(string strIncidentID, string strJournalUpdate, string strMessageType);

        bool UpdateIncident(IncidentEntity incident);
    }
}
