namespace Evtaria.Messaging.EventParsing.Reader {
    using System.Collections.Generic;

    /// <summary>
    /// Shared token names for the generic readers; the OMS and TFS readers shadow this class with
    /// their own nested PropertyNames.
    /// </summary>
    public class PropertyNames {
        public const string Body = "body";
        public const string Case = "case";
        public const string Content = "content";
        public const string Description = "description";
        public const string Incident = "incident";
        public const string Job = "job";
        public const string Message = "message";
        public const string MessageText = "messagetext";
        public const string Subject = "subject";
        public const string X_Evtaria_Subject = "X_Evtaria_Subject";
        public const string Task = "task";
        public const string Text = "text";
        public const string Title = "title";
        public const string S4Service = "X-S4-Service";

        /// <summary>
        /// List order is lookup priority in GetFirstMatchingParameter, so "text" beats
        /// "description" when both exist.
        /// </summary>
        public static readonly List<string> TextTags = new List<string> { Text, Message, MessageText, Description, Body, Content };
        /// <summary>
        /// X_Evtaria_Subject appears here too, so other readers using TitleTags also pick it up,
        /// after title and subject.
        /// </summary>
        public static readonly List<string> TitleTags = new List<string> { Title, Subject, X_Evtaria_Subject, Job, Task, Case, Incident };
        public static readonly List<string> S4CategoryTags = new List<string> { S4Service };
    }
}
