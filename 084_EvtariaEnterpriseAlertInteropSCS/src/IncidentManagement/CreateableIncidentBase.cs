/*
 * Base for creatable incidents that holds title, description, creator and annotation, and maps the
 * ITSM creatable-incident interface onto them. Create defers to the subclass through CreateBase,
 * and the interface's Create takes the same path.
 */
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal;
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement
{
    public abstract class CreateableIncidentBase : IncidentManagementBase, IWorkItem, ITSM.IncidentManagement.ICreateableIncident
    {
        private Guid m_Id = Guid.Empty;
        public Guid Id { get => m_Id; }

        public CreateableIncidentBase(DataContext context) : base(context)
        {
            m_Id = new Guid();
        }

        /// <summary>
        /// Not virtual: CreateableIncident declares its own Create with a narrower return type that
        /// hides this one. This one therefore reaches the subclass only through CreateBase.
        /// </summary>
        public UpdateableIncidentBase Create()
        {
            return CreateBase();
        }
        public abstract Annotation Annotation { get; set; }

        protected abstract UpdateableIncidentBase CreateBase();

        public string Title { get; set; }

        public string Description { get; set; }

        public string CreatedBy { get; set; }

        string ITSM.IncidentManagement.ICreateableIncident.Title { get => this.Title; set => this.Title = value; }

        string ITSM.IncidentManagement.ICreateableIncident.Description { get => this.Description; set => Description = value; }

        string ITSM.IncidentManagement.ICreateableIncident.CreatedBy { get => this.CreatedBy; set => this.CreatedBy = value; }

        /// <summary>
        /// The setter casts, so assigning an IAnnotation that is not this assembly's Annotation
        /// throws InvalidCastException.
        /// </summary>
        ITSM.IAnnotation ITSM.IncidentManagement.ICreateableIncident.Annotation { get => this.Annotation; set => this.Annotation = (Annotation)value; }

        ITSM.IncidentManagement.IUpdateableIncident ITSM.IncidentManagement.ICreateableIncident.Create()
        {
            return Create();
        }
    }
}
