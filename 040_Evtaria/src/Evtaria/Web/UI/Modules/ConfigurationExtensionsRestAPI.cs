/*
 * Maps REST API clients to and from the configuration lists that the web UI edits, and folds the
 * outbound webhook (External Sender) settings into that same form. A culture-keyed, cached
 * descriptor defines the columns of the services list and of its "Parameters" sublist.
 * AddOutboundWebhookConfigDescriptor splices the webhook descriptor's fields into the REST API
 * descriptor. ToConfigItemListMember then fills one list row from a client, its last event and its
 * matching webhook row, and Update writes an edited row back to the client and to the webhook
 * list. The webhook rows and the client are matched on ServiceId against OutboundWebhookServiceID.
 */
using Evtaria.Common;
using Evtaria.Common.Definitions;
using Evtaria.Configuration;
using Evtaria.Configuration.Items;
using Evtaria.Models.Events;
using Evtaria.Models.RestAPI;
using Evtaria.Modules;
using Evtaria.Web.UI.Policies;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Web.UI.Modules
{

	public static class ConfigurationExtensionsRestAPI
	{
		/// <summary>
		/// Webhook fields that belong to the webhook row itself, so they are neither shown on the
		/// REST API form nor copied between the two rows in either direction.
		/// </summary>
		private static readonly string[] OUTBOUND_WEBHOOK_PARAMS_TO_SKIP = new string[] { "Name", "Active", "Status", "QueueStatus" };
		/// <summary>
		/// Cached descriptor, rebuilt on demand; _LastDescriptorLanguage records the UI culture
		/// name it was built for.
		/// </summary>
		private static Dictionary<string, ConfigItemBase> _XmlListDescriptor = null;
		private static string _LastDescriptorLanguage = null;

		public static Dictionary<string, ConfigItemBase> XmlListDescriptor
		{
			get
			{
				// Display texts are read while the descriptor is built, so a change of the current
				// UI culture (for example from "en-US" to "de-DE") forces a rebuild instead of
				// reusing texts in the old language.
				if (_XmlListDescriptor == null ||
					_LastDescriptorLanguage != System.Threading.Thread.CurrentThread.CurrentUICulture.Name)
				{
					_XmlListDescriptor = CreateListDescriptor();
				}

				_LastDescriptorLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;

				return _XmlListDescriptor;
			}
		}

		/// <summary>
		/// The order of these Add calls sets the order of the descriptor's entries: Active, Name,
		/// APIKey, APIDocUrl, OutboundWebhookStatus, OutboundWebhookSources, then Parameters.
		/// AddOutboundWebhookConfigDescriptor inserts at index 4 based on this order.
		/// </summary>
		private static Dictionary<string, ConfigItemBase> CreateListDescriptor()
		{
			Dictionary<string, ConfigItemBase> xmlListDescriptor = new Dictionary<string, ConfigItemBase>();

			xmlListDescriptor.Add(
				"Active",
				Resources.RestAPI.PARAM_Active_DISPLAY,
				Resources.RestAPI.PARAM_Active_DESCRIPTION,
				ConfigItemBase.ValueTypes.vt_short	// distinguish how to save the new element (1/0 vs. true/false)
			);

			xmlListDescriptor.Add(
				"Name",
				Resources.RestAPI.PARAM_Name_DISPLAY,
				Resources.RestAPI.PARAM_Name_DESCRIPTION,
				ConfigItemBase.ValueTypes.String
			);

			xmlListDescriptor.Add(
				"APIKey",
				Resources.RestAPI.PARAM_APIKey_DISPLAY,
				Resources.RestAPI.PARAM_APIKey_DESCRIPTION,
				ConfigItemBase.ValueTypes.vt_button_api_key,
				WebShowFormat.ShowFormats.AfterInsert
			);

			// The default value is DocumentationURL as evaluated now, so the link only changes
			// when the descriptor is rebuilt, which happens on a culture change.
			xmlListDescriptor.Add(
				"APIDocUrl",
				"",
				"",
				ConfigItemBase.ValueTypes.URL,
				WebShowFormat.ShowFormats.Edit,
				DocumentationURL
			).Attributes["LinkName"] = Resources.RestAPI.PARAM_DocUrl_LinkName;

			// External Sender status
			xmlListDescriptor.Add(
				"OutboundWebhookStatus",
				Resources.RestAPI.PARAM_OutboundWebhookStatus_DISPLAY,
				Resources.RestAPI.PARAM_OutboundWebhookStatus_DESCRIPTION,
				ConfigItemBase.ValueTypes.String,
				WebShowFormat.ShowFormats.Edit,
				Resources.RestAPI.STATUS_INACTIVE
			);

			// Source field for JavaScript
			ConfigItemBase sourcesField = xmlListDescriptor.Add(
				"OutboundWebhookSources",
				Resources.RestAPI.PARAM_OutboundWebhookSources_DISPLAY,
				Resources.RestAPI.PARAM_OutboundWebhookSources_DESCRIPTION,
				ConfigItemBase.ValueTypes.String,
				WebShowFormat.ShowFormats.Unvisible
			);
			// Hidden by default and shown in edit form only while OutboundWebhookEnabled holds
			// "1"; that field is not defined here but is inserted by
			// AddOutboundWebhookConfigDescriptor.
			sourcesField.WebShowFormats = new WebShowFormat[]
			{
				new WebShowFormat(
					WebShowFormat.ShowFormats.Edit,
					new List<WebShowDependency[]>() { new WebShowDependency[] { new WebShowDependencyParamValue("OutboundWebhookEnabled", "1") } }
				)
			};

			// Columns of the per-client "Parameters" sublist; the Position* properties below
			// return indexes into this descriptor.
			Dictionary<string, ConfigItemBase> parametersListDescriptor = new Dictionary<string, ConfigItemBase>();

			parametersListDescriptor.Add(
				"Name",
				Resources.RestAPI.PARAM_Parameters_Name_DISPLAY,
				Resources.RestAPI.PARAM_Parameters_Name_DESCRIPTION,
				ConfigItemBase.ValueTypes.String
			).Size = 200;

			parametersListDescriptor.Add(
				"Path",
				Resources.RestAPI.PARAM_Parameters_Path_DISPLAY,
				Resources.RestAPI.PARAM_Parameters_Path_DESCRIPTION,
				ConfigItemBase.ValueTypes.String
			).Size = 275;

			parametersListDescriptor.Add(
				"LastValue",
				Resources.RestAPI.PARAM_Parameters_LastValue_DISPLAY,
				Resources.RestAPI.PARAM_Parameters_LastValue_DESCRIPTION,
				ConfigItemBase.ValueTypes.String,
				WebShowFormat.ShowFormats.Edit
			).Size = 195;

			parametersListDescriptor.Add(
				"IsExternalID",
				Resources.RestAPI.PARAM_Parameters_IsExternalID_DISPLAY,
				Resources.RestAPI.PARAM_Parameters_IsExternalID_DESCRIPTION,
				ConfigItemBase.ValueTypes.vt_short,
				WebShowFormat.ShowFormats.ExtraData
			).Size = 62; // column width...

			xmlListDescriptor.AddSubList(
				"Parameters",
				Resources.RestAPI.PARAM_Parameters_DISPLAY,
				Resources.RestAPI.PARAM_Parameters_DESCRIPTION,
				parametersListDescriptor
			);

			return xmlListDescriptor;
		}

		public static ConfigItemList CreateConfigList()
		{
			// Every call builds a new list, but all of them share the cached descriptor dictionary
			// rather than a copy of it.
			ConfigItemList configList = new ConfigItemList(false)
			{
				Name = "Services",
				Display = "Services",
				ListDescriptor = XmlListDescriptor
			};

			return configList;
		}

		/// <summary>
		/// Returns the newest event of the client's event provider, or null when the client or
		/// provider is null or the provider ID is not positive. Any exception from the lookup is
		/// handed to WebDiagnostics, and the method then also returns null.
		/// </summary>
		public static EAEvent GetLastEvent(this RestAPIClientInfo apiClient)
		{
			try
			{
				if (apiClient?.EventProvider != null && apiClient?.EventProvider.ID > 0)
				{
					return EventProviderManager.GetLastEvent(apiClient.EventProvider.ID, apiClient.EventProvider.Type);
				}
			}
			catch (Exception ex)
			{
				WebDiagnostics.Current.HandleException(ex);
			}

			return null;
		}

		/// <summary>
		/// Create the list descriptor to be able to display the parameter values from Webhook service (External Sender) for both, which means both with parameters:
		/// i.e. OutboundWebhookStatus, OutboundWebhookSources + values of the rest config list descriptor 
		/// </summary>
		/// <param name="restApiServicesList">the instance of rest api or telegram service list.</param>
		/// <param name="webHookServicesList">the instance of webhook service list.</param>
		public static void AddOutboundWebhookConfigDescriptor(this ConfigItemList restApiServicesList, ConfigItemList webHookServicesList)
		{
			if (webHookServicesList == null)
			{
				return;
			}

			// The descriptor is flattened to a list so that items can be inserted at a position
			// and then turned back into a dictionary.
			List<ConfigItemBase> configItems = restApiServicesList.ListDescriptor
				.Select(kv => kv.Value)
				.ToList();

			// Should not be  empty. Just in case to not break the following logic
			if (configItems.Any())
			{
				// With the base descriptor, indexes 0 to 3 are Active, Name, APIKey and APIDocUrl.
				// OutboundWebhookEnabled lands at 4, the copied webhook fields follow at 5, 6 and
				// so on, and OutboundWebhookStatus is pushed behind them.
				int posToInsertAt = 4; // i.e. between "APIDocUrl" and "OutboundWebhookStatus" items

				// Outbound Webhooks Status param
				ConfigItemBase outboundWebhookEnabled = new ConfigItemBase()
				{
					Name = "OutboundWebhookEnabled",
					Display = Resources.RestAPI.PARAM_OutboundWebhookEnabled_DISPLAY,
					Description = Resources.RestAPI.PARAM_OutboundWebhookEnabled_DESCRIPTION,
					DescriptionWithMarkup = Resources.RestAPI.PARAM_OutboundWebhookEnabled_DESCRIPTION,
					ValueType = ConfigItemBase.ValueTypes.vt_short,
					ShowFormat = WebShowFormat.ShowFormats.Always,
					DefaultValue = "0"
				};
				configItems.Insert(posToInsertAt++, outboundWebhookEnabled);

				// Each remaining webhook field is cloned from its XML definition and hidden by
				// default. It is shown with its own original ShowFormat only while
				// OutboundWebhookEnabled is "1", so the webhook descriptor itself stays unchanged.
				foreach (ConfigItemBase param in webHookServicesList.ListDescriptor.Values)
				{
					if (!OUTBOUND_WEBHOOK_PARAMS_TO_SKIP.Contains(param.Name))
					{
						ConfigItemBase outboundWebhookParam = new ConfigItemBase();
						outboundWebhookParam.Parse(param.XmlElementParam);
						outboundWebhookParam.ShowFormat = WebShowFormat.ShowFormats.Unvisible;
						outboundWebhookParam.WebShowFormats = new WebShowFormat[]
							{
								new WebShowFormat(
									param.ShowFormat,
									new List<WebShowDependency[]>() { new WebShowDependency[] { new WebShowDependencyParamValue("OutboundWebhookEnabled", "1") } }
								)
							};

						configItems.Insert(posToInsertAt++, outboundWebhookParam);
					}
				}

				// Convert configs back from list to dictionary
				restApiServicesList.ListDescriptor = configItems.ToDictionary(param => param.Name, param => param);
			}
		}

		/// <summary>
		/// Parse from API Client to config object, this will further use to create the xml representation of the API client
		/// </summary>
		/// <param name="apiClient">the instance of the api client.</param>
		/// <param name="configList">the instance of the config list.</param>
		/// <param name="outboundWebhooksConfigList">the instance of the webhook config list. could be null for e.g. RestApi service only views.</param>
		/// <returns>the config list member of the api client.</returns>
		public static ConfigItemListMember ToConfigItemListMember(this RestAPIClientInfo apiClient, ConfigItemList configList, ConfigItemList outboundWebhooksConfigList)
		{
			// The parameter columns come from the cached descriptor, not from configList, so they
			// stay the same whether or not webhook fields were spliced into configList.
			Dictionary<string, ConfigItemBase> parametersListDescriptor = XmlListDescriptor["Parameters"].ListDescriptor;
			ConfigItemListMember configItemListMember = new ConfigItemListMember(configList)
			{
				ID = apiClient.ID,
				ServiceId = apiClient.ServiceID
			};
			configItemListMember.SetMemberValue("Active", apiClient.Active);
			configItemListMember.SetMemberValue("Name", apiClient.Name);
			configItemListMember.SetMemberValue("APIKey", apiClient.APIKey);
			// Options and flags
			configItemListMember.SetMemberValue("OutboundWebhookEnabled", apiClient.Options.HasFlag(RestAPIClientOptions.OutboundWebHookEnabled));

			// Web Hook service (External Sender) fields population
			ConfigItemListMember webHookConfigItemListMember = apiClient.OutboundWebhookServiceID.HasValue
																? outboundWebhooksConfigList?.Members.Values
																	.FirstOrDefault(m => m.ServiceId == apiClient.OutboundWebhookServiceID.Value)
																: null;
			// Entering this branch means outboundWebhooksConfigList was non-null, because the
			// member was found in it; the Attributes access below relies on that.
			if (webHookConfigItemListMember != null)
			{
				foreach (KeyValuePair<string, ConfigItemListMember.ListMemberValue> memberValue in webHookConfigItemListMember.MemberValues)
				{
					if (!OUTBOUND_WEBHOOK_PARAMS_TO_SKIP.Contains(memberValue.Key))
					{
						// Copies every webhook value except the skipped fields into this row,
						// under the same keys that AddOutboundWebhookConfigDescriptor inserted
						// into the descriptor.
						configItemListMember.MemberValues[memberValue.Key] = memberValue.Value;
					}
				}

				var status = webHookConfigItemListMember.GetMemberValue("Status"); // to fill "OutboundWebhookStatus" field
				configItemListMember.SetValue("OutboundWebhookStatus", status ?? string.Empty);

				if (apiClient.Options.HasFlag(RestAPIClientOptions.OutboundWebHookEnabled)) // to populate the "OutboundWebhookSources" field.
				{
					string baseDir = outboundWebhooksConfigList.Attributes["BaseDirectory"];
					if (!string.IsNullOrEmpty(baseDir))
					{
						// For example, a base directory "C:\hooks" and a webhook row named
						// "Orders" give "C:\hooks\Orders\Main.js". Update sets the row's Name to
						// the client name.
						string sources = System.IO.Path.Combine(baseDir, webHookConfigItemListMember.GetMemberValue("Name"), "Main.js"); // same logic as in the webHook.js
						configItemListMember.SetValue("OutboundWebhookSources", sources);
					}
				}
			}
			else
			{
				// Without a matching webhook row (no service ID, no webhook list, or no member
				// with that ServiceId), the status shows as inactive and the sources field stays
				// unset.
				configItemListMember.SetValue("OutboundWebhookStatus", Resources.RestAPI.STATUS_INACTIVE);
			}

			ConfigItemList parametersList = new ConfigItemList(true)
			{
				Name = "Parameters",
				Display = Resources.RestAPI.PARAM_Parameters_DISPLAY,
				Description = Resources.RestAPI.PARAM_Parameters_DESCRIPTION,
				ListDescriptor = parametersListDescriptor
			};
			// The last event is fetched once and shared by all parameter rows; when it is null,
			// every LastValue stays empty.
			EAEvent lastEvent = apiClient.GetLastEvent();
			foreach (var param in apiClient.EventParameters)
			{
				string lastValue = string.Empty;
				if (lastEvent != null)
				{
					var xmlParam = lastEvent.ParameterCollection[param.Name];
					if (xmlParam == null) // try to find by path value too, since the param name might be changed
					{
						xmlParam = lastEvent.ParameterCollection.FirstOrDefault(p => p.Attributes?["path"] == param.Path);
					}
					lastValue = xmlParam?.Value ?? string.Empty;
				}
				// The value shown in the LastValue column is passed through EnforceTextLength with
				// a limit of 35.
				StringFormatter.EnforceTextLength(ref lastValue, 35, true);
				ConfigItemListMember configMember = new ConfigItemListMember(parametersList)
				{
					ID = param.ID
				};
				configMember.SetMemberValue("Path", param.Path);
				// The Name column shows the display name when there is one. Update writes this
				// column back as DisplayName and derives Name from it.
				configMember.SetMemberValue("Name", string.IsNullOrEmpty(param.DisplayName) ? param.Name : param.DisplayName);
				configMember.SetMemberValue("LastValue", lastValue);
				// The IsExternalID flag is reduced to 1 or 0, matching the vt_short column type.
				configMember.SetMemberValue("IsExternalID", ((int)param.Options & (int)RestAPIEventParameterOptions.IsExternalID) > 0 ? 1 : 0);
				parametersList.Members.Add(configMember.ID, configMember);
			}
			configItemListMember.SetMemberSublist(parametersList);

			return configItemListMember;
		}

		public static void Update(this RestAPIClientInfo apiClient, ConfigItemListMember configItemListMember, ConfigItemList outboundWebhooksConfigList)
		{
			apiClient.Active = configItemListMember.GetMemberValueBool("Active");
			apiClient.Name = configItemListMember.GetMemberValue("Name");
			apiClient.APIKey = configItemListMember.GetMemberValue("APIKey");

			// Health follows only the Active flag. The English and German descriptions are both
			// stored, whatever the current UI culture is, and ErrorCode is reset.
			var status = apiClient.Active ? ServiceHealths.OK : ServiceHealths.Inactive;
			apiClient.StatusCode = (int)status;
			apiClient.Status = status.ToString();
			apiClient.StatusDescription = apiClient.Active ? LanguageDisplayManager.GetResourceString(Resources.RestAPI.ResourceManager, "STATUS_OK", TextLanguages.English) : LanguageDisplayManager.GetResourceString(Resources.RestAPI.ResourceManager, "STATUS_INACTIVE", TextLanguages.English);
			apiClient.StatusDescriptionDE = apiClient.Active ? LanguageDisplayManager.GetResourceString(Resources.RestAPI.ResourceManager, "STATUS_OK", TextLanguages.German) : LanguageDisplayManager.GetResourceString(Resources.RestAPI.ResourceManager, "STATUS_INACTIVE", TextLanguages.German);
			apiClient.LastStatusUpdate = DateTime.UtcNow;
			apiClient.ErrorCode = 0;

			var parametersList = configItemListMember.GetMemberSublist("Parameters");

			// The parameter list is rebuilt from scratch each time, so any parameter missing from
			// the edited sublist is dropped. The IDs are carried over from the sublist members.
			if (apiClient.EventParameters == null)
			{
				apiClient.EventParameters = new List<RestAPIEventParameterInfo>(); // edge case
			}
			else
			{
				apiClient.EventParameters.Clear();
			}

			foreach (var parameter in parametersList.Members.Values)
			{
				string displayName = parameter.GetMemberValue("Name");
				string path = parameter.GetMemberValue("Path");
				// Paths get a JSONPath root, for example "customer.id" becomes "$.customer.id",
				// while "$.customer.id" is left as it is.
				if (!path.StartsWith("$."))
				{
					path = $"$.{path}";
				}

				string eventParameterName = displayName; // workflow will break if there's a parameter name with specialsymbols, so cleaning it
				// Replaces each of ( ) \ " and ' with an underscore, for example "Price (EUR)"
				// becomes "Price _EUR_". DisplayName keeps the original text.
				foreach (char spcChar in "()\\\"'")
				{
					eventParameterName = eventParameterName.Replace(spcChar, '_');
				}

				var newEventParam = new RestAPIEventParameterInfo
				{
					ID = parameter.ID,
					Name = eventParameterName,
					DisplayName = displayName,
					Path = path
				};

				if (parameter.GetMemberValueBool("IsExternalID"))
				{
					newEventParam.Options |= RestAPIEventParameterOptions.IsExternalID;
				}

				apiClient.EventParameters.Add(newEventParam);
			}
			// add OutboundWebhook services processing
			bool outboundWebhookEnabled = configItemListMember.GetMemberValueBool("OutboundWebhookEnabled");
			// The flag is cleared explicitly when the option is off, so a previously enabled
			// client is disabled by the edit.
			if (outboundWebhookEnabled)
			{
				apiClient.Options |= RestAPIClientOptions.OutboundWebHookEnabled;
			}
			else
			{
				// remove flag
				apiClient.Options &= ~RestAPIClientOptions.OutboundWebHookEnabled;
			}

			if (outboundWebhooksConfigList != null)
			{
				// Looks up the webhook row by the client's OutboundWebhookServiceID, the same
				// lookup that ToConfigItemListMember uses.
				ConfigItemListMember webHookConfigItemListMember = apiClient.OutboundWebhookServiceID.HasValue ?
																	outboundWebhooksConfigList.Members.Values
																		.FirstOrDefault(m => m.ServiceId == apiClient.OutboundWebhookServiceID.Value) :
																			null;

				// Create a new record for External Sender - RestAPI Outbound Webhook configuration if it is not exists, but Outbound Webhook feature enabled.
				if (webHookConfigItemListMember == null && outboundWebhookEnabled)
				{
					// A new webhook row is created only when none exists and the feature is being
					// enabled; a client that never enabled it gets no row. A missing service ID is
					// created here, so the Value read further down is set whenever a row exists.
					webHookConfigItemListMember = new ConfigItemListMember(outboundWebhooksConfigList);
					// Controlled in ConfigurationManager The id we set, the id that will be saved in config, DB is different
					outboundWebhooksConfigList.Members.Add(-1, webHookConfigItemListMember);

					if (!apiClient.OutboundWebhookServiceID.HasValue) // Create unique identifier for the service
					{
						apiClient.OutboundWebhookServiceID = Guid.NewGuid();
					}
				}

				if (webHookConfigItemListMember != null)
				{
					webHookConfigItemListMember.ServiceId = apiClient.OutboundWebhookServiceID.Value;
					// The webhook row is active only when the client is active and the feature is
					// enabled. A disabled feature therefore keeps the existing row but turns it
					// off.
					webHookConfigItemListMember.SetValue("Active", (apiClient.Active && outboundWebhookEnabled) ? "1" : "0");
					webHookConfigItemListMember.SetValue("Name", apiClient.Name);

					// Copies back only the fields that the webhook descriptor defines and that the
					// edited row holds, which reverses the copy made in ToConfigItemListMember.
					foreach (var configParam in outboundWebhooksConfigList.ListDescriptor.Values)
					{
						if (!OUTBOUND_WEBHOOK_PARAMS_TO_SKIP.Contains(configParam.Name) &&
							configItemListMember.MemberValues.TryGetValue(configParam.Name, out ConfigItemListMember.ListMemberValue listMemberValue))
						{
							webHookConfigItemListMember.SetValue(configParam.Name, listMemberValue.Value);
						}
					}
				}
			}
		}

		public static string DocumentationURL
		{
			get
			{
				// Appends the documentation path to the REST API base URL returned by
				// PublicDNSManager.
				return PublicDNSManager.EnsureRestAPIUrl() + "/docs/ui/index";
			}
		}


		#region Temporary compatibility code

		/// <summary>
		/// Returns the enumeration index of the "Name" column in the Parameters descriptor, which
		/// is 0 with the current descriptor. If the column is absent, it returns the column count
		/// (4).
		/// </summary>
		public static int PositionInListDescriptorOfParameterName
		{
			get
			{
				Dictionary<string, ConfigItemBase> _ParametersListDescriptor = XmlListDescriptor["Parameters"].ListDescriptor;
				int i = 0;
				foreach (ConfigItemBase pValue in _ParametersListDescriptor.Values)
				{
					if (pValue.Name == "Name") return i;
					i++;
				}
				return i;
			}
		}

		/// <summary>
		/// Same search for the "Path" column, which is 1 with the current descriptor; it returns
		/// the column count if the column is absent.
		/// </summary>
		public static int PositionInListDescriptorOfParameterPath
		{
			get
			{
				Dictionary<string, ConfigItemBase> _ParametersListDescriptor = XmlListDescriptor["Parameters"].ListDescriptor;
				int i = 0;
				foreach (ConfigItemBase pValue in _ParametersListDescriptor.Values)
				{
					if (pValue.Name == "Path") return i;
					i++;
				}
				return i;
			}
		}

		/// <summary>
		/// Same search for the "LastValue" column, which is 2 with the current descriptor; it
		/// returns the column count if the column is absent.
		/// </summary>
		public static int PositionInListDescriptorOfParameterLastValue
		{
			get
			{
				Dictionary<string, ConfigItemBase> _ParametersListDescriptor = XmlListDescriptor["Parameters"].ListDescriptor;
				int i = 0;
				foreach (ConfigItemBase pValue in _ParametersListDescriptor.Values)
				{
					if (pValue.Name == "LastValue") return i;
					i++;
				}
				return i;
			}
		}

		#endregion
	}
}
