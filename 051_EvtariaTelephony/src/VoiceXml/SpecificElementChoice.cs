using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Choice is used to determine a form item's next form item. Form items can not know, wich field
    /// must be processed next, they are restricted to what is recognized bzw. recorded. Choices are used
    /// because they specifiy with certain dtmf letters and a following recognized text to show wich
    /// form item will be next. If a form item has no choices, the next form item is the form item directly
    /// after the form item that have been executed just currently. 
    /// </summary>
    public class SpecificElementChoice : SpecificElement, ISpecificElementNext
	{
        #region Constructors 
        /// <summary>
        /// Constructor. Simply calls the base constructor. Sets the element type to <see cref="SpecificElement.Types.CHOICE"/>.
        /// </summary>
        public SpecificElementChoice() 
			: base(SpecificElement.Types.CHOICE)
		{
		}
        #endregion

        #region Public Properties 
        /// <summary>
        /// The dtmf property is getting or setting a character list of valid dtmf character for form item choices.
        /// This value is set by parser implementation on runtime.
        /// </summary>
        public string DTMFRequiredInput { get; set; }

        /// <summary>
        /// The property is getting or settings the next form item key value (aka dialog entry key) for
        /// choices.
        /// </summary>
        public string Next { get; private set; } = "";

		/// <summary>
        /// The return property is getting or privatly setting the information wether or not the 
        /// will be returned immediatly by using the form item's dialog execution rules.
        /// This value will only be specified if form item output contains a valid dtmf character
        /// value and only if this character is connected to a choice element that specifies a return
        /// value.
        /// </summary>
        public bool Return { get; private set; }
        #endregion

        #region Override Methods 
        /// <summary>
        /// Specifies the parser implementation for choice command. Parser reads the configuration
        /// information from XML and initializes this class accordingly.  
        /// </summary>
        /// <param name="node">XML-Code of this object instance.</param>
        /// <param name="variableScope">Variable scope is used to keep track of variables in voice xml.</param>
        public override void Parse(XmlNode node, NameValueCollection variableScope)
		{
			base.Parse (node, variableScope);

			// Both dtmf and next are required. A missing one makes the indexer return null, and
			// reading its Value then throws.
			this.DTMFRequiredInput = node.Attributes["dtmf"].Value;
			this.Next = node.Attributes["next"].Value;

			// "return" in any case becomes RETURN (null), which hands control back to the dialog
			// instead of naming a target.
			if(this.Next.Equals("return", System.StringComparison.CurrentCultureIgnoreCase))
			{
				this.Next = SpecificElement.RETURN;
			}
			else
			{
				// Removes every "#", so "#menu" gives the id "menu".
				this.Next = this.Next.Replace("#", "");
			}
		}
        #endregion

        #region Methods 
        /// <summary>
        /// returns a form item choice element from form item choice array elements. The array
        /// elements are emitted by the <see cref="SpecificElement.GetSpecificElementByType"/> method.
        /// </summary>
        /// <param name="arrayElements">Array of form item choice elements.</param>
        /// <returns>if form item has at least <b>one</b> element.</returns>
        public static SpecificElementChoice GetElementFromArray(object[] arrayElements)
        {
            // Returns only the first choice element, or null.
            return (SpecificElementChoice)SpecificElement.GetSpecificElementByType(arrayElements, SpecificElement.Types.CHOICE);
        }
        #endregion
    }
}
