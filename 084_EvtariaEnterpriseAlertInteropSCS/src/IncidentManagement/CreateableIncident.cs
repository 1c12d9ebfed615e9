/*
 * Creates a new incident in the Service Manager store from an object template and returns it
 * wrapped for later updates. Create loads the template named by IncidentTemplateId and drops
 * properties whose path contains the incident extension class type name. It then fills title,
 * description, source, status, id and display name, and commits the incident. Next it links the
 * creator as affected user when that account resolves, and last it writes a Record Opened
 * annotation through the returned UpdateableIncident. IncidentTemplateId, Title, Description and
 * CreatedBy should be set before Create is called.
 */
using Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.Internal;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement
{
    public class CreateableIncident : CreateableIncidentBase
    {
        private Guid m_IncidentTemplateId = Guid.Empty;

        private Annotation m_Annotation;

        public Guid IncidentTemplateId
        {
            get { return this.m_IncidentTemplateId; }
            set { this.m_IncidentTemplateId = value; }
        }

        /// <summary>
        /// Created on first read, so Create can always set Type, Title and EnteredBy on it. A
        /// caller-supplied annotation keeps its Text and, when no user resolves, its EnteredBy.
        /// </summary>
        public override Annotation Annotation { get { if (m_Annotation == null) { m_Annotation = new Annotation(); } return m_Annotation; } set { this.m_Annotation = value; } }

        internal CreateableIncident(DataContext context) : base(context) { }


        /// <summary>
        /// Lets a call made through CreateableIncidentBase.Create reach this class's Create.
        /// </summary>
        protected override UpdateableIncidentBase CreateBase()
        {
            return Create();
        }

        public UpdateableIncident Create()
        {
            Context.Logger.LogDebug(string.Format("*** Create: {0} ***", this.Id));

            Context.Logger.LogDebug(string.Format("> Getting incident template reference '{0}'..", this.IncidentTemplateId));
            var objTemplate = Context.Emg.Templates.GetObjectTemplate(this.IncidentTemplateId);
            List<ManagementPackObjectTemplateProperty> properties_to_remove = new List<ManagementPackObjectTemplateProperty>();
            // Matches are collected first and removed in a second loop, because changing a
            // collection while a foreach runs over it typically invalidates the enumerator.
            foreach (var objTemplateProperty in objTemplate.PropertyCollection)
            {
                if (objTemplateProperty.Path.Contains("Evtaria.EnterpriseAlert.Interop.SCSM.IncidentExtension.ClassType"))
                    properties_to_remove.Add(objTemplateProperty);
            }
            foreach (var remove in properties_to_remove)
            {
                objTemplate.PropertyCollection.Remove(remove);
            }

            Context.Logger.LogDebug(string.Format("> Getting last modified source enum reference '{0}'..", "IncidentSourceEnum.EnterpriseAlert"));
            var emoIncidentSource = Context.Emg.EntityTypes.GetEnumeration("IncidentSourceEnum.EnterpriseAlert", Context.ManagementPackEvtariaLib);

            Context.Logger.LogDebug(string.Format("> Getting incident status enum '{0}'..", "IncidentStatusEnum.Active"));
            var emoStatus = Context.Emg.EntityTypes.GetEnumeration("IncidentStatusEnum.Active", Context.ManagementPackIncident);

            // Get the object projection from the template
            var incidentPorjection = new EnterpriseManagementObjectProjection(Context.Emg, objTemplate);

            // The work item id is "IR" plus the new object's Name: a Name of 42 gives IR42, and
            // with the title Disk full the display name becomes "IR42 - Disk full".
            var strId = "IR" + incidentPorjection.Object.Name;

            var strDisplayName = string.Format("{0} - {1}", strId, this.Title);


            // Populating incident
            Context.Logger.LogDebug(string.Format("Title: {0}", this.Title));
            incidentPorjection.Object[Context.ClassIncident, "Title"].Value = this.Title;

            Context.Logger.LogDebug(string.Format("Description: {0}", this.Description));
            incidentPorjection.Object[Context.ClassIncident, "Description"].Value = this.Description;

            Context.Logger.LogDebug(string.Format("Source: '{0}'", emoIncidentSource.Name));
            incidentPorjection.Object[Context.ClassIncident, "Source"].Value = emoIncidentSource;

            Context.Logger.LogDebug(string.Format("Id: {0}", strId));
            incidentPorjection.Object[Context.ClassIncident, "Id"].Value = strId;

            Context.Logger.LogDebug(string.Format("Status: '{0}'", emoStatus.Name));
            incidentPorjection.Object[Context.ClassIncident, "Status"].Value = emoStatus;

            Context.Logger.LogDebug(string.Format("DisplayName: {0}", strDisplayName));
            incidentPorjection.Object[Context.ClassIncident, "DisplayName"].Value = strDisplayName;

            // Sets the same Enterprise Alert enumeration as last modified source that was used for
            // Source above.
            this.SetLastModifiedSourceToMMEA(incidentPorjection.Object);

            // Committing incident
            Context.Logger.LogDebug("> Committing incident..");
            // Stores the projection; this has to come before the relationship and the
            // UpdateableIncident, which both refer to the stored incident object.
            incidentPorjection.Overwrite();

            Context.Logger.LogDebug("> Setting affected user..");
            Context.Logger.LogDebug(string.Format("CreatedBy: {0}", this.CreatedBy));
            // A null result counts as an unresolved user: no affected user link is made, and the
            // annotation keeps its current EnteredBy.
            var userEmo = this.GetEmoDomainUser(this.CreatedBy);
            if (userEmo != null)
            {
                Context.Logger.LogDebug(string.Format("CreatedBy display name: {0}", userEmo.DisplayName));

                // Affected user
                var CreatableAffectedUserRelationship = new CreatableEnterpriseManagementRelationshipObject(Context.Emg, Context.Relationship_AffectedUser);
                // The incident is the relationship source and the user its target; Commit stores
                // this link separately from the incident's Overwrite.
                CreatableAffectedUserRelationship.SetSource(incidentPorjection.Object);
                CreatableAffectedUserRelationship.SetTarget(userEmo);

                Context.Logger.LogDebug("> Committing affected user relationship..");
                CreatableAffectedUserRelationship.Commit();
            }
            else
            {
                Context.Logger.LogDebug(string.Format("> User '{0}' could not be resolved..", this.CreatedBy));
            }

            // Annotation
            Context.Logger.LogDebug("> Writing creation annotation..");
            this.Annotation.Type = Annotation.AnnotationTypes.RecordOpened;
            this.Annotation.Title = "Record Opened";
            if (userEmo != null)
            {
                // A resolved creator's display name replaces the default author of the opening
                // note.
                this.Annotation.EnteredBy = userEmo.DisplayName;
            }

            Context.Logger.LogDebug("> Getting an updateable incident..");
            // Builds the updateable wrapper from the stored object's Id and writes the opening
            // annotation through it rather than through the projection.
            var retVal = new UpdateableIncident(incidentPorjection.Object.Id, Context);
            retVal.Annotate(this.Annotation);

            Context.Logger.LogDebug("*** Create: OK ***");
            // return updateable object
            return retVal;
        }
    }
}
