/*
 * Defines the task kinds; None, being zero, is the default value.
 */
using System.Xml.Serialization;
using System.Resources;

namespace Evtaria.Modules.ServiceNowConnector
{
    #region Notifications

    public enum TaskTypes
    {
        None,
        CreateIncident
    }
	#endregion
}
