/*
 * Runs a field: it plays the prompt, collects DTMF digits through the parser actions, stores them
 * under the field's name, and then runs its filled child. On an input timeout it runs its noinput
 * child if one exists. Parse adds only the required name attribute on top of the common parsing.
 */
using System;
using System.Collections.Specialized;
using System.Xml;

namespace Evtaria.Telephony.VoiceXml
{
    public class FieldElement : CommonElement
    {
        private string m_strName;

        public string Name => m_strName;

        public override void Parse(XmlNode node)
        {
            // Bearbeiten der Standardelemente ...
            base.Parse(node);

            // Name des Feldes ermitteln ...
            try
            {
                // A missing name attribute throws NullReferenceException here, which is reported
                // as VoiceXmlParseException.
                m_strName = node.Attributes["name"].Value;
            }
            catch (Exception)
            {
                throw new VoiceXmlParseException("A field has no name associated with it.");
            }
        }

        public override string RunAndReturnNext(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            VoiceXmlParserInterpreter.SetVariables(m_localVars, colLocalVars);

            // Prompt and filled are checked at run time, not at parse time, so a field missing
            // either one parses fine and fails only when it is reached.
            var prompt = SpecificElementPrompt.GetElementFromArray(SubElements);
            var filled = GetCommonElementByType(SubElements, Types.FILLED);

            if (prompt == null)
            {
                throw new VoiceXmlInterpretException("Field contains no promt.");
            }
            if (filled == null)
            {
                throw new VoiceXmlInterpretException("Field contains no filled.");
            }

            var strInput = "";
            try
            {
                // Passes -1 and '#' where MenuElement passes its choice length and a space.
                var options = new PromptWithDTMFOptions(prompt.GetText(args.GlobalVars, m_localVars), -1, '#');
                strInput = args.ParserActions.OnActionPromptWithDTMF(options, VoiceXmlParserInterpreter.GetLanguageToUse(args.GlobalLanguage, prompt.Language), args.ParserActions.CustomActionArgument);
                // The input is written to both the field's own scope and the caller's scope, so
                // later siblings can read it by the field name.
                LocalVars.Set(Name, strInput);
                colLocalVars.Set(Name, strInput);

                return filled.RunAndReturnNext(args, m_localVars);
            }
            catch (VoiceXmlInputTimeoutException)
            {
                // Without a noinput child a timeout is swallowed, the field returns null and the
                // parent continues. Other exceptions propagate.
                var noInput = GetCommonElementByType(SubElements, Types.NOINPUT);

                if (noInput != null)
                {
                    return noInput.RunAndReturnNext(args, m_localVars);
                }
            }

            return null;
        }
    }
}
