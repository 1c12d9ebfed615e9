/*
 * Finds the channel types available in a directory from two sources and returns them as one array
 * of ChannelTypeInfo. Assembly channels are found by loading each IChannel implementation and
 * reading its Definition. Node.js channels come from the script manifests read by NodeJSManager.
 * Init sets the module name and log settings used by every later log line. The logger is created
 * in the constructor, so GetChannels also runs without Init, but its log lines then carry a null
 * module name. Assembly results come first in the returned array, followed by the script-based
 * ones.
 */
using Evtaria.Common.DynamicAssemblies;
using Evtaria.Common.Logging;
using Evtaria.Modules.ChannelHost.ChannelTypes.NodeJS;
using Evtaria.Modules.Channels;
using Evtaria.Modules.Manifest;
using System;
using System.Collections.Generic;

namespace Evtaria.Modules.ChannelHost.ChannelTypes
{
	public class ChannelTypeManager : IChannelTypeManager
	{
		private CTraceLogger Logger { get; set; }
		private string ModuleName { get; set; }

		public ChannelTypeManager()
		{
			this.Logger = new CTraceLogger();
		}

		public void Init(string strLogFilePath, int nLoggingLevel, string strModuleName)
		{
			this.ModuleName = strModuleName;
			this.Logger.SetLogFilePath(strLogFilePath, true);
			this.Logger.SetLoggingLevel(nLoggingLevel);
		}

		public ChannelTypeInfo[] GetChannels(string strDirectory)
		{
			// Each helper returns null when its whole scan fails, which is treated here as an
			// empty list.
			var result = this.GetChannelTypesInAssemblies(strDirectory) ?? new List<ChannelTypeInfo>();
			// Node.js entries are appended without a name check, so a script channel may share a
			// Name with an assembly channel.
			result.AddRange(GetChannelTypesInNodeJS(strDirectory) ?? new List<ChannelTypeInfo>());
			return result.ToArray();
		}

		private List<ChannelTypeInfo> GetChannelTypesInAssemblies(string strDirectory)
		{
			string strMethod = "GetChannelTypesInAssemblies";
			try
			{
				var lstChannelTypes = new List<ChannelTypeInfo>();

				this.Logger.LogDebug(this, strMethod, this.ModuleName, "Checking directory {0} for channels...", strDirectory);

				var objDynamicObjectManager = new DynamicObjectManager(this.Logger, strDirectory, null);
				// A null list of type names is treated as no assembly channels, and an empty list
				// is still returned.
				var strModuleTypes = objDynamicObjectManager.GetAllDynamicObjectTypes<IChannel>();
				if (strModuleTypes != null)
				{
					foreach (var strModuleType in strModuleTypes)
					{
						// Failures are caught per type, so one broken type is logged and skipped
						// while the rest still load. The exception thrown below for a missing path
						// also ends up in this catch.
						try
						{
							this.Logger.LogInfo(this, strMethod, this.ModuleName, "Loading channel " + strModuleType + "...");
							string strFilePath = objDynamicObjectManager.FindAssemblyPathIncludingDynamicObjectType<IChannel>(strModuleType, strModuleType);
							if (string.IsNullOrEmpty(strFilePath))
							{
								throw new ApplicationException(string.Format("Type {0} in assembly directory \"{1}\" not found.", strModuleType, strDirectory));
							}
							var channel = objDynamicObjectManager.LoadDynamicObjectFromAssembly<IChannel>(strModuleType, strModuleType, strFilePath);
							if (channel != null)
							{
								// Names are compared case-sensitively. The first type found with a
								// given Definition.Name is kept, and later ones are only logged.
								if (lstChannelTypes.Exists(ct => ct.Name == channel.Definition.Name))
								{
									this.Logger.LogWarn(this, strMethod, this.ModuleName, "Channel with name {0} already loaded. Duplicate channel of type {1} in assembly {2} will be ignored.", channel.Definition.Name, strModuleType, strFilePath);
									continue;
								}
								// Assembly channels always require a license. Script channels take
								// this flag from their manifest instead.
								var newChannelType = new ChannelTypeInfo { LoadType = ChannelLoadTypes.Assemby, TypeName = strModuleType, Name = channel.Definition.Name, DisplayName = channel.Definition.DisplayName, FilePath = strFilePath, LicenseRequired = true };
								lstChannelTypes.Add(newChannelType);
								this.Logger.LogInfo(this, strMethod, this.ModuleName, "Channel " + strModuleType + " loaded.");
							}
							else
							{
								this.Logger.LogError(this, strMethod, this.ModuleName, "Could not load channel " + strModuleType);
							}
						}
						catch (Exception objException)
						{
							this.Logger.LogException(objException);
						}
					}
				}
				return lstChannelTypes;
			}
			catch (Exception objException)
			{
				// An error outside the per-type loop, such as in creating the
				// DynamicObjectManager, discards any partial list and yields null.
				this.Logger.LogException(objException);
				return null;
			}
		}

		private List<ChannelTypeInfo> GetChannelTypesInNodeJS(string strDirectory)
		{
			string strMethod = "GetChannelTypesInNodeJS";
			try
			{
				var lstChannelTypes = new List<ChannelTypeInfo>();

				this.Logger.LogDebug(this, strMethod, this.ModuleName, "Checking directory {0} for channels...", strDirectory);
				var manager = new NodeJSManager(Logger, strDirectory);
				var objModuleManifests = manager.GetAllScriptManifests(strDirectory);
				if (objModuleManifests != null)
				{
					foreach (var objModuleManifest in objModuleManifests)
					{
						// TypeName and Name both take the manifest name. DisplayName is null when
						// the manifest has no Data.
						var newChannelType = new ChannelTypeInfo
						{
							LoadType = ChannelLoadTypes.NodeJS,
							TypeName = objModuleManifest.Name,
							Name = objModuleManifest.Name,
							DisplayName = objModuleManifest.Data?.Name,
							FilePath = objModuleManifest.FilePath,
							LicenseRequired = objModuleManifest.LicenseRequired
						};
						lstChannelTypes.Add(newChannelType);
						Logger.LogInfo(this, strMethod, ModuleName, "Connector " + objModuleManifest.Name + " loaded.");
					}					
				}
				return lstChannelTypes;
			}
			catch (Exception objException)
			{
				this.Logger.LogException(objException);
				return null;
			}
		}

	}
}
