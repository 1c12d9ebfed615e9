/*
 * Parses a VoiceXML catch element whose event attribute must name a CatchEvents value, and chooses
 * which catch element class to instantiate for a node.
 */
using System;
using System.Xml;
using Evtaria.Common.Conversion;

namespace Evtaria.Telephony.VoiceXml
{
	//=============================================================================================
	/// <summary>
	/// Catch element
	/// </summary>
    /// <name>CatchElement</name>
	//=============================================================================================
    public class CatchElement : CommonElement, ICatchElement
    {
        private CatchEvents m_EventName;

        /// <summary>
        /// Returns an instance of preferedCatchElementType only when it implements ICatchElement
        /// and accepts the node's event name. Any other outcome, including a failing constructor or
        /// a missing event attribute, gives a plain CatchElement. The result is not parsed yet.
        /// </summary>
        public static CommonElement Create(XmlNode node, Type preferedCatchElementType)
        {
            try
            {
                CommonElement catchElement = Activator.CreateInstance(preferedCatchElementType) as CommonElement;

                if (catchElement is ICatchElement)
                {
                    if ((catchElement as ICatchElement).IsEventNameSupported(node.Attributes["event"].InnerText))
                    {
                        return catchElement;
                    }
                }
            }
            catch
            {
            }

            return new CatchElement();
        }

		public CatchEvents EventName
		{
			get
			{
				return m_EventName;
			}
            set
            {
                m_EventName = value;
            }
		}

		public override void Parse(XmlNode node)
		{
			base.Parse(node);

			//Event
			try
			{
				// Case is ignored, so an event name in any letter case maps to its enum member.
				m_EventName = (CatchEvents)Enum.Parse(typeof(CatchEvents), node.Attributes["event"].InnerText, true);
			}
			catch (Exception)
			{
				throw new VoiceXmlParseException("A catch element has no valid event attribute which is required in this implementation.");
			}
		}

        public bool IsEventNameSupported(string strEventName)
        {
            return EnumHelper.TryParseToEnum<CatchEvents>(strEventName) != null;
        }
    }
}
