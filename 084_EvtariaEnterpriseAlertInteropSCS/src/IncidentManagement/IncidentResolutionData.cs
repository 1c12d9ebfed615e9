/*
 * Pairs a resolution record with an annotation; both properties stay null until a caller sets
 * them.
 */
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement
{
	public class IncidentResolutionData
	{
		#region Properties

		public ResolutionInformation ResolutionInformation { get; set; }
		public Annotation Annotation { get; set; }
		#endregion
	}
}
