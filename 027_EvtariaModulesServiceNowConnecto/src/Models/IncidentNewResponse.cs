/*
 * Reply wrapper for an IncidentNew submission: result rows, an error and a status text, each
 * mapped by property name because none carries a JsonProperty attribute.
 */
using System.Collections.Generic;

namespace Evtaria.Modules.ServiceNowConnector.Models
{
    #region Public Enums

    #region Internal Classes

    internal partial class IncidentNewResponse
    {
        #region Public Properties

        public List<IncidentNewResult> Result { get; set; }

        public InvalidRequestError Error { get; set; }

        public string StatusResult { get; set; }

        #endregion Public Properties
    }

    #endregion Internal Classes

    #endregion Public Enums
}
