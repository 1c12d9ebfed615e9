using System;
using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// This element is used to assign variables specified by an expression
    /// and to change their value.
	/// </summary>
	public class SpecificElementAssign : SpecificElement
    {
        #region Constructors 
        /// <summary>
        /// Constructor. Simply calls the base constructor. Sets the element type to <see cref="SpecificElement.Types.ASSIGN"/>.
        /// </summary>
        public SpecificElementAssign() 
			: base(SpecificElement.Types.ASSIGN)
		{
		}
        #endregion

        #region Public Properties 
        /// <summary>
        /// Both attributes are required at parse time. Expression is matched as a variable name,
        /// not evaluated.
        /// </summary>
        public string Name { get; private set; } = "";
        public string Expression { get; set; } = "";
        #endregion

        #region Override Methods 
        /// <summary>
        /// Specifies the parser implementation for assign command. Parser reads the configuration
        /// information from XML and initializes this class accordingly.  
        /// </summary>
        /// <param name="node">XML-Code of assign element.</param>
        /// <param name="variableScope">Variable scope is used to keep track of variables in voice xml.</param>
        public override void Parse(XmlNode node, NameValueCollection variableScope)
		{
			base.Parse (node, variableScope);

			this.Name = node.Attributes["name"].Value;
			this.Expression = node.Attributes["expr"].Value;
		}

		/// <summary>
		/// Runs the specific element. Gets songle variables and changes its value.
		/// </summary>
		/// <param name="args">Further arguments that could be used to execute specific element.</param>
		/// <param name="colLocalVars">Local variables, resolved for the current form item.</param>
		public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
		{
           // Copies the local variable named by Expression into Name, but only in scopes where
           // Name already exists. If Expression is not a local variable, nothing changes.
           foreach(string varName in colLocalVars.AllKeys)
            {
                if (varName == Expression)
                {
                    if (Array.IndexOf(colLocalVars.AllKeys, Name) != -1)
                    {
                        colLocalVars.Set(Name, colLocalVars[varName]);
                    }
                    if (Array.IndexOf(args.GlobalVars.AllKeys, Name) != -1)
                    {
                        args.GlobalVars.Set(Name, colLocalVars[varName]);
                    }
                }                
            }       
        }
		#endregion
	}
}
