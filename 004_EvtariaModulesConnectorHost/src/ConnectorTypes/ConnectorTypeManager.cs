using Evtaria.Common.DynamicAssemblies;
using Evtaria.Common.Logging;
using Evtaria.Modules.ConnectorHost.ConnectorTypes.NodeJS;
using Evtaria.Modules.Connectors;
using System;
using System.Collections.Generic;

namespace Evtaria.Modules.ConnectorHost.ConnectorTypes
{
    /// <summary>
    /// Connector type manager class
    /// </summary>
    public class ConnectorTypeManager : IConnectorTypeManager
    {
        private CTraceLogger Logger { get; set; }

        private string ModuleName { get; set; }
        /// <summary>
        /// Construct and initialize connector type manager
        /// </summary>
        public ConnectorTypeManager()
        {
            Logger = new CTraceLogger();
        }
        /// <summary>
        /// Init the type manager
        /// </summary>
        /// <param name="strLogFilePath"></param>
        /// <param name="nLoggingLevel"></param>
        /// <param name="strModuleName"></param>
        public void Init(string strLogFilePath, int nLoggingLevel, string strModuleName)
        {
            // Logging
            ModuleName = strModuleName;
            Logger.SetLogFilePath(strLogFilePath, true);
            Logger.SetLoggingLevel(nLoggingLevel);
        }

        /// <summary>
        /// Get a list of all Connectors. Includes C# Connectors and Node.js Scripts.
        /// </summary>
        /// <param name="strDirectory"></param>
        public ConnectorTypeInfo[] GetConnectors(string strDirectory)
        {
            // If either lookup fails it returns null, which is treated here as an empty list.
            var typeInfos = GetConnectorTypesInAssemblies(strDirectory) ?? new List<ConnectorTypeInfo>();
            // Assemblies are added before scripts, so compiled connectors come first in the
            // result. Duplicate names are removed only among assemblies, so a script with the same
            // name as an assembly connector still appears.
            typeInfos.AddRange(GetConnectorTypesInNodeJS(strDirectory) ?? new List<ConnectorTypeInfo>());
            return typeInfos.ToArray();
        }

        /// <summary>
        /// Get a list of all C# Connectors.
        /// </summary>
        /// <param name="strDirectory"></param>
        private List<ConnectorTypeInfo> GetConnectorTypesInAssemblies(string strDirectory)
        {
            // Logging
            string strFunctionName = "GetConnectorTypesInAssemblies";

            // The outer catch covers failures in creating the manager or enumerating types. In
            // that case null is returned instead of a partial list.
            try
            {
                var connectorTypes = new List<ConnectorTypeInfo>();

                Logger.LogDebug(this, strFunctionName, ModuleName, "Checking directory {0} for connectors...", strDirectory);

                // type manager
                var manager = new DynamicObjectManager(Logger, strDirectory, null);

                // get a list of all connectors
                string[] strConnectorTypes = manager.GetAllDynamicObjectTypes<IConnector>();

                // check whether we have at least one connector
                if (strConnectorTypes != null)
                {
                    // iterate through all connectors
                    foreach (string strConnectorType in strConnectorTypes)
                    {
                        // Each connector gets its own try, so one broken assembly is logged and
                        // skipped while the rest still load.
                        try
                        {

                            // Logging
                            Logger.LogInfo(this, strFunctionName, ModuleName, "Loading connector " + strConnectorType + "...");

                            // load connector assembly
                            string strAssemblyPath = manager.FindAssemblyPathIncludingDynamicObjectType<IConnector>(strConnectorType, strConnectorType);

                            // An empty path is turned into an exception, so the per-connector
                            // catch logs it with the type name and directory.
                            if (string.IsNullOrEmpty(strAssemblyPath))
                                throw new ApplicationException(string.Format("Type {0} in assembly directory \"{1}\" not found.", strConnectorType, strDirectory));

                            // Load connector object
                            var connector = manager.LoadDynamicObjectFromAssembly<IConnector>(strConnectorType, strConnectorType, strAssemblyPath);

                            // check whether we have a valid object here
                            if (connector != null)
                            {
                                // check whether the connector name already exists
                                if (connectorTypes.Exists(ct => ct.Name == connector.Definition.Name))
                                {
                                    Logger.LogWarn(this, strFunctionName, ModuleName, "Connector with name {0} already loaded. Duplicate connector of type {1} in assembly {2} will be ignored.", connector.Definition.Name, strConnectorType, strAssemblyPath);
                                    continue;
                                }

                                // store connector type in array
                                var connectorTypeInfo = new ConnectorTypeInfo()
                                {
                                    LoadType = ConnectorLoadTypes.Assemby,
                                    TypeName = strConnectorType,
                                    Name = connector.Definition.Name,
                                    DisplayName = connector.Definition.DisplayName,
                                    FilePath = strAssemblyPath,
                                    LicenseRequired = true 
                                };


                                connectorTypes.Add(connectorTypeInfo);

                                // Logging
                                Logger.LogInfo(this, strFunctionName, ModuleName, "Connector " + strConnectorType + " loaded.");

                            }
                            else
                            {
                                Logger.LogError(this, strFunctionName, ModuleName, "Could not load connector " + strConnectorType);
                            }

                        }
                        catch (Exception e)
                        {
                            // Logging
                            Logger.LogException(e);
                        }
                    }
                }

                return connectorTypes;
            }
            catch (Exception ex)
            {
                // Logging
                Logger.LogException(ex);
                // Callers get null here rather than an empty list, and GetConnectors treats it as
                // empty.
                return null;
            }
        }

        /// <summary>
        /// Get a list of all Node.js Connectors.
        /// </summary>
        /// <param name="strDirectory"></param>
        private List<ConnectorTypeInfo> GetConnectorTypesInNodeJS(string strDirectory)
        {
            // Logging
            string strFunctionName = "GetConnectorTypesInNodeJS";

            try
            {
                var connectorTypes = new List<ConnectorTypeInfo>();

                Logger.LogDebug(this, strFunctionName, ModuleName, "Checking directory {0} for connectors...", strDirectory);

                // type manager
                NodeJSManager manager = new NodeJSManager(Logger, strDirectory);

                // get a list of all connectors
                var manifests = manager.GetAllScriptManifests(strDirectory);

                // check whether we have at least one connector
                if (manifests != null)
                {
                    // iterate through all connectors
                    foreach (var manifest in manifests)
                    {
                        // store connector type in array
                        var connectorTypeInfo = new ConnectorTypeInfo()
                        {
                            LoadType = ConnectorLoadTypes.NodeJS,
                            TypeName = manifest.Name,
                            Name = manifest.Name,
                            DisplayName = manifest.Data?.Name,
                            FilePath = manifest.FilePath,
                            LicenseRequired = manifest.LicenseRequired
                        };

                        // Script manifests are not checked for duplicate names.
                        connectorTypes.Add(connectorTypeInfo);

                        // Logging
                        Logger.LogInfo(this, strFunctionName, ModuleName, "Connector " + manifest.Name + " loaded.");
                    }
                }

                return connectorTypes;
            }
            catch (Exception ex)
            {
                // Logging
                Logger.LogException(ex);
                // Returning null here makes GetConnectors treat the script list as empty.
                return null;
            }
        }
    }
}
