/*
 * Base for incidents that can be changed after creation. It holds the incident's Guid, defines the
 * status enumeration names that subclasses compare against and declares the typed update
 * operations a subclass implements. Each generic ITSM interface member converts its arguments and
 * calls the matching typed abstract method, so callers of either interface reach the same
 * implementation.
 */
using System;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.ConnectorFramework;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement
{
    public abstract class UpdateableIncidentBase : IncidentManagementBase, IWorkItem, Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement.IUpdateableIncident, Evtaria.EnterpriseAlert.Interop.ITSM.IWorkItem
    {
        public delegate IncidentResolutionData IncidentResDataRequiredHandler();
        public abstract event IncidentResDataRequiredHandler OnIncidentResolutionDataRequired;

        protected const string IncidentStatusEnum_Active = "IncidentStatusEnum.Active";
        protected const string IncidentStatusEnum_Active_Pending = "IncidentStatusEnum.Active.Pending";
        protected const string IncidentStatusEnum_Active_Resolved = "IncidentStatusEnum.Resolved";
        protected const string IncidentStatusEnum_Active_Closed = "IncidentStatusEnum.Closed";

        private Guid m_Id = Guid.Empty;
        public Guid Id
        {
            get { return m_Id; }
        }

        public UpdateableIncidentBase(Guid id, DataContext context) : base(context)
        {
            m_Id = id;
        }

        /// <summary>
        /// The string form is resolved to the incident's object once, here, and only that object's
        /// Guid is kept.
        /// </summary>
        public UpdateableIncidentBase(string strId, DataContext context) : base(context)
        {
            // resolves the incident by its string based ID (e.g. "IR2")
            EnterpriseManagementObject emoIncident = GetIncidentById(strId);
            m_Id = emoIncident.Id;
        }

        public abstract void Annotate(Annotation annotation);

        /// <summary>
        /// The as conversion passes null instead of throwing when the argument is not this
        /// library's Annotation type; the same holds for the other converted arguments below.
        /// </summary>
        void Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement.IUpdateableIncident.Annotate(Evtaria.EnterpriseAlert.Interop.ITSM.IAnnotation annotation)
        {
            Annotate(annotation as Annotation);
        }

        public abstract void AssignToAnalyst(string strAnalystName, Annotation annotation);

        void Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement.IUpdateableIncident.AssignToAnalyst(string strAnalystName, Evtaria.EnterpriseAlert.Interop.ITSM.IAnnotation annotation)
        {
            AssignToAnalyst(strAnalystName, annotation as Annotation);
        }

        public abstract void Resolve(ResolutionInformation resolutionInformation, Annotation annotation);

        void Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement.IUpdateableIncident.Resolve(Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement.IResolutionInformation resolutionInformation, Evtaria.EnterpriseAlert.Interop.ITSM.IAnnotation annotation)
        {
            Resolve(resolutionInformation as ResolutionInformation, annotation as Annotation);
        }

        public abstract void SetStatus(Guid guidNewStatus);

        /// <summary>
        /// The status identifier must be a boxed Guid; anything else fails when it is unboxed.
        /// </summary>
        void Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement.IUpdateableIncident.SetStatus(object statusIdentifier)
        {
            SetStatus((Guid)statusIdentifier);
        }
    }
}
