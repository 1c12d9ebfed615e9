/*
 * ServiceNow user record: the sys_id, __status and __error from BaseResponseObject, plus the
 * active flag, user_name read into UserName, and the display name.
 */
namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class User : BaseResponseObject
    {
        #region Public Properties

        [Newtonsoft.Json.JsonProperty(propertyName: "active")]
        public bool Active { get; set; }

        [Newtonsoft.Json.JsonProperty(propertyName: "user_name")]
        public string UserName { get; set; }

        [Newtonsoft.Json.JsonProperty(propertyName: "name")]
        public string Name { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
