using System;
using System.Xml;
using System.Collections.Specialized;


namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// Goto specifies an unconditional jump to another specific element or common element.
	/// </summary>
	public class SpecificElementGoto : SpecificElement, ISpecificElementNext
	{
        #region Constructors 
        /// <summary>
        /// Constructor. Simply calls the base constructor. Sets the element type to <see cref="SpecificElement.Types.GOTO"/>.
        /// </summary>
        public SpecificElementGoto() 
			: base(SpecificElement.Types.GOTO)
		{
		}
        #endregion

        #region Private Variables 
        /// <summary>
        /// Raw next attribute, kept exactly as parsed.
        /// </summary>
        private string m_strNext = "";		// private value where public value comes from
        #endregion

        #region Public Properties 
        /// <summary>
        /// Next is simply used to return the next property to the interpreter instance
        /// so it can continue to process the form item.
        /// </summary>
        public string Next
		{
			get
			{
				// Every "#" is removed on each read, so "#start" resolves to the element id
				// "start".
				return m_strNext.Replace("#", "");
				
			}
		}
        #endregion

        #region Overriden Methods 
        /// <summary>
        /// Specifies the parser implementation for Goto command. Parser reads the configuration
        /// information from XML and initializes this class accordingly.  
        /// </summary>
        /// <param name="node">XML-Code of this object instance.</param>
        /// <param name="variableScope">Variable scope is used to keep track of variables in voice xml.</param>
        public override void Parse(XmlNode node, NameValueCollection variableScope)
        {
            // The next attribute is required. Without it, reading its Value throws.
            base.Parse (node, variableScope);

            // goto needs a "next" attribute which specifies the target element as with id
            m_strNext = node.Attributes["next"].Value;
        }
        #endregion
    }
}
