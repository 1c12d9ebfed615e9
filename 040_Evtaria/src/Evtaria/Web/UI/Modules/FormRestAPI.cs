/*
 * Configuration form for a REST API event source. It adds a toolbar action that runs client-side
 * script to update parameters, and it points the documentation link field at the configured
 * documentation URL. UpdateParametersFromLastEvent merges the parameters of the API's most recent
 * event into the parameter table. Each table row is a list of strings indexed by column positions
 * from ConfigurationExtensionsRestAPI.
 */
using Evtaria.Common.Definitions;
using Evtaria.DataAccess.EA.RestAPI;
using Evtaria.Models.RestAPI;
using Evtaria.Xml;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Web.UI.Modules
{
	public class FormRestAPI : FormEventSource
	{
		public FormRestAPI(int? nParentId, int? nId) : base(nParentId, nId)
		{
		}

		protected override void SetActions()
		{
			base.SetActions();

			Actions.Add(new FormAction()
			{
				Text = Resources.RestAPI.BUTTON_UPDATE_PARAMETERS,
				Icon = "addparams",
				Action = "m_configManager.actionUpdateParametersFromLastEvent();"
			});
		}
        protected override void SetFields(int? nModuleId, int? nConfigurationId, FieldNameValue[] currentValues)
        {
            base.SetFields(nModuleId, nConfigurationId, currentValues);

            // The link is only set when a field named "APIDocUrl" exists and its options are
            // ControlLinkOptions; otherwise the field is left unchanged.
            var apiDocURLField = Fields.FirstOrDefault(f => f.Name == "APIDocUrl");
            if (apiDocURLField != null)
            {
                var cOptions = apiDocURLField.Options as ControlLinkOptions;
                if (cOptions != null)
                {
                    cOptions.HRef = ConfigurationExtensionsRestAPI.DocumentationURL;
                }
            }
        }
        /// <summary>
        /// Returns the input unchanged when the API has no last event. Only parameters with a
        /// "path" attribute are merged. Rows are matched by path: a matching row gets its
        /// last-value column updated, and any other parameter is appended as a new row. The new
        /// list is a shallow copy, so updates to existing rows also show in the caller's row
        /// objects.
        /// </summary>
        internal override List<ControlTableRowOptions> UpdateParametersFromLastEvent(List<ControlTableRowOptions> rows)
		{
			int posParameterName = ConfigurationExtensionsRestAPI.PositionInListDescriptorOfParameterName;
			int posParameterPath = ConfigurationExtensionsRestAPI.PositionInListDescriptorOfParameterPath;
            int posParameterLastValue = ConfigurationExtensionsRestAPI.PositionInListDescriptorOfParameterLastValue;


			RestAPIClientInfo api = RestAPIDataManager.GetRestAPIClient(Config.FieldsListMember.ID);
			// load API and eventprovider
			int eventProviderId = api.EventProvider.ID;

			// when fields should be fetched from event collection of API the last event is used
			Models.Events.EAEvent lastEvent = api.GetLastEvent();

			if (lastEvent == null) return rows;

			List<ControlTableRowOptions> rowsNew = new List<ControlTableRowOptions>(rows);

			foreach (XmlEventParameter param in lastEvent.ParameterCollection.Where(p => p.Attributes != null && p.Attributes.ContainsKey("path")))
			{
				string paramName = param.Name;
				// Each invalid character is replaced with '_' in the name only; the path keeps the
				// raw parameter name as its fallback.
				foreach (char invalidChar in Evtaria.Common.Definitions.Configuration.CONFIG_PARAM_NAME_INVALID_CHARS)
				{
					paramName = paramName.Replace(invalidChar, '_');
				}

				string paramPath = param.Attributes["path"] ?? param.Name;

                string paramValue = param.Value ?? "";
                // Long values are shortened to 35 characters before being shown as the last value.
                StringFormatter.EnforceTextLength(ref paramValue, 35, true);

                var existingRowOptions = rowsNew.FirstOrDefault(r => r.Values[posParameterPath] == paramPath);
                if (existingRowOptions != null)
                {
                    existingRowOptions.Values[posParameterLastValue] = paramValue;
                }
				else
                {
                    var rowOptions = new ControlTableRowOptions() { Id = "" };
                    // Pads the row with null entries up to the highest column position so that
                    // each index is valid. For example, positions 0, 1 and 3 give four entries,
                    // and entry 2 stays null.
                    rowOptions.Values.AddRange(new string[Math.Max(Math.Max(posParameterName, posParameterPath), posParameterLastValue) + 1]);
                    rowOptions.Values[posParameterName] = paramName;
                    rowOptions.Values[posParameterPath] = paramPath;
                    rowOptions.Values[posParameterLastValue] = paramValue;
                    
                    rowsNew.Add(rowOptions);
                }


            }

            return rowsNew;
		}
	}
}
