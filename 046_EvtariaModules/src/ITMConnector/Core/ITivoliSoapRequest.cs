namespace Evtaria.Modules.ITMConnector.Core
{
    /// <summary>
    /// The calls the event controller makes on the ITM (Tivoli Enterprise Monitoring Server) SOAP
    /// service; ITMSoapRequest sends them over HTTP.
    /// </summary>
    interface ITivoliSoapRequest
    {
        string CTGet(string hub, string sql);
        void CTAcknowledge(string hub, string name, string source, string text, string item, string type, int expireTime);
        void CTReset(string hub, string name, string source, string item, string type, string text);
        void ExecuteRemoteCommand(string command, string hub, string originNode, string agentCode);
    }
}
