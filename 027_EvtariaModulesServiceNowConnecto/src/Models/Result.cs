/*
 * Generic wrapper for a reply whose result key holds a single T, read into ResultReturned.
 */
namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class Result<T>
    {
        #region Public Properties

        [Newtonsoft.Json.JsonProperty(propertyName: "result")]
        public T ResultReturned { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
