/*
 * Records a user's annotation on an alert and adds a matching alert timeline entry, both through
 * one data context. It first resolves the annotating user to a stored entity, then inserts the
 * annotation, then inserts the timeline row that points back to it. The annotation must be
 * submitted before the timeline row is built, because that row reads the annotation's ID.
 */
using Evtaria.Common.Conversion;
using Evtaria.DataAccess.EA.Database;
using Evtaria.DataAccess.EA.Entities;
using Evtaria.Models;
using Evtaria.Models.Alerts;
using System;
using System.Linq;
using Evtaria.Common.Definitions.EnterpriseAlert;
using Evtaria.Xml;
using AlertDestinationDetails = Evtaria.Models.Alerts.AlertDestinationDetails;

namespace Evtaria.DataAccess.EA.Alerts
{
    public class AlertDataManager : BaseDataManager
    {

        public static void CreateAnnotation(AlertAnnotationInfo annotation)
        {
            using (MMEADataContext cx = GetDataContext())
            {
                // Lookup order: a positive UniqueID matches the entity's own ID. Otherwise a
                // positive ID matches type plus EntityID. Otherwise type plus ReferenceID is
                // matched. For example, UniqueID null and ID 7 selects the entity with that type
                // and EntityID 7.
                var userEntity = (annotation.UserEntity.UniqueID.HasValue && annotation.UserEntity.UniqueID.Value > 0)
                                     ? cx.Entities.FirstOrDefault(e => e.ID == annotation.UserEntity.UniqueID.Value)
                                     : ((annotation.UserEntity.ID.HasValue && annotation.UserEntity.ID > 0) ? cx.Entities.FirstOrDefault(e => e.EntityType == (int)annotation.UserEntity.Type && e.EntityID == annotation.UserEntity.ID)
                                                           : cx.Entities.FirstOrDefault(e => e.EntityType == (int)annotation.UserEntity.Type && e.ReferenceID == annotation.UserEntity.ReferenceID));

                // When nothing matches, the entity built by ToEntity is attached through the
                // annotation rather than looked up.
                if (userEntity == null)
                    userEntity = annotation.UserEntity.ToEntity();

                var newAnnotation = new AlertAnnotation
                                        {
                                            AlertId = annotation.AlertId,
                                            CreationDate = annotation.CreationDate,
                                            Entity = userEntity,
                                            ResponseText = annotation.Message
                                        };

                cx.AlertAnnotations.InsertOnSubmit(newAnnotation);
                // Submitting here lets the database assign the annotation's ID, which the timeline
                // row reads as ReferenceID, and the user entity's ID if it was just created.
                cx.SubmitChanges();

                var atl = new Database.AlertTimeline
                              {
                                  AlertID = newAnnotation.AlertId,
                                  ReferenceID = newAnnotation.ID,
                                  ReferenceType = (int)Evtaria.AlertTimeline.ReferenceTypes.Annotation,
                                  Timestamp = annotation.CreationDate,
                                  EntityID = userEntity.ID
                              };
                // This is a second, separate submit. If it fails, the annotation already saved
                // above stays without a timeline entry.
                cx.AlertTimelines.InsertOnSubmit(atl);
                cx.SubmitChanges();
            }
        }

    }
}
