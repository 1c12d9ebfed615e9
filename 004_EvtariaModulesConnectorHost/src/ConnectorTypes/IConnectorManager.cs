/*
 * Names the two connector load kinds and the contract for initializing logging and listing the
 * connectors found in a directory.
 */
namespace Evtaria.Modules.ConnectorHost.ConnectorTypes
{
    public enum ConnectorLoadTypes
    {
        Assemby = 0,
        NodeJS = 1
    }

    public interface IConnectorTypeManager
    {
        void Init(string strLogFilePath, int nLoggingLevel, string strModuleName);

        ConnectorTypeInfo[] GetConnectors(string strDirectory);
    }
}
