/*
 * Reads a VoiceXML audio element's fetchhint and src attributes. When run, it asks the parser
 * actions to play that source.
 */
using System;
using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
    //=============================================================================================
    /// <summary>
    /// Audio element
    /// </summary>
    /// <name>AudioElement</name>
    //=============================================================================================    
    public class AudioElement : CommonElement
    {
        public enum Fetchhints
        {
            prefetch,
            safe
        }

        private Fetchhints m_fetchhint = Fetchhints.safe;
        private string m_strSource = "";

        public Fetchhints Fetchhint
        {
            get
            {
                return m_fetchhint;
            }
        }

        public string Source
        {
            get
            {
                return m_strSource;
            }
        }

        public override void Parse(XmlNode node)
        {
            base.Parse(node);

            //Fetchhint (optional, default value: safe)
            try
            {
                // A missing fetchhint, or one that does not match exactly (Enum.Parse here is
                // case-sensitive), is ignored and the value stays safe.
                m_fetchhint = (Fetchhints)Enum.Parse(typeof(Fetchhints), node.Attributes["fetchhint"].InnerText);
            }
            catch (Exception)
            {
            }

            //Source
            try
            {
                // A missing src attribute leads to an exception on the null attribute, which is
                // reported as a VoiceXmlParseException.
                m_strSource = node.Attributes["src"].InnerText;
            }
            catch (Exception)
            {
                throw new VoiceXmlParseException("An audio object needs an src attribute which could not be found.");
            }
        }

        public override string RunAndReturnNext(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            // The source is passed exactly as parsed, with no variable resolution, together with
            // the parser actions' CustomActionArgument.
            args.ParserActions.OnActionPlaySound(Source, args.ParserActions.CustomActionArgument);

            return null; //Goto next item (in this case our own container end.
        }
    }
}
