/*
 * Groups one resolution record with one annotation as a plain data holder.
 */
namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public class IncidentResolutionData
    {
        public ResolutionInformation ResolutionInformation { get; set; }
        public Annotation Annotation { get; set; }
    }
}
