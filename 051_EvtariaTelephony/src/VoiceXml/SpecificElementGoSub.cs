using System;
using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// Implements the dialog's method that is used to jump to dialogs that are specifed inside
	/// the form item. The dialogs are defined as global variables that can be referenced
	/// by specifying their variable id. It is possible to return from subdialgo to the parent
	/// dialog.
	/// </summary>
	public class SpecificElementGoSub : SpecificElement, ISpecificElementGoSub
	{
        #region Constructors 
        /// <summary>
        /// Constructor. Simply calls the base constructor. Sets the element type to <see cref="SpecificElement.Types.GOSUB"/>.
        /// </summary>
        public SpecificElementGoSub() 
			: base(SpecificElement.Types.GOSUB)
		{
		}
        #endregion

        #region Private Variables 
        /// <summary>
        /// Raw "to" attribute. Run uses the To property, which removes any "#" from this
        /// value.
        /// </summary>
        private string m_strTo = "";		// private value where public value comes from
        #endregion

        #region Public Properties 
        /// <summary>
        /// To is used to return the next property to the interpreter instance
        /// so it can check what dialog should be executed next by the processing form item.
        /// </summary>
        public string To
		{
			get
			{
				return m_strTo.Replace("#", "");
				
			}
		}
        #endregion

        #region Overriden Methods 

        /// <summary>
        /// Specifies the parser implementation for go sub command. Parser reads the configuration
        /// information from XML and initializes this class accordingly.  
        /// </summary>
        /// <param name="node">XML-Code of this object instance.</param>
        /// <param name="variableScope">Variable scope is used to keep track of variables in voice xml.</param>
        public override void Parse(XmlNode node, NameValueCollection variableScope)
        {
            // The to attribute is required. Without it, reading its Value throws.
            base.Parse (node, variableScope);

            // gosub needs a "to" attribute which specifies the target element as with id
            m_strTo = node.Attributes["to"].Value;        
        }

		/// <summary>
		/// Executes the gosub command. Gosub commands will be executed until they are returned
		/// to a normal state by using a return element.
		/// </summary>
		/// <param name="args">RunInfoArgs info arguments.</param>
		/// <param name="colLocalVars">Set of current global vars, parent form item's local and own local vars.</param>
		public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
		{
			string strFromElement = this.To;
			// Keeps running elements, each naming the next, until one returns null or empty, or
			// names an id that cannot be found.
			while(!string.IsNullOrEmpty(strFromElement))
			{
                 //Stop Processing if cancelled.
                args.ThrowIfCancellationRequested();

                CommonElement getElement = CommonElement.GetCommonElementByID(args.Context.Elements, strFromElement);
                // Cleared first so that a missing element ends the loop instead of repeating it.
                strFromElement = null;
                if (getElement != null)
                {
                    strFromElement = getElement.RunAndReturnNext(args, colLocalVars);
                }
            }
        }
        #endregion
    }
}
