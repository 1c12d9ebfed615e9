/*
 * Plain data holder for who resolved an incident, a description and a classification id, exposed
 * through IResolutionInformation.
 */
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public class ResolutionInformation: IResolutionInformation
    {

        public string ResolvedBy { get; set; }
        public string Description { get; set; }
        public Guid ClassificationGUID { get; set; }

        public ResolutionInformation()
        {
        }

        /// <summary>
        /// ClassificationGUID is not set here. Only the three-argument constructor assigns it.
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
    }
}
