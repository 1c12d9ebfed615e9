namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// Return is used to terminate a sub dialog loop and returning its result to the caller.
    ///Return is also used to cancel a transfer call.
    ///This is simply a flow-control. The return property is setting the field inside the interpreter to
    /// <b>null</b> so it will stop its execution loop.
	/// </summary>
	public class SpecificElementReturn : SpecificElement, ISpecificElementNext
	{
        #region Constructors 
        /// <summary>
        /// Constructor. Simply calls the base constructor. Sets the element type to <see cref="SpecificElement.Types.RETURN"/>.
        /// </summary>
        public SpecificElementReturn() 
			: base(SpecificElement.Types.RETURN)
		{
		}
        #endregion

        #region Public Properties 
        /// <summary>
        /// Next is simply used to return the next property to the interpreter instance
        /// so it can continue to process the form item. The return form item returns a <b>null</b>
        /// value which will stop the interpreter from processing the dialog more.
        /// </summary>
        public string Next
		{
			get
			{
				// Null means the same as SpecificElement.RETURN to the interpreter.
				return null;
			}
		}
        #endregion
    }
}
