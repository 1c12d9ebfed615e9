namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// Break is used to jump out of a subdialog, returning its result to the caller, or to cancel subsequent processing of a form item.
	/// </summary>
	public class SpecificElementBreak : SpecificElement, ISpecificElementNext
	{
        #region Constructors 
        /// <summary>
        /// Constructor. Simply calls the base constructor. Sets the element type to <see cref="SpecificElement.Types.BREAK"/>.
        /// </summary>
        public SpecificElementBreak() 
			: base(SpecificElement.Types.BREAK)
		{
		}
        #endregion

        #region Public Properties 
        /// <summary>
        /// Next is simply used to return the next property to the interpreter instance
        /// so it can continue to process the form item. The return property returns a constant value
        /// which will stop the interpreter from processing the dialog more.
        /// </summary>
        public string Next
		{
			get
			{
				// A fixed marker that stops further form item processing.
				return SpecificElement.BREAK;
			}
		}
        #endregion
    }
}
