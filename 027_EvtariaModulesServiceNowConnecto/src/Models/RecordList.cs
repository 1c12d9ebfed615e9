/*
 * Generic wrapper for a JSON object whose records key holds a list of T; nothing else is read from
 * it.
 */
using System.Collections.Generic;

namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class RecordList<T>
    {
        #region Public Properties

        [Newtonsoft.Json.JsonProperty(propertyName: "records")]
        public List<T> Records { get; set; }

        #endregion Public Properties
    }

    #region Result classes controlling the API actions

    #endregion Result classes controlling the API actions

    #endregion Internal Classes

    #endregion Public Enums
}
