/*
 * Holds one note to attach to an incident: a title, a text, who entered it and which kind of event
 * it records, offered to outside callers through the ITSM annotation interface.
 */
namespace Evtaria.EnterpriseAlert.Interop.SCSM75SP1.Framework.IncidentManagement
{
    public class Annotation : ITSM.IAnnotation
    {
        internal enum AnnotationTypes
        {
            EmailSent,
            FileAttached,
            FileDeleted,
            TaskExecuted,
            RecordOpened,
            RecordClosed,
            RecordResolved,
            RecordReopened,
            RecordAssigned,
            RecordEscalated,
            RecordDispatched,
            SurveyCompleted,
            TemplateApplied
        }

        internal const string DEFAULT_ENTEREDBY = "Enterprise Alert";

        public string Title { get; set; }

        public string Text { get; set; }


        /// <summary>
        /// Starts as "Enterprise Alert" and keeps that value unless a caller, or incident creation
        /// with a resolved user, assigns another.
        /// </summary>
        private string m_strEnteredBy = DEFAULT_ENTEREDBY;
        public string EnteredBy { get => m_strEnteredBy; set => m_strEnteredBy = value; }

        /// <summary>
        /// Internal, so only this assembly picks the kind; it stays TaskExecuted unless set, and
        /// incident creation sets RecordOpened.
        /// </summary>
        private AnnotationTypes m_Type = AnnotationTypes.TaskExecuted;
        internal AnnotationTypes Type { get => m_Type; set => m_Type = value; }
    }
}
