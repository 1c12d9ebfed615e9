namespace Evtaria.EnterpriseAlert.Interop.ITSM
{
    /// <summary>
    /// Defines an annotation.
    /// </summary>
    public interface IAnnotation
    {
        /// <summary>
        /// The title of the annotation.
        /// </summary>
        string Title { get; set; }
        /// <summary>
        /// The text of the annotation.
        /// </summary>
        string Text { get; set; }
        /// <summary>
        /// The name of the creator of the annotation.
        /// </summary>
        string EnteredBy { get; set; }
    }
}
