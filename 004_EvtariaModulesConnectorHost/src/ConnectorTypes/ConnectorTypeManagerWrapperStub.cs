using Evtaria.Common.DynamicAssemblies;
using Evtaria.Modules.Connectors;

namespace Evtaria.Modules.ConnectorHost.ConnectorTypes
{
    /// <summary>
    /// Client for IConnectorTypeManager object
    /// </summary>
    public class ConnectorTypeManagerWrapperStub : DynamicObjectWrapperStub<IConnectorTypeManager>, IConnectorTypeManager
    {
        /// <summary>
        /// Init the type manager
        /// </summary>
        /// <param name="strLogFilePath"></param>
        /// <param name="nLoggingLevel"></param>
        /// <param name="strModuleName"></param>
        public void Init(string strLogFilePath, int nLoggingLevel, string strModuleName)
        {
            // The method names are passed as strings, so they must match the IConnectorTypeManager
            // member names exactly. Renaming a member without changing the string breaks the call
            // at runtime, not at compile time.
            Invoke("Init", new object[] { strLogFilePath, nLoggingLevel, strModuleName });
        }
        /// <summary>
        /// Get a list of all connectors
        /// </summary>
        /// <param name="strDirectory"></param>
        public ConnectorTypeInfo[] GetConnectors(string strDirectory)
        {
            // The "as" cast gives null if the remote result is not a ConnectorTypeInfo[], so
            // callers must be ready for null.
            return Invoke("GetConnectors", new object[] { strDirectory }) as ConnectorTypeInfo[];
        }
    }
}
