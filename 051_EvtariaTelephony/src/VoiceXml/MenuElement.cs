/*
 * Parses a menu made of one prompt, followed by intermediate elements and then choice elements,
 * and derives one DTMF input length that every choice must share. When DTMF is on, running the
 * menu passes the prompt text and that length to the parser actions. It then returns the Next of
 * the choice whose digits equal the input, or falls back to a nomatch, noinput or matching catch
 * child. With DTMF off the menu runs its children like any container. Matched digits, or null on a
 * fallback, are stored in the caller's scope under the menu's ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using Evtaria.Common;
using Evtaria.Common.Conversion;

namespace Evtaria.Telephony.VoiceXml
{
    public class MenuElement : CommonElement
    {
        /// <summary>
        /// -1 means no length has been derived; Parse sets it from the choices.
        /// </summary>
        private int m_nDTMFInputLength = -1;
        private List<SpecificElementChoice> m_listChoices;
        /// <summary>
        /// Holds the elements between the prompt and the first choice. Run searches only this list
        /// for a SpecificElementSendStatusMessage.
        /// </summary>
        private List<object> m_listPromtDtmfIntermediateElements;

        private SpecificElementPrompt m_Promt;

        // Ob ein Menu auf DTMF Eingabe wartet oder nicht,
        // kann nur zur Kompilierzeit bestimmt werden ...
        public bool DTMFInput { get; set; }

        private List<SpecificElementChoice> Choices
        {
            get
            {
                if (m_listChoices == null)
                {
                    m_listChoices = new List<SpecificElementChoice>();
                }
                return m_listChoices;
            }
            set => m_listChoices = value;
        }

        public List<object> PromtDtmfIntermediateElements
        {
            get
            {
                if (m_listPromtDtmfIntermediateElements == null)
                {
                    m_listPromtDtmfIntermediateElements = new List<object>();
                }
                return m_listPromtDtmfIntermediateElements;
            }
            set => m_listPromtDtmfIntermediateElements = value;
        }

        private SpecificElementPrompt Promt
        {
            get => m_Promt;
            set => m_Promt = value;
        }

        private int DTMFInputLength
        {
            get => m_nDTMFInputLength;
            set => m_nDTMFInputLength = value;
        }

        public override void Parse(XmlNode node)
        {
            // Bearbeiten der Standardelemente ...
            base.Parse(node);

            // DTMF ein oder aus ???
            try
            {
                // Only the exact string true enables DTMF. True, any other value or a missing
                // attribute leaves it off.
                DTMFInput = node.Attributes["dtmf"].Value.Equals("true");
            }
            catch (Exception)
            {
                DTMFInput = false;
            }

            // Bearbeiten der Teilelemente ...
            var dtmfInputLength = new List<int>();
            IList currentElementList = null;
            for (int nIndex = 0; nIndex < SubElements.Length; nIndex++)
            {
                // Children before the prompt are skipped, because currentElementList is still null
                // until then.
                if (SubElements[nIndex] is SpecificElementPrompt)
                {
                    if (Promt != null)
                    {
                        throw new VoiceXmlParseException("More than one base promt in a menu is not supported!");
                    }

                    Promt = (SpecificElementPrompt)SubElements[nIndex];
                    currentElementList = PromtDtmfIntermediateElements;
                }
                else if (currentElementList != null)
                {
                    if (SubElements[nIndex] is SpecificElementChoice)
                    {
                        // Once the first choice is seen, the current list switches to Choices and
                        // never switches back.
                        currentElementList = Choices;
                        var dtmfRequiredInputLength = ((SpecificElementChoice)SubElements[nIndex]).DTMFRequiredInput.Length;
                        if (!dtmfInputLength.Contains(dtmfRequiredInputLength))
                            dtmfInputLength.Add(dtmfRequiredInputLength);
                    }
                    // The first non-choice after the choices ends the scan, and later children go
                    // into neither list. For example, choices 1, 2 and 3 followed by noinput give
                    // length 1, while choices 1 and 12 throw.
                    if (currentElementList is List<SpecificElementChoice> && !(SubElements[nIndex] is SpecificElementChoice))
                    {
                        if (dtmfInputLength.Count != 1)
                        {
                            throw new VoiceXmlParseException("DTMF input values of choice have an incorrect length!");
                        }
                        DTMFInputLength = dtmfInputLength[0];
                        break;
                    }
                    else currentElementList.Add(SubElements[nIndex]);
                }
            }
            // Covers a menu whose last child is a choice, where the loop ended without setting the
            // length. A menu with no choices keeps -1.
            if (currentElementList is List<SpecificElementChoice> && DTMFInputLength == -1)
            {
                if (dtmfInputLength.Count != 1)
                {
                    throw new VoiceXmlParseException("DTMF input values of choice have an incorrect length!");
                }
                DTMFInputLength = dtmfInputLength[0];
            }
        }

        public override string RunAndReturnNext(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            VoiceXmlParserInterpreter.SetVariables(m_localVars, colLocalVars);

            // Without DTMF none of the choice handling below runs.
            if (!DTMFInput)
            {
                return base.RunAndReturnNext(args, m_localVars);
            }

            var hasNoInput = false;
            var hasNoMatch = false;
            var custEventIdentifier = "";
            var custEventCaption = "";
            var argCatchEvents = new List<CatchEvents>();

            CommonElement noInput = GetCommonElementByType(SubElements, Types.NOINPUT);
            CommonElement noMatch = GetCommonElementByType(SubElements, Types.NOMATCH);
            // Only the first catch child's event name is passed to the prompt options.
            var catchEvent = (CatchElement)GetCommonElementByType(SubElements, Types.CATCH);
            var custEvent = SpecificElementSendStatusMessage.GetElementFromArray(PromtDtmfIntermediateElements.ToArray());

            if (noInput != null)
            {
                hasNoInput = true;
            }

            if (catchEvent!=null)
            {
                argCatchEvents.Add(catchEvent.EventName);
            }

            // The status element alone sets the nomatch flag passed to the prompt, whether or not
            // a nomatch child exists.
            if (custEvent != null)
            {
                hasNoMatch = true;
                custEventIdentifier = custEvent.Status;
                custEventCaption = custEvent.Description;
            }

            string strInput = "";

            try
            {
                // Requires a prompt child, since Promt is set only when Parse found one.
                var options = new PromptWithDTMFOptions(Promt.GetText(args.GlobalVars, m_localVars), DTMFInputLength, ' ', hasNoMatch, custEventIdentifier, custEventCaption, hasNoInput, argCatchEvents.ToArray());
                strInput = args.ParserActions.OnActionPromptWithDTMF(options, VoiceXmlParserInterpreter.GetLanguageToUse(args.GlobalLanguage, Promt.Language), args.ParserActions.CustomActionArgument);

                foreach (SpecificElementChoice Choice in Choices)
                {
                    // Exact string comparison, so 01 does not match a choice of 1.
                    if (Choice.DTMFRequiredInput == strInput)
                    {
                        // Records the digits under the menu's ID so later elements can read the
                        // selection.
                        colLocalVars[ID] = strInput;
                        return Choice.Next;
                    }
                }

                // With no match and no nomatch child, execution falls through to return null and
                // the parent continues.
                if (noMatch != null)
                {
                    colLocalVars[ID] = null;
                    return noMatch.RunAndReturnNext(args, m_localVars);
                }
            }
            catch (VoiceXmlInputTimeoutException)
            {
                // A timeout without a noinput child also falls through to null.
                if (noInput != null)
                {
                    colLocalVars[ID] = null;
                    return noInput.RunAndReturnNext(args, m_localVars);
                }
            }
            catch (VoiceXmlEventException eventException)
            {
                var catchElements = CommonElement.GetCommonElementsByType<CatchElement>(this.SubElements);
                if (catchElements != null)
                {
                    var catchElement = catchElements.SingleOrDefault(e => e.EventName == eventException.EventName);
                    if (catchElement != null)
                    {
                        args.EventsToThrow.Add(eventException);
                        // Runs the catch against this menu's own scope, whereas FormElement passes
                        // the caller's scope.
                        return catchElement.RunAndReturnNext(args, m_localVars);
                    }
                }
                throw;
            }
            catch (System.Exception)
            {
                throw;
            }

            return null;
        }
    }
}
