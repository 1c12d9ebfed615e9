/*
 * Builds an editable view of one module's configuration and writes edits back. A Config loads one
 * of two things into Fields, one ConfigField per item, filling in missing values from defaults:
 * either the module's global items, or the list member whose ServiceId matches the given service
 * item. Each ConfigField writes through to its global item or list member when updated. Copy,
 * Activate, Deactivate, Delete and InsertOrUpdate change those fields, persist them through the
 * module's Configuration.Update, and then adjust routing, event providers and policies. A Config
 * built without a service item stands for a new list member, which InsertOrUpdate adds under the
 * temporary key -1 and then reloads by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Configuration.Items;
using Evtaria.Configuration;
using Evtaria.Models.Modules;
using Evtaria.Models.Events;
using Evtaria.Models;
using Evtaria.Common.Text;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.DataAccess.EA.Modules;
using Evtaria.DataAccess.EA.Database;
using Evtaria.Web.UI.Policies;

namespace Evtaria.Web.UI.Modules
{
	/// <summary>
	/// Module and ConfigType stay fixed after construction, while ConfigItem is replaced by
	/// InsertOrUpdate after a rename or after inserting a new item.
	/// </summary>
	public class Config
	{
		#region Types

		/// <summary>
		/// Global makes SetFields load global items; GlobalOrListMember loads global items only for
		/// stand-alone modules and list members otherwise.
		/// </summary>
		public enum ConfigTypes
		{
			GlobalOrListMember,
			Global
		}

		#endregion Types

		#region Constants

		/// <summary>
		/// Item names used to find the Active, logging and name fields; comparisons are
		/// case-sensitive, so Linkname and LinkName are both checked.
		/// </summary>
		private class ConfigParameterNames
		{
			public const string NAME = "Name";
			public const string NAME_LINK = "Linkname";
			public const string NAME_LINK2 = "LinkName";
			public const string NAME_SERVICE = "ServiceName";
			public const string ACTIVE = "Active";
			public const string LOGGING_LEVEL = "LoggingLevel";
		}

		#endregion Constants

		#region Properties
		/// <summary>
		/// Keyed by item name; SetFields replaces it with a new dictionary on every load, so it is
		/// empty rather than null after a skipped load.
		/// </summary>
		public Dictionary<string, ConfigField> Fields { get; private set; }
		/// <summary>
		/// The list member whose values Fields edits; set when an existing member matches
		/// ConfigItem.ServiceId or when InsertOrUpdate creates a new member, and null for global
		/// configurations.
		/// </summary>
		internal ConfigItemListMember FieldsListMember { get; private set; }
		/// <summary>
		/// SetFields assigns each list in turn while loading, so it ends as the last list
		/// enumerated.
		/// </summary>
		protected ConfigItemList FieldsList { get; private set; }
		public ModuleServiceUIInfo ConfigItem { get; private set; }
		public ModuleUIInfo Module { get; private set; }
		public ConfigTypes ConfigType { get; private set; }
		/// <summary>
		/// Found by item name rather than dictionary key; null when there are no fields or no
		/// Active item.
		/// </summary>
		public ConfigField FieldActive
		{
			get
			{
				if (Fields == null)
					return null;
				return Fields.Values.FirstOrDefault(f => f.Name == ConfigParameterNames.ACTIVE);
			}
		}
		/// <summary>
		/// True only for the exact value "1"; a missing Active field counts as inactive.
		/// </summary>
		public bool IsActive
		{
			get
			{
				ConfigField cfActive = FieldActive;
				return cfActive != null && cfActive.Value == "1";
			}
		}

		/// <summary>
		/// The first field whose name IsParameterName accepts, in the dictionary's enumeration
		/// order.
		/// </summary>
		public ConfigField FieldName
		{
			get
			{
				if (Fields == null)
					return null;
				return Fields.Values.FirstOrDefault(f => IsParameterName(f.Name));
			}
		}

		public ConfigField FieldLoggingLevel
		{
			get
			{
				if (Fields == null)
					return null;
				return Fields.Values.FirstOrDefault(f => f.Name == ConfigParameterNames.LOGGING_LEVEL);
			}
		}
		#endregion Properties

		#region Constructor

		/// <summary>
		/// Every public constructor forwards to the private one. The ModuleServiceUIInfo overloads
		/// take the module from configItem.Module, so a null configItem throws
		/// NullReferenceException; options not given default to GlobalOrListMember without refresh.
		/// </summary>
		public Config(ModuleServiceUIInfo configItem, ConfigTypes configType, bool bRefreshFromSource)
			: this(configItem.Module, configItem, configType, bRefreshFromSource)
		{
		}

		public Config(ModuleServiceUIInfo configItem)
			: this(configItem.Module, configItem, ConfigTypes.GlobalOrListMember, false)
		{
		}

		public Config(ModuleServiceUIInfo configItem, bool bRefreshFromSource)
			: this(configItem.Module, configItem, ConfigTypes.GlobalOrListMember, bRefreshFromSource)
		{
		}

		public Config(ModuleServiceUIInfo configItem, ConfigTypes configType)
			: this(configItem.Module, configItem, configType, false)
		{
		}

		public Config(ModuleUIInfo module, ConfigTypes configType, bool bRefreshFromSource)
			: this(module, null, configType, bRefreshFromSource)
		{
		}

		public Config(ModuleUIInfo module, bool bRefreshFromSource)
			: this(module, null, ConfigTypes.GlobalOrListMember, bRefreshFromSource)
		{
		}

		public Config(ModuleUIInfo module)
			: this(module, null, ConfigTypes.GlobalOrListMember, false)
		{
		}

		public Config(ModuleUIInfo module, ConfigTypes configType)
			: this(module, null, configType, false)
		{
		}

		/// <summary>
		/// Fields are loaded immediately, so construction may call RequestConfig and may throw
		/// ModuleConfigurationException from SetFields.
		/// </summary>
		private Config(ModuleUIInfo module, ModuleServiceUIInfo configItem, ConfigTypes configType, bool bRefreshFromSource)
		{
			this.Module = module;
			this.ConfigItem = configItem;
			this.ConfigType = configType;
			SetFields(configType, bRefreshFromSource);
		}

		#endregion Constructor
		#region Methods
		/// <summary>
		/// ApplicationName counts as a name only for the ScriptingHost module; a field named
		/// ApplicationName in any other module is never returned by FieldName.
		/// </summary>
		private bool IsParameterName(string strName)
		{
			if (strName == "ApplicationName")
			{
				if (this.Module?.ModuleName == "ScriptingHost")
					return true;
			}

			if (strName == ConfigParameterNames.NAME || strName == ConfigParameterNames.NAME_LINK ||
				strName == ConfigParameterNames.NAME_LINK2 || strName == ConfigParameterNames.NAME_SERVICE)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Modules without sub services use the module display name; otherwise Name, Linkname,
		/// LinkName and ServiceName are tried in that order, each only if both the list descriptor
		/// and the member define it. Returns null if none apply.
		/// </summary>
		private string GetName(ConfigItemListMember list)
		{
			ModuleUIInfo moduleInfo = this.Module;
			if (moduleInfo == null)
				return null;

			string strConfigName = null;

			// module does not support subservices => take display name
			if (!moduleInfo.SupportsSubServices)
				strConfigName = moduleInfo.DisplayName;
			else if (list.ConfigItemList.ListDescriptor.ContainsKey(ConfigParameterNames.NAME)
					&& list.MemberValues.ContainsKey(ConfigParameterNames.NAME))
				strConfigName = list.MemberValues[ConfigParameterNames.NAME].Value;
			else if (list.ConfigItemList.ListDescriptor.ContainsKey(ConfigParameterNames.NAME_LINK)
					&& list.MemberValues.ContainsKey(ConfigParameterNames.NAME_LINK))
				strConfigName = list.MemberValues[ConfigParameterNames.NAME_LINK].Value;
			else if (list.ConfigItemList.ListDescriptor.ContainsKey(ConfigParameterNames.NAME_LINK2)
					&& list.MemberValues.ContainsKey(ConfigParameterNames.NAME_LINK2))
				strConfigName = list.MemberValues[ConfigParameterNames.NAME_LINK2].Value;
			else if (list.ConfigItemList.ListDescriptor.ContainsKey(ConfigParameterNames.NAME_SERVICE)
						&& list.MemberValues.ContainsKey(ConfigParameterNames.NAME_SERVICE))
				strConfigName = list.MemberValues[ConfigParameterNames.NAME_SERVICE].Value;

			return strConfigName;
		}

		/// <summary>
		/// Global counterpart of the list-member lookup: the two named modules use their display
		/// name, otherwise Name, Linkname, then LinkName are tried, and ServiceName is not
		/// consulted.
		/// </summary>
		private string GetName(Dictionary<string, ConfigItemGlobal> dictConfigs)
		{
			ModuleUIInfo moduleInfo = this.Module;
			if (moduleInfo == null)
				return null;

			string strConfigName = null;

			// SMTP manager / file interface manager do not have a name. So take display name
			if (moduleInfo.ModuleName == "Internal SMTP Manager" || moduleInfo.ModuleName == "Internal File Interface Manager")
				strConfigName = moduleInfo.DisplayName;
			else if (dictConfigs.ContainsKey(ConfigParameterNames.NAME))
				strConfigName = dictConfigs[ConfigParameterNames.NAME].Value;
			else if (dictConfigs.ContainsKey(ConfigParameterNames.NAME_LINK))
				strConfigName = dictConfigs[ConfigParameterNames.NAME_LINK].Value;
			else if (dictConfigs.ContainsKey(ConfigParameterNames.NAME_LINK2))
				strConfigName = dictConfigs[ConfigParameterNames.NAME_LINK2].Value;

			return strConfigName;
		}

		/// <summary>
		/// Item groups get null so their field has no scalar value; otherwise a null default
		/// becomes an empty string.
		/// </summary>
		private string GetDefaultValue(ConfigItemBase configItem)
		{
			if (configItem.ValueType == ConfigItemBase.ValueTypes.ItemGroup)
				return null;

			string strDefaultValue = configItem.DefaultValue;
			if (strDefaultValue == null)
				strDefaultValue = "";

			// Only string-like types are trimmed; other types return the default untouched. For
			// example, an Active item whose default is blank spaces is trimmed to empty and then
			// set to "1", so new members start active.
			switch (configItem.ValueType)
			{
				case ConfigItemBase.ValueTypes.String:
                case ConfigItemBase.ValueTypes.Text:
                case ConfigItemBase.ValueTypes.File:
                case ConfigItemBase.ValueTypes.Directory:
					// trim string values	
					strDefaultValue = strDefaultValue.Trim();

					// if string value is empty set a default value
					if (string.IsNullOrEmpty(strDefaultValue))
					{
						if (configItem.Name == ConfigParameterNames.ACTIVE)
							strDefaultValue = "1";
						else
							strDefaultValue = "";
					}
					break;
			}

			return strDefaultValue;
		}

		/// <summary>
		/// LoggingLevel and FileLogging are left out of Fields; global loads skip them always, and
		/// list loads skip them unless the module's configuration type is Internal.
		/// </summary>
		private bool IsLoggingField(ConfigItemBase configItem)
		{
			if (configItem.Name == ConfigParameterNames.LOGGING_LEVEL ||
				configItem.Name == "FileLogging")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// ConfigItem decides whether list fields come from descriptor defaults (new item) or from
		/// the matching existing member.
		/// </summary>
		private void SetFields(ConfigTypes configType, bool bRefreshFromConfigSource)
		{
			// retrieve fields
			Fields = new Dictionary<string, ConfigField>();

			// Fields was already replaced with an empty dictionary, so callers never see null even
			// when the load returns early.
			ModuleUIInfo curModule = this.Module;
			// Fields stays empty for these modules, so FieldActive and FieldName are null and
			// Copy, Activate and Deactivate have nothing to change.
			if (curModule.ModuleName == "EventConnectorServer" // configuration not stored in database
				|| curModule.ModuleName == "EventProviderAPI") // same here
			{
				return;
			}

			ModuleConfigurationBase config = curModule.Configuration;
			// RequestConfig runs before the item dictionaries are read, so they reflect whatever
			// it loads.
			if (bRefreshFromConfigSource)
				config.RequestConfig();

			if (configType == ConfigTypes.Global || curModule.IsStandAloneModule)
			{
				Dictionary<string, ConfigItemGlobal> dictGlobals = config.ConfigurationItemsGlobal;
				if (dictGlobals != null && dictGlobals.Count > 0)
				{
					foreach (ConfigItemGlobal configField in dictGlobals.Values)
					{
                        if(IsLoggingField(configField))
							continue;
                        else
                        {
                            // Global fields carry no list or member, so ConfigField.UpdateValue
                            // writes straight into the ConfigItemGlobal.
                            ConfigField field = new ConfigField(configField, configField.Value, null, null, null, this);

				    		Fields.Add(field.Name, field);
                        }
					}
				}
			}
			else
			{
				// An existing service item must have a real ServiceId, because that is the key
				// used below to find its list member.
				if (this.ConfigItem != null && this.ConfigItem.ServiceId == Guid.Empty)
					throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ModuleConfigItemServiceIdNotAvailableOrInvalid, this.Module);

				Dictionary<string, ConfigItemList> dictLists = config.ConfigurationItemsLists;
				if (dictLists != null && dictLists.Count > 0)
				{
					foreach (ConfigItemList list in dictLists.Values)
					{
						this.FieldsList = list;

						// new config item => add configfields with default values
						if (this.ConfigItem == null)
						{
							// A new item gets one field per descriptor entry, each holding its
							// default and no member; InsertOrUpdate attaches the member later.
							// Fields.Add throws if two entries share a name.
							foreach (ConfigItemBase configItem in list.ListDescriptor.Values)
							{
								if(IsLoggingField(configItem) && curModule.ConfigurationType != ConfigurationTypes.Internal)
									continue;
                                else
                                {
                                    ConfigField field = new ConfigField(configItem, GetDefaultValue(configItem), null, list, null, this);
						    		Fields.Add(field.Name, field);
                                }
							}
						}
						else
						{
							foreach (ConfigItemListMember member in list.Members.Values)
							{
								// Only the first member with a matching ServiceId is used; the
								// break below ends the scan.
								if (member.ServiceId == this.ConfigItem.ServiceId)
								{
									this.FieldsListMember = member;
									foreach (ConfigItemBase configItem in list.ListDescriptor.Values)
									{
										if(IsLoggingField(configItem) && curModule.ConfigurationType != ConfigurationTypes.Internal)
											continue;
                                        else
                                        {
                                            if (member.MemberValues.ContainsKey(configItem.Name))
						    				{
                                                ConfigItemListMember.ListMemberValue listMemberValue = member.MemberValues[configItem.Name];

                                                // Sub-list values get a null Value but keep their
                                                // ListMemberValue, which Copy passes on as the
                                                // field's content.
                                                ConfigField field = new ConfigField(configItem, (listMemberValue is ConfigItemListMember.ListMemberValueSubList) ? null : listMemberValue.Value, member, list, listMemberValue, this);

                                                Fields.Add(field.Name, field);
						    				}
						    				else
						    				{
						    					// Descriptor items for which the member has no value
						    					// fall back to their default.
						    					ConfigField field = new ConfigField(configItem, GetDefaultValue(configItem), member, list, null, this);

						    					Fields.Add(field.Name, field);
						    				}
                                        }
									}

									break;
								}
							}

							// A list without a member for this ServiceId stops the load with
							// ConfigSubServiceNotFound.
							if (this.FieldsListMember == null)
								throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ConfigSubServiceNotFound);
						}
					}
				}
			}
		}

		/// <summary>
		/// Duplicates the current list member as a new, inactive member. A fresh Config for the
		/// same module with no ConfigItem is loaded from the source, and this instance's values are
		/// handed to its InsertOrUpdate, which creates the member. Modules without sub services, or
		/// without name and Active fields, are skipped.
		/// </summary>
		public void Copy()
		{
			if (this.Module == null)
				return;

			if (!this.Module.SupportsSubServices)
				return;

			if (FieldName == null || FieldActive == null)
				return;

			Config other = new Config(this.Module, this.ConfigType, true);

			Dictionary<string, object> dictValues = new Dictionary<string, object>();
			foreach (KeyValuePair<string, ConfigField> pair in this.Fields)
			{
				// Item groups are copied as their sub-list object rather than a string, which is
				// what ConfigField.UpdateValue accepts for that type.
				if (pair.Value.ValueType == ConfigItemBase.ValueTypes.ItemGroup)
				{
					ConfigItemListMember.ListMemberValueSubList list = pair.Value.ListMemberValue as ConfigItemListMember.ListMemberValueSubList;
					dictValues.Add(pair.Key, list);
				}
				else
				{
					dictValues.Add(pair.Key, pair.Value.Value);
				}
			}

			dictValues[FieldActive.Name] = "0"; // inactive

			string strName = FieldName.Value;
			const int MAX_NAME_LENGTH_TRIMMED = 247;
			// For example, a 300-character name keeps its first 247 characters before it is placed
			// into the copy format string.
			if (strName.Length > MAX_NAME_LENGTH_TRIMMED)
			{
				strName = strName.SafeSubstring(0, MAX_NAME_LENGTH_TRIMMED); //cut name so this copy does not exceed 256 characters with "copy of "!
			}
			dictValues[FieldName.Name] = Resources.StringTable.CONFIG_COPY_FORMAT_STRING.Replace("%NAME%", strName);

			other.InsertOrUpdate(dictValues, true);
		}

		/// <summary>
		/// Sets Active to "1" and saves; routing is updated only when the value actually changes,
		/// so activating an already active item just rewrites the configuration.
		/// </summary>
		public void Activate()
		{
			if (this.Module != null)
			{
				// These two modules are never switched on or off from here.
				if (this.Module.ModuleName == "EventConnectorServer"
					|| this.Module.ModuleName == "WebService")
				{
					return;
				}
			}

			ConfigField cfActive = FieldActive;
			if (cfActive != null)
			{
				bool bActivateConn = cfActive.Value != "1";
				cfActive.UpdateValue("1");
				this.Module.Configuration.Update();

				if (bActivateConn)
				{
					UpdateRoutingForExistingConfigItem(null);
				}
			}
		}

		/// <summary>
		/// Sets Active to "0" and saves without touching routing.
		/// </summary>
		public void Deactivate()
		{
			if (this.Module != null)
			{
				if (this.Module.ModuleName == "EventConnectorServer"
					|| this.Module.ModuleName == "WebService")
				{
					return;
				}
			}

			ConfigField cfActive = FieldActive;
			if (cfActive != null)
			{
				cfActive.UpdateValue("0");
				this.Module.Configuration.Update();
			}
		}

		/// <summary>
		/// Removes the current list member. External modules lose their routes first, and then
		/// Fields is reloaded. The connector server module removes the connector's event provider
		/// and template and marks the configuration item deleted; other modules drop the member
		/// from its list and save.
		/// </summary>
		public void Delete()
		{
			if (this.Module == null)
				return;

			if (!this.Module.SupportsSubServices)
				return;

			if (this.Module.ModuleName == "WebService")
			{
				return;
			}

			// Remove routing
			if (this.Module.ConfigurationType == ConfigurationTypes.External)
			{
				RoutingManager rm = new RoutingManager();
				rm.DeleteRoutesForModuleService(this.ConfigItem);
			}

			// Required to update ItemList.MemberValues after routing has been deleted
			SetFields(ConfigType, true);

			if (this.Module.ModuleName == "EventConnectorServer")
			{
				if (this.ConfigItem != null)
				{
					// A provider missing here may only be absent from the cache, so providers are
					// refreshed once and looked up again.
					EventProvider eventProvider = EventProviderManager.GetEventProviderByName(this.ConfigItem.Name, false);
					if (eventProvider == null)
					{
						EventProviderManager.RefreshEventProviders(true);
						eventProvider = EventProviderManager.GetEventProviderByName(this.ConfigItem.Name, false);
					}

					if (eventProvider != null)
					{
						int nEventProviderId = eventProvider.ID;

						ConfigSDKTemplate.DeleteConnectorTemplate(eventProvider.ID);

						EventProviderManager.RefreshEventProvider(eventProvider.ID);

						// If the connector template could not be removed, the configuration item must not be deleted,
						// otherwise the list would keep a connector without sub service which fails in routing.
						// So a ModuleConfigurationException stops the deletion and leaves everything in the list.

						// get provider again
						eventProvider = EventProviderManager.GetEventProviderByName(this.ConfigItem.Name, false);
						if(eventProvider != null)
                        {
							throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.SOAPTemplateNotDeleted);
                        }
						else
                        {
							// ConfigItemId must have a value here; reading .Value on an empty one
							// throws InvalidOperationException.
							ModuleConfigurationItem config = ModuleDataManager.GetModuleConfigurationItem(this.ConfigItem.ConfigItemId.Value);
							if (config != null)
								// connector can be deleted => mark to be deleted
								ModuleDataManager.DeleteModuleConfigurationItem(config.ID); // marked as deleted - will be deleted by ECS

							EventProviderManager.RefreshEventProvider(nEventProviderId);
						}
					}
					else
					{
						// connector provider has been deleted - remove config item
						ModuleDataManager.DeleteModuleConfigurationItem(this.ConfigItem.ConfigItemId.Value); // marked as deleted - will be deleted by ECS
						EventProviderManager.RefreshEventProviders(true);
					}
				}
			}
			else
			{
				if (this.FieldsListMember != null)
				{
					// Members is keyed by member ID; when no member matched during loading,
					// nothing is removed or saved.
					this.FieldsList.Members.Remove(this.FieldsListMember.ID);
					this.Module.Configuration.Update();
				}
			}
		}

		/// <summary>
		/// Writes and refreshes the configuration by default.
		/// </summary>
		public void InsertOrUpdate(Dictionary<string, object> dictValues)
		{
			InsertOrUpdate(dictValues, true);
		}

		/// <summary>
		/// Applies dictValues to Fields, persists them, and updates routing and policies. When this
		/// Config stands for a new sub-service member, the member is created first. After a rename
		/// of certain provider types, policies are updated. A newly inserted item is reloaded by
		/// its name, so later calls work on the stored member.
		/// </summary>
		public void InsertOrUpdate(Dictionary<string, object> dictValues, bool bUpdateConfigAndRefresh, TimeSpan? requestTimeout = null, TimeSpan? updateTimeout = null)
		{
			ConfigItemListMember configItemListMemberToDelete = null;

			string oldName = null;
			if (ConfigItem != null)
				oldName = ConfigItem.Name;

			// insert/update config item
			if (this.Module.SupportsSubServices && this.ConfigType == ConfigTypes.GlobalOrListMember && this.ConfigItem == null)
			{
				if (this.FieldsList == null)
					throw new ModuleConfigurationException(ModuleConfigurationException.ConfigExceptionTypes.ConfigListNullForSubService);

				// Always refresh ItemList with new configuration
				ConfigItemList itemList = this.Module.Configuration.GetConfigItemList(FieldsList.Name);


				// FieldsList is swapped for the list instance the configuration currently holds,
				// so the new member joins that list rather than one loaded earlier.
				if (!object.ReferenceEquals(itemList, FieldsList))
				{
					FieldsList = itemList;
				}

				// set config to new object
				configItemListMemberToDelete = FieldsListMember = new ConfigItemListMember(FieldsList);

				// create a temporary service id
				if (FieldsList.Members.ContainsKey(-1))
					FieldsList.Members[-1] = FieldsListMember;
				else
					FieldsList.Members.Add(-1, FieldsListMember);

				// define list and list member for all fields
				foreach (ConfigField field in Fields.Values)
				{
					// The new member is stored under the temporary key -1, overwriting any earlier
					// pending one, and is kept in configItemListMemberToDelete to mark this call
					// as an insert. The fields were built with no member, so they are pointed at
					// it here before UpdateValue stores values.
					field.List = FieldsList;
					field.ListMember = FieldsListMember;
				}
			}

			// Keys without a matching field are ignored; values must be strings, or sub-list
			// objects for item groups, as ConfigField.UpdateValue expects.
			foreach (string strKey in dictValues.Keys)
			{
				object objValue = dictValues[strKey];

				if (Fields.ContainsKey(strKey))
				{
					Fields[strKey].UpdateValue(objValue);
				}
			}

			// determine new name
			string newName = null;
			// The name is read after the updates so it reflects a renamed value; for global
			// configurations newName stays null.
			if (this.FieldsListMember != null && FieldName != null)
			{
				newName = FieldName.Value;

				// if new name has been entered, take it as the config item name		
				// workaround: required for refresh of webservices!
				if (this.ConfigItem != null)
					this.ConfigItem.Name = newName;
			}
			// write configuration
			this.Module.Configuration.Update(bUpdateConfigAndRefresh, requestTimeout, updateTimeout);

			RoutingManager rm = new RoutingManager();
			// Routing applies only to external modules whose member can send messages: a newly
			// inserted member gets routing added if missing, and an existing one has its routes
			// renamed from oldName.
			if (this.Module.ConfigurationType == ConfigurationTypes.External && this.FieldsListMember != null && rm.IsMessageSendingSupportedByConfigListMember(FieldsListMember))
			{
				if (configItemListMemberToDelete != null)
				{
					rm.AddRoutingForServiceIfNoEntryExists(this.Module, configItemListMemberToDelete);
				}
				else
				{
					UpdateRoutingForExistingConfigItem(oldName);
				}
			}

			// update source configuration of service names in policies
			if (oldName != newName)
			{
				// For a new item oldName is null but there is no ConfigItem yet, so nothing is
				// renamed in policies.
				if (this.ConfigItem != null)
				{
					EventProviderInfo provider = this.ConfigItem.Provider;
					if (provider != null)
					{
						if (provider.Type == EventProviderTypes.RSS || provider.Type == EventProviderTypes.Files || provider.Type == EventProviderTypes.SOAP ||
							provider.Type == EventProviderTypes.Database)
						{
							// Failures here are passed to WebDiagnostics and do not undo the
							// configuration already written.
							try
							{
								EventProviderManager.RefreshEventProvider(this.ConfigItem.Provider.ID); // update provider information 
								// ConfigItem is replaced with a freshly loaded object so policies
								// get the current service id and provider.
								this.ConfigItem = ModuleManager.GetModuleServiceByConfigId(this.ConfigItem.ConfigItemId.Value, true); // update config item
								this.ConfigItem.ResetEventProvider(); // update reference to provider object of service
								PolicyManager.UpdateSourceServiceInPolicies(oldName, newName, this.ConfigItem.ServiceId.ToString(), this.ConfigItem.Provider);
							}
							catch (Exception ex)
							{
								WebDiagnostics.Current.HandleException(ex);
							}
						}
					}
				}
			}

			// update items when is new item
			if (this.ConfigItem == null && bUpdateConfigAndRefresh)
			{
				// Only when bUpdateConfigAndRefresh is set is the new service looked up by name;
				// finding it reloads Fields, so this Config now edits the stored member instead of
				// the pending one.
				if (!string.IsNullOrEmpty(newName))
				{
					this.ConfigItem = ModuleManager.GetModuleServiceByName(this.Module.Id, newName, true, true);
					if (this.ConfigItem != null)
						SetFields(this.ConfigType, false);
				}
			}
		}

		/// <summary>
		/// Appends a timestamped line to a fixed log file; any write error is swallowed.
		/// </summary>
		private void Debug(string strMessage)
		{
			try
			{
				using (System.IO.StreamWriter writer = new System.IO.StreamWriter(@"C:\Program Files (x86)\Enterprise Alert\Logs\Webportal\Config.log", true, System.Text.Encoding.UTF8))
				{
					strMessage = string.Format("{0}: {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), strMessage);
					writer.WriteLine(strMessage);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Renames routes from strOldName for the current service and, when the item is active,
		/// adds routing if none exists; Activate passes null as the old name.
		/// </summary>
		private void UpdateRoutingForExistingConfigItem(string strOldName)
		{
			RoutingManager rm = new RoutingManager();
			if (this.Module.ConfigurationType == ConfigurationTypes.External && this.FieldsListMember != null && rm.IsMessageSendingSupportedByConfigListMember(this.FieldsListMember))
			{
				rm.UpdateRoutesForModuleService(this.ConfigItem, strOldName);
				if (this.IsActive)
				{
					rm.AddRoutingForServiceIfNoEntryExists(this.Module, this.FieldsListMember);
				}
			}
		}

		#endregion Methods
	}

	/// <summary>
	/// A single configuration value bound to its definition and, for list items, to the list and
	/// member it is stored in.
	/// </summary>
	public class ConfigField
	{
		#region Fields
		private string m_strValue;

		#endregion Fields

		#region Properties

		public ConfigItemBase ConfigItem { get; internal set; }
		public Config Config { get; internal set; }
		public string Name { get { return ConfigItem.Name; } }
		public string Display { get { return ConfigItem.Display; } }
		/// <summary>
		/// Each flag tests one bit of ApplicableShowFormat, so several can be true at once.
		/// </summary>
		public bool IsReadonly { get { return (ConfigItem.ApplicableShowFormat & WebShowFormat.ShowFormats.ReadOnly) == WebShowFormat.ShowFormats.ReadOnly; } }
		public bool IsPassword { get { return (ConfigItem.ApplicableShowFormat & WebShowFormat.ShowFormats.Password) == WebShowFormat.ShowFormats.Password; } }
		public bool IsMandatory { get { return (ConfigItem.ApplicableShowFormat & WebShowFormat.ShowFormats.Mandatory) == WebShowFormat.ShowFormats.Mandatory; } }
		public bool IsOtherValueAllowed { get { return (ConfigItem.ApplicableShowFormat & WebShowFormat.ShowFormats.AllowOtherValue) == WebShowFormat.ShowFormats.AllowOtherValue; } }
		public bool IsValueInfoFormattingSuppressed { get { return (ConfigItem.ApplicableShowFormat & WebShowFormat.ShowFormats.SuppressValueInfoFormatting) == WebShowFormat.ShowFormats.SuppressValueInfoFormatting; } }

		public ConfigItemListMember ListMember { get; internal set; }
		public ConfigItemList List { get; internal set; }
		public ConfigItemListMember.ListMemberValue ListMemberValue { get; internal set; }

		/// <summary>
		/// Only the constructor and UpdateValue change it, and UpdateValue also writes the value
		/// into the underlying item or member.
		/// </summary>
		public string Value
		{
			get { return this.m_strValue; }
			private set { m_strValue = value; }
		}

		public WebShowFormat.ShowFormats ShowFormat
		{
			get
			{
				return this.ConfigItem.ShowFormat;
			}
		}

		public WebShowFormat[] WebShowFormats
		{
			get
			{
				return this.ConfigItem.WebShowFormats;
			}
		}

		public ConfigItemBase.ValueTypes ValueType
		{
			get
			{
				return this.ConfigItem.ValueType;
			}
		}

		public string[] Values
		{
			get
			{
				return this.ConfigItem.Values;
			}
		}

		public long MinValue
		{
			get
			{
				return this.ConfigItem.MinValue;
			}
		}

		public long MaxValue
		{
			get
			{
				return this.ConfigItem.MaxValue;
			}
		}

		public int Maxlength
		{
			get
			{
				return this.ConfigItem.Maxlength;
			}
		}

		public string DefaultValue
		{
			get
			{
				return this.ConfigItem.DefaultValue;
			}
		}

		public string Description
		{
			get
			{
				return this.ConfigItem.DescriptionWithMarkup;
			}
		}
		#endregion Properties

		#region Methods
		public ConfigField() { }

		public ConfigField(ConfigItemBase configDefinition, string strValue, ConfigItemListMember listMember, ConfigItemList list, ConfigItemListMember.ListMemberValue listMemberValue, Config config)
		{
			this.ConfigItem = configDefinition;
			this.List = list;
			this.ListMember = listMember;
			this.ListMemberValue = listMemberValue;
			this.Value = strValue;
			this.Config = config;
		}

		/// <summary>
		/// Returns the definition's default when it is non-empty, otherwise the given substitute;
		/// it assigns nothing.
		/// </summary>
		private string SetValueFromDefaultValue(string strSubstituteDefaultValue)
		{
			if (!string.IsNullOrEmpty(ConfigItem.DefaultValue))
				return ConfigItem.DefaultValue;

			return strSubstituteDefaultValue;
		}

		/// <summary>
		/// Scalar values are converted with a direct cast, so a non-string object throws
		/// InvalidCastException, even for read-only fields, because the cast happens first.
		/// </summary>
		public void UpdateValue(object objValue)
		{
			if (this.ValueType != ConfigItemBase.ValueTypes.ItemGroup)
			{
				string strValue = null;
				if (objValue != null)
					strValue = (string)objValue;

				if (IsReadonly)
					return;

				// For passwords, an empty value or the one fixed string compared below leaves the
				// stored password unchanged.
				if (IsPassword)
				{
					// No password is sent (field is left blank). Don't save this field
					if (string.IsNullOrEmpty(strValue) || strValue == "B45A534B")
						return;
				}

				if (strValue == null)
					strValue = "";

				switch (this.ConfigItem.ValueType)
				{
					case ConfigItemBase.ValueTypes.String:
                    case ConfigItemBase.ValueTypes.Text:
                    case ConfigItemBase.ValueTypes.File:
                    case ConfigItemBase.ValueTypes.Directory:
						// trim string values	
						strValue = strValue.Trim();
						break;
				}

				// Global items take the value directly and list items go through the member; a
				// field with neither only updates its own Value.
				if (this.ConfigItem is ConfigItemGlobal)
					(this.ConfigItem as ConfigItemGlobal).Value = strValue;
				else if (ListMember != null)
					ListMember.SetValue(ConfigItem.Name, strValue);

				this.Value = strValue;
			}
			else
			{
				if (objValue == null)
					return;

				if (!(objValue is ConfigItemListMember.ListMemberValueSubList))
					return;

				ConfigItemListMember.ListMemberValueSubList list = (ConfigItemListMember.ListMemberValueSubList)objValue;

				// A sub-list is attached only when the member has none under this name; an
				// existing sub-list is left as it is.
				if (this.ListMemberValue == null && this.ListMember != null)
					this.ListMember.MemberValues.Add(this.Name, list);
			}
		}
		#endregion Methods
	}

	/// <summary>
	/// Shared field-name constants; NAME and ACTIVE match the item names Config looks up.
	/// </summary>
	public class ConfigFieldNames
	{
		public const string NC_MEDIA = "NcMedia";
		public const string NC_TYPE = "NcType";
		public const string ES_TYPE = "EsType";
		public const string ITAUTO_TYPE = "ITAutoType";
		public const string WEB_SERVICE_URL = "WebServiceUrl";
		public const string PORTAL_URL = "PortalUrl";
		public const string WEB_SERVICE_PROVIDERS = "WebServiceProviders";
		public const string SDK_UPLOAD = "SdkUpload";
		public const string STATUS = "Status";
		public const string QUEUE_STATUS = "QueueStatus";
		public const string TAGS = "Tags";
		public const string NAME = "Name";
		public const string ACTIVE = "Active";
		public const string TENANT = "Tenant";
		public const string SERVICES = "Services";
		public const string UPDATE_SET_DOWNLOAD = "DownloadUpdateSet";
		public const string WEB_SERVICE_DOWNLOAD_URL = "WebServiceDlURL";
		public const string PARAMETERS = "Parameters";
		public const string PARAM_PATH = "Path";
		public const string PARAM_LAST_VALUE = "LastValue";
	}
}
