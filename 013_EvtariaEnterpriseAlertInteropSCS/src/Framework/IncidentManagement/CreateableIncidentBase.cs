/*
 * Shared base for incidents still to be created. It stores Title, Description and CreatedBy,
 * leaves storage of the Annotation to subclasses, and exposes ICreateableIncident by forwarding
 * each explicit member to the public one. Create calls the abstract CreateBase, so the subclass
 * decides how the record is written.
 */
using System;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using Evtaria.EnterpriseAlert.Interop.ITSM;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public abstract class CreateableIncidentBase : IncidentManagementBase, IWorkItem, ICreateableIncident
    {
        #region Properties
        public abstract Annotation Annotation 
        { 
            get;
            set; 
        }
        #endregion

        #region Constructor
        public CreateableIncidentBase(DataContext context)
            : base(context)
        {
            this.m_Id = Guid.Empty;
        }
        #endregion

        #region Methods
        protected abstract UpdateableIncidentBase CreateBase();
        #endregion

        #region IWorkItem implementation
        public Guid Id
        {
            get
            {
                return this.m_Id;
            }
        }
        private Guid m_Id = Guid.Empty;
        #endregion

        #region ICreateableIncident implementation

        public UpdateableIncidentBase Create()
        {
            return this.CreateBase();
        }

        public string Title { get; set; }
        public string Description { get; set; }
        public string CreatedBy { get; set; }

        string ICreateableIncident.Title
        {
            get { return Title; }
            set { Title = value; }
        }

        string ICreateableIncident.Description
        {
            get { return Description; }
            set { Description = value; }
        }

        string ICreateableIncident.CreatedBy
        {
            get { return CreatedBy; }
            set { CreatedBy = value; }
        }

        IAnnotation ICreateableIncident.Annotation
        {
            get { return Annotation; }
            // The cast throws InvalidCastException when an IAnnotation of another class is
            // assigned; null passes through unchanged.
            set { Annotation = (Annotation)value; }
        }

        IUpdateableIncident ICreateableIncident.Create()
        {
            // Hands back the result of the public Create, typed for the interface as
            // IUpdateableIncident.
            return Create();
        }

        #endregion

    }
}
