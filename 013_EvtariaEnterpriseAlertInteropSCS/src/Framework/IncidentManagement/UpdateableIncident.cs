using System;
using System.Linq;
using Microsoft.EnterpriseManagement.Common;
using Microsoft.EnterpriseManagement.Configuration;
using Microsoft.EnterpriseManagement.ConnectorFramework;
using Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.Internal;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    /// <summary>
    /// An incident that the connector can change: it writes log entries and analyst comments,
    /// assigns analysts, moves the status forward and resolves, all on the object loaded for Id.
    /// </summary>
    public class UpdateableIncident : UpdateableIncidentBase
    {
        public override event IncidentResDataRequiredHandler OnIncidentResolutionDataRequired;

        private EnterpriseManagementObject m_EmoIncident = null;
        /// <summary>
        /// Loaded on first use and then cached, so changes made by one call stay on the same object
        /// that later calls update and overwrite.
        /// </summary>
        private EnterpriseManagementObject EmoIncident
        {
            get
            {
                if (null == m_EmoIncident)
                {
                    m_EmoIncident = Context.Emg.EntityObjects.GetObject<EnterpriseManagementObject>(Id, ObjectQueryOptions.Default);
                }

                return m_EmoIncident;
            }
        }

        internal UpdateableIncident(Guid id, DataContext context) : base(id, context)
        {
        }

        internal UpdateableIncident(string strId, DataContext context) : base(strId, context)
        {
        }

        /// <summary>
        /// Creates a new action log entry and links it to the incident, committing both in one
        /// batch so a link never exists without its entry.
        /// </summary>
        public override void Annotate(Annotation annotation)
        {
            Context.Logger.LogDebug(string.Format("*** Annotate: {0} ***", Id));

            var actionLogObj = new CreatableEnterpriseManagementObject(Context.Emg, Context.ClassActionLog);
            // The annotation's type picks the action log enumeration, looked up in the work item
            // management pack.
            ManagementPackEnumeration enumActionType = Context.Emg.EntityTypes.GetEnumeration(GetAnnotationEnumType(annotation), Context.ManagementPackWorkItem);
            var idAnnotation = Guid.NewGuid();
            // Entry times are stored in UTC.
            var datetimeEnteredDate = DateTime.Now.ToUniversalTime();

            Context.Logger.LogDebug("> Setting new entry's properties..");
            Context.Logger.LogDebug(string.Format("DisplayName: {0}", idAnnotation));
            // DisplayName and Id both get the same new GUID, so every entry has its own unique
            // key.
            actionLogObj[Context.ClassActionLog, "DisplayName"].Value = idAnnotation.ToString();
            Context.Logger.LogDebug(string.Format("Title: {0}", annotation.Title));
            actionLogObj[Context.ClassActionLog, "Title"].Value = annotation.Title;
            Context.Logger.LogDebug(string.Format("Description: {0}", annotation.Text));
            actionLogObj[Context.ClassActionLog, "Description"].Value = annotation.Text;
            Context.Logger.LogDebug(string.Format("ActionType: '{0}'", enumActionType.Name));
            actionLogObj[Context.ClassActionLog, "ActionType"].Value = enumActionType;
            Context.Logger.LogDebug(string.Format("EnteredBy: '{0}'", annotation.EnteredBy));
            actionLogObj[Context.ClassActionLog, "EnteredBy"].Value = annotation.EnteredBy;
            Context.Logger.LogDebug(string.Format("EnteredDate: {0}", datetimeEnteredDate));
            actionLogObj[Context.ClassActionLog, "EnteredDate"].Value = datetimeEnteredDate;
            Context.Logger.LogDebug(string.Format("Id: {0}", idAnnotation));
            actionLogObj[Context.ClassActionLog, "Id"].Value = idAnnotation.ToString();
            // This marks the cached incident object, but this method never overwrites it, so the
            // mark is kept only if a later call writes the incident back.
            SetLastModifiedSourceToMMEA(EmoIncident);

            Context.Logger.LogDebug("> Creating relationship between log entry and incident..");
            var relationshipObj = new CreatableEnterpriseManagementRelationshipObject(Context.Emg, Context.Relationship_ActionLog);
            relationshipObj.SetSource(EmoIncident);
            relationshipObj.SetTarget(actionLogObj);

            Context.Logger.LogDebug("> Committing entry and relationship..");
            // The entry and its relationship are committed together in one discovery batch.
            var idd = new IncrementalDiscoveryData();
            idd.Add(actionLogObj);
            idd.Add(relationshipObj);
            idd.Commit(Context.Emg);

            Context.Logger.LogDebug("*** Annotate: OK ***");
        }

        /// <summary>
        /// Links the analyst as assigned user, then logs a "Record Assigned" entry that is
        /// attributed to that analyst.
        /// </summary>
        public override void AssignToAnalyst(string strAnalystName, Annotation annotation)
        {
            Context.Logger.LogDebug(string.Format("*** AssignToAnalyst: {0} ***", Id));
            Context.Logger.LogDebug(string.Format("Analyst: {0}", strAnalystName));

            EnterpriseManagementObject emoUser = GetEmoDomainUser(strAnalystName);
            // Stops before anything is written if the name does not resolve to a user.
            if (null == emoUser)
            {
                throw new Exception(string.Format("Could not resolve the analyst name '{0}' into a user object.", strAnalystName));
            }

            Context.Logger.LogDebug(string.Format("Analyst display name: {0}", emoUser.DisplayName));
            Context.Logger.LogDebug("> Assigning the analyst..");
            var relAssignedToUser = new CreatableEnterpriseManagementRelationshipObject(Context.Emg, Context.Relationship_AssignedToUser);
            relAssignedToUser.SetSource(EmoIncident);
            relAssignedToUser.SetTarget(emoUser);
            // The assignment is committed on its own, so it stays in place even if the annotation
            // that follows fails.
            relAssignedToUser.Commit();

            Context.Logger.LogDebug("> Adding assignment annotation..");
            // The passed annotation is changed in place: EnteredBy, Title and Type are
            // overwritten.
            annotation.EnteredBy = emoUser.DisplayName;
            annotation.Title = "Record Assigned";
            annotation.Type = Annotation.AnnotationTypes.RecordAssigned;
            Annotate(annotation);

            Context.Logger.LogDebug("*** AssignToAnalyst: OK ***");
        }
        /// <summary>
        /// The resolved status needs resolution data, so it goes through Resolve by way of the
        /// callback. Any other status goes straight to UpdateStatus.
        /// </summary>
        public override void SetStatus(Guid guidNewStatus)
        {
            Context.Logger.LogDebug(string.Format("*** SetStatus: {0} ***", Id));
            Context.Logger.LogDebug(string.Format("Desired status: {0}", guidNewStatus.ToString()));

            ManagementPackEnumeration enumIncidentStatusDesired = Context.Emg.EntityTypes.GetEnumeration(guidNewStatus);
            Context.Logger.LogDebug(string.Format("Desired status type: '{0}'", enumIncidentStatusDesired.Name));
            if (enumIncidentStatusDesired.Name.Equals(IncidentStatusEnum_Active_Resolved))
            {
                // Throws before anything is written when no handler supplies resolution data.
                if (null == OnIncidentResolutionDataRequired)
                {
                    throw new Exception("An incident can only be resolved if there is resolution information available");
                }

                Context.Logger.LogDebug("> Calling resolution information callback handler..");
                IncidentResolutionData incidentResolutionData = OnIncidentResolutionDataRequired();

                Context.Logger.LogDebug("> Resolving the incident..");
                Resolve(incidentResolutionData.ResolutionInformation, incidentResolutionData.Annotation);
                Context.Logger.LogDebug("*** SetStatus: OK ***");
                return;
            }

            Context.Logger.LogDebug("Updating the incident status..");
            UpdateStatus(enumIncidentStatusDesired);
            Context.Logger.LogDebug("*** SetStatus: OK ***");
        }

        /// <summary>
        /// Sets the status to resolved and overwrites the incident with the resolution fields, then
        /// logs a "Record Resolved" entry.
        /// </summary>
        public override void Resolve(ResolutionInformation resolutionInformation, Annotation annotation)
        {
            Context.Logger.LogDebug(string.Format("*** Resolve: {0} ***", Id));

            Context.Logger.LogDebug("> Updating the incident status..");
            ManagementPackEnumeration enumIncidentStatusDesired = Context.Emg.EntityTypes.GetEnumeration(IncidentStatusEnum_Active_Resolved, Context.ManagementPackIncident);
            // If the incident is already at or past the resolved status, this update is skipped,
            // but the resolution fields below are still written.
            UpdateStatus(enumIncidentStatusDesired);

            Context.Logger.LogDebug("> Writing resolution information..");
            ManagementPackEnumeration enumResolutionCategory = Context.Emg.EntityTypes.GetEnumeration(resolutionInformation.ClassificationGUID);
            var datetimeResolvedDate = DateTime.Now.ToUniversalTime();

            Context.Logger.LogDebug(string.Format("ResolutionDescription: {0}", resolutionInformation.Description));
            EmoIncident[Context.ClassIncident, "ResolutionDescription"].Value = resolutionInformation.Description;
            Context.Logger.LogDebug(string.Format("ResolutionCategory: {0}", enumResolutionCategory.Name));
            EmoIncident[Context.ClassIncident, "ResolutionCategory"].Value = enumResolutionCategory;
            Context.Logger.LogDebug(string.Format("ResolvedDate: {0}", datetimeResolvedDate));
            EmoIncident[Context.ClassIncident, "ResolvedDate"].Value = datetimeResolvedDate;

            EmoIncident.Overwrite();

            Context.Logger.LogDebug("> Adding resolution information annotation..");
            Context.Logger.LogDebug(string.Format("ResolvedBy: {0}", resolutionInformation.ResolvedBy));
            EnterpriseManagementObject emoUser = GetEmoDomainUser(resolutionInformation.ResolvedBy);
            // A ResolvedBy that does not resolve is only logged, and the annotation keeps the
            // EnteredBy it came with.
            if (null != emoUser)
            {
                Context.Logger.LogDebug(string.Format("ResolvedBy display name: {0}", emoUser.DisplayName));
                annotation.EnteredBy = emoUser.DisplayName;
            }
            else
            {
                Context.Logger.LogDebug(string.Format("> User '{0}' could not be resolved..", resolutionInformation.ResolvedBy));
            }
            annotation.Type = Annotation.AnnotationTypes.RecordResolved;
            annotation.Title = "Record Resolved";
            Annotate(annotation);

            Context.Logger.LogDebug("*** Resolve: OK ***");
        }

        /// <summary>
        /// Adds an analyst comment that is linked to the incident. The author has to resolve to a
        /// user, otherwise it throws before anything is written.
        /// </summary>
        public void AddAnalystComment(string strEnteredBy, string strComment, bool bIsPrivateComment)
        {
            Context.Logger.LogDebug(string.Format("*** AddAnalystComment: {0} ***", Id));
            Context.Logger.LogDebug(string.Format("EnteredBy: {0} ***", strEnteredBy));

            EnterpriseManagementObject emoDomainUser = GetEmoDomainUser(strEnteredBy);
            if (null == emoDomainUser)
            {
                throw new Exception(string.Format("The commenting analyst could not be resolved by the passed name '{0}'", strEnteredBy));
            }

            var analystCommentObj = new CreatableEnterpriseManagementObject(Context.Emg, Context.ClassAnalystComment);
            var idAnalystComment = Guid.NewGuid();
            var datetimeEnteredDate = DateTime.Now.ToUniversalTime();

            Context.Logger.LogDebug(string.Format("DisplayName: {0}", idAnalystComment));
            analystCommentObj[Context.ClassAnalystComment, "DisplayName"].Value = idAnalystComment.ToString();
            Context.Logger.LogDebug(string.Format("Comment: {0}", strComment));
            analystCommentObj[Context.ClassAnalystComment, "Comment"].Value = strComment;
            Context.Logger.LogDebug(string.Format("EnteredBy: {0}", emoDomainUser.DisplayName));
            analystCommentObj[Context.ClassAnalystComment, "EnteredBy"].Value = emoDomainUser.DisplayName;
            Context.Logger.LogDebug(string.Format("EnteredDate: {0}", datetimeEnteredDate));
            analystCommentObj[Context.ClassAnalystComment, "EnteredDate"].Value = datetimeEnteredDate;
            Context.Logger.LogDebug(string.Format("Id: {0}", idAnalystComment));
            analystCommentObj[Context.ClassAnalystComment, "Id"].Value = idAnalystComment.ToString();
            Context.Logger.LogDebug(string.Format("IsPrivate: {0}", bIsPrivateComment));
            analystCommentObj[Context.ClassAnalystComment, "IsPrivate"].Value = bIsPrivateComment;
            SetLastModifiedSourceToMMEA(EmoIncident);


            Context.Logger.LogDebug("> Creating relationship between incident and comment..");
            var relationshipObj = new CreatableEnterpriseManagementRelationshipObject(Context.Emg, Context.Relationship_AnalystComment);
            relationshipObj.SetSource(EmoIncident);
            relationshipObj.SetTarget(analystCommentObj);

            Context.Logger.LogDebug("> Committing comment and relationship..");
            // The comment and its relationship are committed together, like Annotate does.
            var idd = new IncrementalDiscoveryData();
            idd.Add(analystCommentObj);
            idd.Add(relationshipObj);
            idd.Commit(Context.Emg);

            Context.Logger.LogDebug("*** AddAnalystComment: OK ***");
        }

        /// <summary>
        /// Moves the status forward only: it writes only when the current ordinal is below the
        /// desired one, and returns whether it wrote.
        /// </summary>
        private bool UpdateStatus(ManagementPackEnumeration enumIncidentStatusDesired)
        {
            Context.Logger.LogDebug(string.Format("*** UpdateStatus: {0} ***", Id));

            // Single throws if the incident does not have exactly one "Status" value.
            Guid currentEnumGuid = (EmoIncident.Values.Single<EnterpriseManagementSimpleObject>(p => p.Type.Name.Equals("Status")).Value as ManagementPackEnumeration).Id;
            ManagementPackEnumeration enumIncidentStatusCurrent = Context.Emg.EntityTypes.GetEnumeration(currentEnumGuid);
            Context.Logger.LogDebug(string.Format("Current status name: '{0}'", enumIncidentStatusCurrent.Name));
            Context.Logger.LogDebug(string.Format("Desired status name: '{0}'", enumIncidentStatusDesired.Name));

            double? currentOrdinal = enumIncidentStatusCurrent.Ordinal;
            double? desiredOrdinal = enumIncidentStatusDesired.Ordinal;
            // When either ordinal is null, the comparison is false, so no update happens.
            if (currentOrdinal < desiredOrdinal && null != currentOrdinal && null != desiredOrdinal)
            {
                // the action makes sense - e.g. the current status is "Active" while the desired one is "Active.Resolved"
                Context.Logger.LogDebug("Current status ordinal is less than desired status ordinal; update makes sense");
                EmoIncident[Context.ClassIncident, "Status"].Value = enumIncidentStatusDesired;
                SetLastModifiedSourceToMMEA(EmoIncident);
                EmoIncident.Overwrite();
                Context.Logger.LogDebug(string.Format("*** UpdateStatus: {0} ***", true));
                return true;
            }

            // skip the action - e.g. resolution when status is already "Closed"; thus the action makes no sense
            Context.Logger.LogDebug("Current status ordinal is not less than desired status ordinal; update makes no sense");
            Context.Logger.LogDebug(string.Format("*** UpdateStatus: {0} ***", false));
            return false;
        }
    }
}
