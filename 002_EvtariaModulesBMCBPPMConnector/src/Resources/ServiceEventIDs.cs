/*
 * Names of two date-valued service event fields.
 */
namespace Evtaria.Modules.BMCBPPMConnector.Resources
{
    public class ServiceEventIDs
    {
        public const string LastReportedDate = "LastReportedDate";
        public const string LastModifiedDate = "LastModifiedDate";
    }
}
