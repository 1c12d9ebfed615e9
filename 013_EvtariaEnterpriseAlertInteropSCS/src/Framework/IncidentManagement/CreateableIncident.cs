/*
 * Creates a new incident in the management group from a template and returns an updateable handle
 * to it. Create loads the template chosen by IncidentTemplateId and strips extension-class
 * properties from it. It fills title, description, source, id, status and display name on a
 * projection, then commits it. Next it links the CreatedBy user as affected user when that name
 * resolves. Finally it stamps the Annotation as a "Record Opened" entry and hands it to the new
 * UpdateableIncident.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal;
using Evtaria.EnterpriseAlert.Interop.ITSM.IncidentManagement;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public class CreateableIncident : CreateableIncidentBase
    {
        #region Member variables
        /// <summary>
        /// Created on first read of Annotation, so Create can always write into it; a caller may
        /// also supply its own instance beforehand.
        /// </summary>
        private Annotation m_Annotation;
        /// <summary>
        /// Empty until set; Create passes it unchanged to GetObjectTemplate.
        /// </summary>
        private Guid m_IncidentTemplateId = Guid.Empty;
        #endregion

        #region Properties

        public Guid IncidentTemplateId
        {
            get
            {
                return this.m_IncidentTemplateId;
            }
            set
            {
                this.m_IncidentTemplateId = value;
            }
        }

        public override Annotation Annotation
        {
            get
            {
                // Lazy creation returns the same instance on every read until the setter replaces
                // it; setting null makes the next read build a fresh default one.
                if (this.m_Annotation == null)
                {
                    this.m_Annotation = new Annotation();
                }
                return this.m_Annotation;
            }
            set 
            { 
                this.m_Annotation = value; 
            }
        }
        #endregion

        /// <summary>
        /// Internal, so instances come only from code in this assembly that holds a DataContext.
        /// </summary>
        internal CreateableIncident(DataContext context) : base(context)
        {
        }
        /// <summary>
        /// Routes the base class's Create, and through it ICreateableIncident.Create, into this
        /// class's Create.
        /// </summary>
        protected override UpdateableIncidentBase CreateBase()
        {
            return this.Create();
        }
        public UpdateableIncident Create()
        {
            Context.Logger.LogDebug(string.Format("*** Create: {0} ***", this.Id));

            // > Incident Template
            //--------------------
            ManagementPackObjectTemplate mpotIncident = null;
            Context.Logger.LogDebug(string.Format("> Getting incident template reference '{0}'..", this.IncidentTemplateId));
            mpotIncident = Context.Emg.Templates.GetObjectTemplate(this.IncidentTemplateId);

            // Remove class extension properties,
            // because creating an incident from the template fails otherwise.
            List<ManagementPackObjectTemplateProperty> listIncidentTempProp = new List<ManagementPackObjectTemplateProperty>();
            // Matching properties are gathered first and removed in a second loop, so
            // PropertyCollection is not changed while it is being enumerated. The match is a
            // substring test on Path.
            foreach (ManagementPackObjectTemplateProperty mpotp in mpotIncident.PropertyCollection)
            {
                if (mpotp.Path.Contains("Evtaria.EnterpriseAlert.Interop.SCSM.IncidentExtension.ClassType"))
                {
                    listIncidentTempProp.Add(mpotp);
                }
            }
            foreach (ManagementPackObjectTemplateProperty mpotp in listIncidentTempProp)
            {
                mpotIncident.PropertyCollection.Remove(mpotp);
            }
            

            // > LastModifiedSource Enterprise Alert
            //--------------------------------------
            ManagementPackEnumeration mpeLastModifiedByMMEA = null;
            Context.Logger.LogDebug(String.Format("> Getting last modified source enum reference '{0}'..", FrameworkConstants.IncidentSourceEnum_EnterpriseAlert));
            // The same lookup is repeated inside SetLastModifiedSourceToMMEA; this copy is used
            // for the Source property.
            mpeLastModifiedByMMEA = Context.Emg.EntityTypes.GetEnumeration(FrameworkConstants.IncidentSourceEnum_EnterpriseAlert, Context.ManagementPackEvtariaLib);
            

            string strIncidentID = "";
            ManagementPackEnumeration mpeIncidentStatusReference = null;

            // > Incident Active Enum
            //-----------------------
            Context.Logger.LogDebug(String.Format("> Getting incident status enum '{0}'..", FrameworkConstants.IncidentStatusEnum_Active));
            // Status comes from the incident pack, while the source enumeration comes from the
            // Evtaria library pack; both are looked up by name.
            mpeIncidentStatusReference = Context.Emg.EntityTypes.GetEnumeration(FrameworkConstants.IncidentStatusEnum_Active, Context.ManagementPackIncident);
            

            // > Incident Projection
            //----------------------
            EnterpriseManagementObjectProjection projIncident = new EnterpriseManagementObjectProjection(Context.Emg, mpotIncident);
            
            // > Build TitleProperty
            //----------------------
            strIncidentID = String.Format("IR{0}", projIncident.Object.Name);
            // The id is "IR" plus the Name the projection gave its new object, and the display
            // name appends the title: with Name N and Title "Disk full" the result is "IRN - Disk
            // full".
            String strIncidentDN = String.Format("{0} - {1}", strIncidentID, this.Title);

            Context.Logger.LogDebug(String.Format("Title: {0}", this.Title));
            projIncident.Object[Context.ClassIncident, "Title"].Value = this.Title;
            Context.Logger.LogDebug(String.Format("Description: {0}", this.Description));
            projIncident.Object[Context.ClassIncident, "Description"].Value = this.Description;
            Context.Logger.LogDebug(String.Format("Source: '{0}'", mpeLastModifiedByMMEA.Name));
            projIncident.Object[Context.ClassIncident, "Source"].Value = mpeLastModifiedByMMEA;
            Context.Logger.LogDebug(String.Format("Id: {0}", strIncidentID));
            projIncident.Object[Context.ClassIncident, "Id"].Value = strIncidentID;
            Context.Logger.LogDebug(String.Format("Status: '{0}'", mpeIncidentStatusReference.Name));
            projIncident.Object[Context.ClassIncident, "Status"].Value = mpeIncidentStatusReference;
            Context.Logger.LogDebug(String.Format("DisplayName: {0}", strIncidentDN));
            projIncident.Object[Context.ClassIncident, "DisplayName"].Value = strIncidentDN;

            // Runs before Overwrite so LastModifiedSource is stored in the same commit as the
            // properties above.
            this.SetLastModifiedSourceToMMEA(projIncident.Object);
            
            Context.Logger.LogDebug("> Committing incident..");
            // Until this commit the incident exists only in memory; the affected-user relationship
            // and the UpdateableIncident below both refer to the committed object.
            projIncident.Overwrite();

            // > Affected user
            //----------------
            Context.Logger.LogDebug("> Setting affected user..");
            Context.Logger.LogDebug(string.Format("CreatedBy: {0}", this.CreatedBy));
            
            // When this returns null, no affected-user relationship is written and creation goes
            // on.
            EnterpriseManagementObject emoAffectedUser = this.GetEmoDomainUser(this.CreatedBy);
            if (emoAffectedUser != null)
            {
                Context.Logger.LogDebug(string.Format("CreatedBy display name: {0}", emoAffectedUser.DisplayName));
                CreatableEnterpriseManagementRelationshipObject cemroAffectedUser = new CreatableEnterpriseManagementRelationshipObject(Context.Emg, Context.Relationship_AffectedUser);
                cemroAffectedUser.SetSource(projIncident.Object);
                cemroAffectedUser.SetTarget(emoAffectedUser);
                Context.Logger.LogDebug("> Committing affected user relationship..");
                cemroAffectedUser.Commit();
            }
            else
            {
                Context.Logger.LogDebug(String.Format("> User '{0}' could not be resolved..", this.CreatedBy));
            }

            // > Written creation annotation
            //-----------------------------
            Context.Logger.LogDebug("> Writing creation annotation..");
            // Type and Title overwrite the caller's values and Text is kept. EnteredBy is replaced
            // only when the user resolved; otherwise it keeps its current value, by default
            // DEFAULT_ENTEREDBY.
            this.Annotation.Type = Framework.IncidentManagement.Annotation.AnnotationTypes.RecordOpened;
            this.Annotation.Title = "Record Opened";
            
            if (emoAffectedUser != null)
            {
                this.Annotation.EnteredBy = emoAffectedUser.DisplayName;
            }

            // > The real deal..
            //------------------
            Context.Logger.LogDebug("> Getting an updateable incident..");
            // The handle is built from the committed object's Id rather than from the projection,
            // and the annotation is then passed to its Annotate.
            UpdateableIncident result = new UpdateableIncident(projIncident.Object.Id, Context);
            result.Annotate(this.Annotation);

            Context.Logger.LogDebug("*** Create: OK ***");
            return result; 
        }
    }
}
