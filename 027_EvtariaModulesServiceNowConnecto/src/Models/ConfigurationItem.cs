/*
 * Configuration item record that adds only its name to the sys_id, __status and __error fields of
 * BaseResponseObject.
 */
namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class ConfigurationItem : BaseResponseObject
    {
        #region Public Properties

        [Newtonsoft.Json.JsonProperty(propertyName: "name")]
        public string Name { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
