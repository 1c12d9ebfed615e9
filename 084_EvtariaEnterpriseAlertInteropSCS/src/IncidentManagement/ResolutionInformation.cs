/*
 * Holds who resolved an incident, a description and a classification GUID, with settable
 * properties and three constructors that fill none, two or all three values.
 */
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement
{
	public class ResolutionInformation : IResolutionInformation
	{
		#region IResolutionInformation Members

		public string ResolvedBy { get; set; }

		public string Description { get; set; }

		public Guid ClassificationGUID { get; set; }

		#endregion

		#region Constructors

		public ResolutionInformation()
		{
		}

		/// <summary>
		/// Leaves ClassificationGUID at its default value; callers that need a classification use
		/// the three-argument form or set the property.
		/// </summary>
		public ResolutionInformation(string strResolvedBy, string strDescription)
		{
			ResolvedBy = strResolvedBy;
			Description = strDescription;
		}

		public ResolutionInformation(string strResolvedBy, string strDescription, Guid guidClassificationGUID)
		{
			ResolvedBy = strResolvedBy;
			Description = strDescription;
			ClassificationGUID = guidClassificationGUID;
		} 

		#endregion
	}
}
