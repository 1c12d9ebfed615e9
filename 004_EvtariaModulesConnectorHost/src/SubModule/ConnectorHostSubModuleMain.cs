/*
 * Hosts one connector as a sub-module: on init it loads the connector described by the context's
 * ConnectorType, either from an assembly or from a NodeJS manifest, and records when that
 * happened. Each new sub-service receives its own connector instance copied from the loaded one,
 * which is first reloaded when older than 30 seconds. Status and module info come from the loaded
 * connector and, for NodeJS connectors, from the manifest's integrity check. Connector and
 * ConnectorType stay null until a load sets them, and status reports an invalid-connector error
 * meanwhile.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Resources;
using Evtaria.Common.DynamicAssemblies;
using Evtaria.Models.Modules;
using Evtaria.Modules.Connectors;
using Evtaria.Modules.EA;
using Evtaria.Modules.ConnectorHost.ConnectorTypes.NodeJS;
using Evtaria.MessageQueuing.MSMQ2;
using Evtaria.Modules.SubModule;
using Evtaria.Xml;
using Evtaria.Modules.Manifest;

namespace Evtaria.Modules.ConnectorHost.SubModule
{
	public class ConnectorHostSubModuleMain : 
		ConnectorModuleMain
	{
		/// <summary>
		/// Prototype connector; sub-services never receive this object, GetNewSubService builds a
		/// fresh instance from it.
		/// </summary>
		private IConnector Connector { get; set; }

		private ConnectorTypes.ConnectorTypeInfo ConnectorType { get; set; }

		/// <summary>
		/// UTC time of the last successful LoadConnector, used for the 30-second reload check.
		/// </summary>
		private DateTime ConnectorLoadedAt { get; set; }

		public override ResourceManager ResourceManager => StringTable.ResourceManager;

		/// <summary>
		/// Falls back to the module's own string table when no connector or definition is loaded or
		/// the definition has no resource manager.
		/// </summary>
		public override ResourceManager ResourceManagerConfigParams => this.Connector?.Definition?.ResourceManager ?? StringTable.ResourceManager;

		public ConnectorHostSubModuleMain()
		{
			this.IsActive = false;
			m_nMaxAllowedSubServices = -1;
			m_nMaxHandleMessagesAtOnce = 10;
		}

		protected override bool OnInitSubModule()
		{
			return LoadConnector();
		}

		private bool LoadConnector()
		{
			string sMethod = "LoadConnector";

			// Cast with as, so a context of another type gives null and ends in the error at the
			// bottom.
			var connectorType = (this.SubModuleContext as ConnectorHostSubModuleContext)?.ConnectorType;
			if (connectorType != null)
			{
				var baseDirectory = System.IO.Path.GetDirectoryName(connectorType.FilePath);

				if (connectorType.LoadType == Modules.ConnectorHost.ConnectorTypes.ConnectorLoadTypes.Assemby)
				{
					Logger.LogInfo(this, sMethod, MMServiceName, "Loading connector of type " + connectorType.TypeName + "...");

					DynamicObjectManager connectorManager = new DynamicObjectManager(Logger, baseDirectory, null);
					// An empty type name or file path fails the assembly load before any loading
					// is attempted.
					if (string.IsNullOrEmpty(connectorType.TypeName) || string.IsNullOrEmpty(connectorType.FilePath))
					{
						Logger.LogError(this, sMethod, MMServiceName, "No connector with definition name {0} found", SubModuleContext.ModuleName);
						return false;
					}

					IConnector loadedConnector = connectorManager.LoadDynamicObjectFromAssembly<IConnector>(SubModuleContext.ModuleName, connectorType.TypeName, connectorType.FilePath);
					if (loadedConnector == null)
					{
						Logger.LogError(this, sMethod, MMServiceName, "Could not load connector of type {0} from {1}.", connectorType.TypeName, connectorType.FilePath);
						return false;
					}

					Connector = loadedConnector;
					Logger.LogInfo(this, sMethod, MMServiceName, "Connector of type  " + connectorType.TypeName + " loaded.");
				}
				else if (connectorType.LoadType == Modules.ConnectorHost.ConnectorTypes.ConnectorLoadTypes.NodeJS)
				{
					Logger.LogInfo(this, sMethod, MMServiceName, "Loading connector of type " + connectorType.TypeName + "...");

					var manifest = ModuleManifest.FromJsonFile(connectorType.FilePath);
					manifest.ConfigTimeZonesToWindows();
					baseDirectory = System.IO.Path.GetDirectoryName(connectorType.FilePath);

					// The integrity result picks the license type: Valid follows LicenseRequired,
					// while Invalid and any other state both give Custom; LicenseRequired there
					// only changes the warning text.
					IntegrityStates state = NodeJSManager.CheckIntegrity(manifest);
					if (state == IntegrityStates.Valid)
					{
						Logger.LogInfo(this, sMethod, MMServiceName, "Connector of type " + connectorType.TypeName + " has valid signature.");
						SubModuleContext.LicenseType = connectorType.LicenseRequired ? SubModuleLicenseTypes.SpecificServerLicenseRequired : SubModuleLicenseTypes.NoLicenseRequired;
					}
					else if (state == IntegrityStates.Invalid)
					{
						if (connectorType.LicenseRequired)
						{
							Logger.LogWarn(this, sMethod, MMServiceName, "Connector of type " + connectorType.TypeName + " has invalid signature. Server license check will be skipped to run script as custom if allowed.");
							SubModuleContext.LicenseType = SubModuleLicenseTypes.Custom;
						}
						else
						{
							Logger.LogWarn(this, sMethod, MMServiceName, "Connector of type " + connectorType.TypeName + " has invalid signature.");
							SubModuleContext.LicenseType = SubModuleLicenseTypes.Custom;
						}
					}
					else
					{
						if (connectorType.LicenseRequired)
						{
							Logger.LogWarn(this, sMethod, MMServiceName, "Connector of type " + connectorType.TypeName + " does not have a signature. Server license check will be skipped to run script as custom if allowed.");
						}
						SubModuleContext.LicenseType = SubModuleLicenseTypes.Custom;
					}

					// Set whatever the integrity state, so an unsigned or invalid script is still
					// loaded.
					Connector = new NodeJSConnector(manifest);
					Logger.LogInfo(this, sMethod, MMServiceName, "Connector of type " + connectorType.TypeName + " loaded.");
				}

				// Also reached when LoadType matches neither branch; Connector then keeps what it
				// held before (null on first load) and true is returned.
				ConnectorType = connectorType;
				BaseDirectory = baseDirectory;
				ConnectorLoadedAt = DateTime.UtcNow;
				return true;
			}

			Logger.LogError(this, sMethod, SubModuleContext.ModuleName, "No connector with definition name {0} found", SubModuleContext.ModuleName);
			return false;
		}



		protected override bool RestoreConfigurationFile(string filePath)
		{
			// Only NodeJS connectors produce a file; other connectors return false and nothing is
			// written.
			if (Connector is NodeJSConnector)
			{
				var connector = (NodeJSConnector)Connector;

				CXMLMessage xmlMessage = GetXmlConfigurationTemplate();

				connector.Manifest.ConfigTimeZonesToWindows();
				connector.Manifest.FillXmlConfig(xmlMessage);

				// Without pulled events, ThirdPartyPollingInterval gets its "webshow", "minValue"
				// and "default" attributes set to "0".
				if (!connector.Manifest.EventPattern.PullEvents)
				{
					xmlMessage.PutConfigListParamAttribute(MMServiceName, "ThirdPartyPollingInterval", "webshow", "0");
					xmlMessage.PutConfigListParamAttribute(MMServiceName, "ThirdPartyPollingInterval", "minValue", "0");
					xmlMessage.PutConfigListParamAttribute(MMServiceName, "ThirdPartyPollingInterval", "default", "0");
				}

				// Background jobs without pulling get a ThirdPartyConnectivityCheckInterval
				// default of 30000.
				if (connector.Manifest.EventPattern.BackgroundJobs && !connector.Manifest.EventPattern.PullEvents)
				{
					xmlMessage.PutConfigListParamAttribute(MMServiceName, "ThirdPartyConnectivityCheckInterval", "default", "30000");
				}

				return xmlMessage.SaveToFile(filePath);
			}

			return false;
		}

		protected override void CultureChanged(CultureInfo culture)
		{
			base.CultureChanged(culture);
			// Keeps StringTable in step so ResourceManager texts follow the new culture.
			StringTable.Culture = culture;
		}

		protected override SubService GetNewSubService()
		{
			IConnector connector = null;

			if (Connector != null)
			{
				// Example: loaded at 10:00:00 UTC, a request at 10:00:31 reloads; the result is
				// ignored, so a failed reload leaves the previous Connector and timestamp in
				// place.
				if (ConnectorLoadedAt.AddSeconds(30) < DateTime.UtcNow)
				{
					// script can change, so reload connector after 30 seconds
					LoadConnector();
				}

				// If no branch matches, connector stays null and the sub-service is created
				// without one.
				if (Connector is NodeJSConnector)
				{
					connector = new NodeJSConnector(((NodeJSConnector)Connector).Manifest);
				}
				else if (ConnectorType.LoadType == Modules.ConnectorHost.ConnectorTypes.ConnectorLoadTypes.Assemby)
				{
					// Needs a public parameterless constructor on the loaded type, otherwise
					// Activator throws.
					connector = Activator.CreateInstance(Connector.GetType()) as IConnector;
				}
			}

			return new ConnectorHostSubService(this, connector, GetConnectorSubModuleStatus());
		}

		/// <summary>
		/// These three wrappers expose the base class's handling publicly without changing it.
		/// </summary>
		public MessageHandlerCheckResults CheckReceivedMessage(CXMLMessage message)
		{
			return base.CheckReceivedMessage(message);
		}

		public void OnMessageReceiverNewIteration()
		{
			base.OnMessageReceiverNewIteration();
		}

		public void HandleXMLMessage(CXMLMessage xmlMessage)
		{
			base.HandleXMLMessage(xmlMessage);
		}

		public override SubModuleStatus GetSubModuleStatus()
		{
			return this.GetConnectorSubModuleStatus().ToSubModuleStatus();
		}

		/// <summary>
		/// Example: base OK with an Invalid signature gives Error
		/// SERVICE_STATUS_ERROR_INVALID_SCRIPT_SIGNATURE; base OK with NotApplicable and
		/// MaxAllowedSubServices 0 gives the missing-signature error; base Warning with Invalid
		/// gives Error under the WARN key.
		/// </summary>
		internal ServiceStatus GetConnectorSubModuleStatus()
		{
			if (Connector == null || ConnectorType == null)
			{
				return new ServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_CONNECTOR");
			}

			var status = base.GetSubModuleStatus();

			if (this.Connector is NodeJSConnector)
			{
				var integrity = NodeJSManager.CheckIntegrity(((NodeJSConnector)Connector).Manifest);

				if (status.StatusCode == ServiceHealths.OK)
				{
					if (integrity == IntegrityStates.Invalid)
					{
						return new ServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_INVALID_SCRIPT_SIGNATURE");
					}
					else if (integrity == IntegrityStates.NotApplicable && SubModuleContext.MaxAllowedSubServices == 0)
					{
						return new ServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_ERROR_MISSING_SCRIPT_SIGNATURE");
					}
				}
				else if (status.StatusCode == ServiceHealths.Warning && integrity == IntegrityStates.Invalid)
				{
					return new ServiceStatus(ServiceHealths.Error, "SERVICE_STATUS_WARN_INVALID_SCRIPT_SIGNATURE");
				}
			}

			// Only the status code is carried over; any text on the base status is dropped.
			return new ServiceStatus(status.StatusCode);
		}

		protected override ModuleInfo GetModuleInfo()
		{
			// Display name precedence: definition DisplayName over ConnectorType DisplayName over
			// the base value.
			ModuleInfo moduleInfo = base.GetModuleInfo();

			if (!string.IsNullOrEmpty(this.ConnectorType?.DisplayName))
			{
				moduleInfo.DisplayName = this.ConnectorType.DisplayName;
			}

			moduleInfo.ConfigurationType = ConfigurationTypes.EventSource;

			ConnectorDefinition definition = this.Connector?.Definition;
			if(definition != null)
			{
				moduleInfo.Icon = definition.Icon;
				PopupateModuleTexts(moduleInfo, definition);
			}

			// "server_earth" is used when there is no definition or its icon is blank.
			if(string.IsNullOrWhiteSpace(moduleInfo.Icon))
			{
				moduleInfo.Icon = "server_earth";
			}

			return moduleInfo;
		}

		/// <summary>
		/// Only non-blank fields overwrite; tags ["a","b"] become "a,b", then the base overload
		/// applies the definition's resource manager.
		/// </summary>
		private void PopupateModuleTexts(ModuleInfo moduleInfo, ConnectorDefinition definition)
		{
			if (definition == null)
				return;

			if (!string.IsNullOrWhiteSpace(definition.DisplayName))
				moduleInfo.DisplayName = definition.DisplayName;
			if (!string.IsNullOrWhiteSpace(definition.Description))
				moduleInfo.Description = definition.Description;
			if(!string.IsNullOrWhiteSpace(definition.DescriptionLong))
				moduleInfo.DescriptionLong = definition.DescriptionLong;
			if (definition.Tags?.Any() == true)
				moduleInfo.Tags = string.Join(",", definition.Tags);

			ResourceManager resourceManager = definition.ResourceManager;

			base.PopupateModuleTexts(moduleInfo, resourceManager);
		}
	}
}
