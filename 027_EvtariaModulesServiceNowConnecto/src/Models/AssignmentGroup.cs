/*
 * Deserialization shape for an assignment group record: BaseResponseObject supplies sys_id,
 * __status and __error, and this class adds the active flag and the name.
 */
namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class AssignmentGroup : BaseResponseObject
    {
        #region Public Properties

        [Newtonsoft.Json.JsonProperty(propertyName: "active")]
        public bool Active { get; set; }

        [Newtonsoft.Json.JsonProperty(propertyName: "name")]
        public string Name { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
