/*
 * Holds the Guid of one incident and maps the IUpdateableIncident members onto abstract methods
 * typed with this framework's Annotation, ResolutionInformation and Guid status. An instance is
 * built either from a Guid directly or from a string ID that is resolved through GetIncidentById
 * in the constructor. Subclasses implement the actual annotate, assign, resolve and status changes
 * and the resolution-data event.
 */
using System;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using  Evtaria.EnterpriseAlert.Interop.ITSM;
using Annotation = Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement.Annotation;
using ResolutionInformation = Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement.ResolutionInformation;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public abstract class UpdateableIncidentBase : IncidentManagementBase, IWorkItem, IUpdateableIncident
    {
        protected const string IncidentStatusEnum_Active = "IncidentStatusEnum.Active";
        protected const string IncidentStatusEnum_Active_Pending = "IncidentStatusEnum.Active.Pending";
        /// <summary>
        /// The Resolved and Closed values are not nested under Active, even though their constant
        /// names suggest so.
        /// </summary>
        protected const string IncidentStatusEnum_Active_Resolved = "IncidentStatusEnum.Resolved";
        protected const string IncidentStatusEnum_Active_Closed = "IncidentStatusEnum.Closed";

        public delegate IncidentResolutionData IncidentResDataRequiredHandler();

        /// <summary>
        /// Declared abstract, so each subclass supplies the event's storage and decides when to ask
        /// for resolution data.
        /// </summary>
        public abstract event IncidentResDataRequiredHandler OnIncidentResolutionDataRequired;

        /// <summary>
        /// Read-only after construction; it is Guid.Empty only when an empty Guid is passed in.
        /// </summary>
        private Guid m_Id = Guid.Empty;
        public Guid Id
        {
            get { return m_Id; }
        }

        public UpdateableIncidentBase(Guid id, DataContext context)
            :base(context)
        {
            m_Id = id;
        }

        public UpdateableIncidentBase(string strId, DataContext context)
            : base(context)
        {
            // The lookup runs during construction; if GetIncidentById returns null, reading Id
            // throws.
            var incident = GetIncidentById(strId);
            m_Id = incident.Id;
        }

        #region IUpdateableIncident

        /// <summary>
        /// The "as" casts turn an annotation or resolution object from another implementation into
        /// null instead of throwing, so the abstract methods must cope with null arguments.
        /// </summary>
        void IUpdateableIncident.Annotate(IAnnotation annotation)
        {
            Annotate(annotation as Annotation);
        }

        void IUpdateableIncident.AssignToAnalyst(string strAnalystName, IAnnotation annotation)
        {
            AssignToAnalyst(strAnalystName, annotation as Annotation);
        }

        void IUpdateableIncident.Resolve(IResolutionInformation resolutionInformation, IAnnotation annotation)
        {
            Resolve(resolutionInformation as ResolutionInformation,
                    annotation as Annotation);
        }

        /// <summary>
        /// statusIdentifier must be a boxed Guid; any other value makes the cast throw.
        /// </summary>
        void IUpdateableIncident.SetStatus(object statusIdentifier)
        {
            SetStatus((Guid)statusIdentifier);
        }
        #endregion

        public abstract void Annotate(Annotation annotation);

        public abstract void AssignToAnalyst(string strAnalystName, Annotation annotation);

        public abstract void Resolve(ResolutionInformation resolutionInformation, Annotation annotation);

        public abstract void SetStatus(Guid guidNewStatus);



    }
}
