/*
 * Holds one note for an incident: a free title and text, who entered it, and an internal kind
 * drawn from a fixed list. EnteredBy starts as DEFAULT_ENTEREDBY and Type starts as TaskExecuted
 * until a caller changes them.
 */
using System;
using Evtaria.EnterpriseAlert.Interop.ITSM;

namespace Evtaria.EnterpriseAlert.Interop.SCSM75.Framework.IncidentManagement
{
    public class Annotation : Evtaria.EnterpriseAlert.Interop.ITSM.IAnnotation
    {
        #region Member variables
        /// <summary>
        /// Keeps this default unless set; CreateableIncident.Create replaces it only when the
        /// creator resolves to a directory user.
        /// </summary>
        private string m_strEnteredBy = Annotation.DEFAULT_ENTEREDBY;
        private AnnotationTypes m_Type = AnnotationTypes.TaskExecuted;
        #endregion
        
        #region Properties

        public string Title { get; set; }
        public string Text { get; set; }
        public string EnteredBy
        {
            get
            {
                return this.m_strEnteredBy;
            }
            set
            {
                this.m_strEnteredBy = value;
            }
        }

        internal AnnotationTypes Type
        {
            get
            {
                return this.m_Type;
            }
            set
            {
                this.m_Type = value;
            }
        }

        #endregion

        #region Constants
        internal const string DEFAULT_ENTEREDBY = "Enterprise Alert";
        #endregion

        /// <summary>
        /// Internal, so only code in this assembly can pick a kind; CreateableIncident.Create sets
        /// RecordOpened before the note is passed on.
        /// </summary>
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
    }
}
