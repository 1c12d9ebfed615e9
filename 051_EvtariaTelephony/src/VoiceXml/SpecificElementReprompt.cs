using System;
using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
	/// <summary>
	/// Implementes the reprompt element. Reprompts play the prompt of any form item manual by
	/// using the prompt action.
	/// </summary>
	/// 
	public class SpecificElementReprompt : SpecificElement, ISpecificElementNext
	{
        /// <summary>
        /// Counts reprompts. It starts at 1 and only goes up for the life of this instance.
        /// </summary>
        private int m_nLoop = 1;
        /// <summary>
        /// 0 means unlimited. The default allows 3 passes.
        /// </summary>
        private int m_nMaxLoops = 3;

        #region Constructors 
        public SpecificElementReprompt() 
			: base(SpecificElement.Types.REPROMPT)
		{
		}
        #endregion

        #region Public Properties 
        public int MaxLoops { get { return m_nMaxLoops; } }

        /// <summary>
        /// Next is simply used to return the next property to the interpreter instance
        /// so it can continue to process the form item. The return form item returns a <b>null</b>
        /// value which will stop the interpreter from processing the dialog more.
        /// </summary>
        public string Next
		{
			get
			{
                // Reading Next counts as one reprompt, so every read has a side effect. With the
                // default 3, the second and third reads return "" and the fourth returns null.
                ++this.m_nLoop;
				if(m_nMaxLoops == 0 || this.m_nLoop <= m_nMaxLoops)
				{
					return "";
				}
				else
				{
					return null;
				}
			}
		}
        #endregion

        #region Override Methods 
        /// <summary>
        /// Specifies the parser implementation for reprompt command. Parser reads the configuration
        /// information from XML and initializes this class accordingly.  
        /// </summary>
        /// <param name="node">XML-Code of this object instance.</param>
        /// <param name="variableScope">Variable scope is used to keep track of variables in voice xml.</param>
        public override void Parse(XmlNode node, NameValueCollection variableScope)
		{
			base.Parse (node, variableScope);

            // get optional maximum reprompt loops
            if (node.Attributes["maxloops"] != null && Int32.TryParse(node.Attributes["maxloops"].Value, out m_nMaxLoops))
            {
                // Negative values are clamped to 0, which means unlimited. A value that cannot be
                // parsed makes TryParse set the field to 0, which is also unlimited.
                if (m_nMaxLoops < 0)
                    m_nMaxLoops = 0;
            }
		}
        #endregion

        #region Methods 
        /// <summary>
        /// Returns the first reprompt in the array, or null.
        /// </summary>
        public static SpecificElementReprompt GetElementFromArray(object[] arrayElements)
        {
            return (SpecificElementReprompt)SpecificElement.GetSpecificElementByType(arrayElements, SpecificElement.Types.REPROMPT);
        }
        #endregion
    }
}
