/*
 * Holds the text, title and author of one action-log entry and builds the log-enum type name from
 * its kind. Every constructor sets the kind to TaskExecuted, and Title overrides the stored title
 * for RecordAssigned and RecordResolved.
 */
using System;

namespace Evtaria.EnterpriseAlert.Interop.SCSM
{
	public class Annotation
	{
		public enum AnnotationTypes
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

		#region Members

		private string m_strTitle = "";

		#endregion
		#region Methods

		public Annotation()
		{
			AnnotationType = AnnotationTypes.TaskExecuted;
			EnteredBy = "Enterprise Alert";
		}
		public Annotation(string strText, string strTitle)
		{
			AnnotationType = AnnotationTypes.TaskExecuted;
			EnteredBy = "Enterprise Alert";
			Text = strText;
			Title = strTitle;
		}
		public Annotation(string strText, string strTitle, string strEnteredBy)
		{
			AnnotationType = AnnotationTypes.TaskExecuted;
			EnteredBy = strEnteredBy;
			Text = strText;
			Title = strTitle;
		}

		public string GetTypeName()
		{
			// Appends the enum member's name, so TaskExecuted yields
			// "System.WorkItem.ActionLogEnum.TaskExecuted".
			return String.Format("System.WorkItem.ActionLogEnum.{0}", AnnotationType.ToString());
		}

		#endregion

		#region Properties

		public AnnotationTypes AnnotationType { get; set; }

		public string Title
		{
			get
			{
				// These two kinds return fixed titles even when a title was set; the set value
				// stays in m_strTitle and is returned only for other kinds.
				if (AnnotationType == AnnotationTypes.RecordAssigned) return "Record Assigned";
				if (AnnotationType == AnnotationTypes.RecordResolved) return "Record Resolved";
				return m_strTitle;
			}
			set { m_strTitle = value; }
		}

		public string Text { get; set; }

		public string EnteredBy { get; set; }

		#endregion
	}
}
