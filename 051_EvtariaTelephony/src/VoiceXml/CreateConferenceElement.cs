/*
 * Parses a createConference element that requires a code attribute and may embed a vxml child
 * document. At run time it resolves variables in the code and passes both the code and the
 * document to OnActionCreateConference.
 */
using System;
using System.Xml;
using System.Collections.Specialized;

namespace Evtaria.Telephony.VoiceXml
{
    public class CreateConferenceElement : SpecificElement
    {
        public string Code
        {
            get; set;
        }
        public XmlDocument VoiceXmlConference
        { get; set; }

        public CreateConferenceElement()
            : base(Types.CREATECONFERENCE)
        {

        }
        
        public override void Parse(XmlNode node, NameValueCollection variableScope)
        {
            base.Parse(node, variableScope);

            if (node.Attributes["code"] != null)
            {
                this.Code = node.Attributes["code"].InnerText;
            }
            // Rejects an empty code attribute as well as a missing one.
            if (string.IsNullOrEmpty(Code))
                throw new VoiceXmlParseException("An createConference object needs a code attribute.");

            //Parse subelement vxml
            try
            {
                // Each vxml child replaces the document, so the last one wins. Without any vxml
                // child VoiceXmlConference stays null and no error is raised.
                foreach (XmlNode subElementConference in node.ChildNodes)
                {
                    if (subElementConference.Name.Equals("vxml", StringComparison.CurrentCultureIgnoreCase))
                    {
                        VoiceXmlConference = new XmlDocument();
                        // OuterXml serialises the child so it loads as a standalone document. Load
                        // errors are wrapped in VoiceXmlParseException carrying the original
                        // message.
                        VoiceXmlConference.LoadXml(subElementConference.OuterXml);
                    }
                }
            }
            catch (Exception ex)
            {

                throw new VoiceXmlParseException("An createConference object needs a valid vxml child element (type=\"conference\"). Vxml could not be parsed: " + ex.Message);
            }
        }

        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            // Variables are resolved on every run, so the same parsed element can yield different
            // codes.
            var resolvedCode = ResolveVariablesInAttributeValue(this.Code, args.GlobalVars, colLocalVars);
            CreateConferenceArguments param = new CreateConferenceArguments() { AlertCode = resolvedCode, VXml = this.VoiceXmlConference };
            args.ParserActions.OnActionCreateConference(param);
        }
    }
}
