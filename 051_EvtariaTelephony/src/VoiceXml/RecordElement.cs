using System;
using System.Xml;
using System.Collections.Specialized;

using Evtaria.Common.Conversion;

namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Record element: plays its prompt and optional beep, then records through the record action,
    /// which can stop on a keypad key; the result goes into the variable named by "name".
    /// </summary>
    public class RecordElement : CommonElement
	{
		private SpecificElementPrompt m_Promt = null;
		private bool m_bDTMFTerminated = false;
		private bool m_bBeepTone = false;
		private int m_nMaxRecordTime = -1;
		private string m_strName = "";

        private SpecificElementPrompt Promt
		{
			get { return m_Promt; }
			set { m_Promt = value; }
		}

		public bool DTMFTerminated
		{ 
			get { return m_bDTMFTerminated; }
			set { m_bDTMFTerminated = value; }
		}
		public bool BeepTone
		{
			get { return m_bBeepTone; }
			set { m_bBeepTone = value; }
		}
		private int MaxRecordTime
		{
			get { return m_nMaxRecordTime; }
			set { m_nMaxRecordTime = value; }
		}
		private string Name
		{
			get { return m_strName; }
			set { m_strName = value; }
		}

        /// <summary>
        /// Every optional attribute falls back to a default when it is missing or unreadable,
        /// because the indexer returns null and the thrown exception is caught.
        /// </summary>
        public override void Parse(XmlNode node)
        {
            base.Parse(node);

            /* parameter is optional [dtmfterm="true" | "false"] */
            try
            {
                // Case-sensitive test: only the exact text "true" turns this on, so "True" or "1"
                // leave it false.
                m_bDTMFTerminated = node.Attributes["dtmfterm"].Value.Equals("true");
            }
            catch (Exception)
            {
                m_bDTMFTerminated = false;
            }

            /* parameter is optional <beep="true">*/
            try
            {
                m_bBeepTone = node.Attributes["beep"].Value.Equals("true");
            }
            catch (Exception)
            {
                m_bBeepTone = false;
            }

            /* get variable name of the record */
            try
            {
                m_strName = node.Attributes["name"].Value;
            }
            catch (Exception)
            {
                m_strName = "";
            }

            /* maxtime in format "15s" in seconds or "15ms" in milleseconds is optional attribute */
            try
            {
                // Example: "15s" gives 15 * 1000 = 15000 and "15ms" gives 15 * 1 = 15, so the
                // stored value is in milliseconds. A bare "15" also gives 15.
                string strMaxtime = node.Attributes["maxtime"].Value;
                int factor = 1;

                // Get number from attribute value
                string recTime = System.Text.RegularExpressions.Regex.Replace(strMaxtime, @"[A-Za-z]{1,}$", "");

                // Get timeunit from attribute value
                if (System.Text.RegularExpressions.Regex.Replace(strMaxtime, @"^\d{1,}", "").Equals("s", StringComparison.OrdinalIgnoreCase))
                {
                    // Only the unit "s" (in any case) scales by 1000. Any other suffix, "ms" among
                    // them, keeps factor 1.
                    factor = 1000;
                }

                // Calculate maximum record time based on the value and factor
                int nMaxRecord = int.Parse(recTime);
                // A value int.Parse cannot read, such as "1.5s" or an empty number, ends in the
                // catch and gives -1. The multiply is unchecked, so a very large count of seconds
                // can wrap.
                m_nMaxRecordTime = nMaxRecord * factor;
            }
            catch (Exception)
            {
                // -1 means no maximum record time was given.
                m_nMaxRecordTime = -1;
            }

            /* initialize prompt of this element if available */
            for (int i = 0; i < SubElements.Length; i++)
            {
                if (SubElements[i] is SpecificElementPrompt)
                {
                    // At most one prompt child is allowed. A second one fails the whole parse.
                    if (Promt != null)
                    {
                        throw new VoiceXmlParseException("More than one base promt in a record is not supported!");
                    }
                    Promt = (SpecificElementPrompt)SubElements[i];
                }
            }
        }

        public override string RunAndReturnNext(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            // Copies the caller's variables into this element's own scope before anything runs.
            VoiceXmlParserInterpreter.SetVariables(m_localVars, colLocalVars);

            // Without keypad termination, recording is left to the base run and no noinput handler
            // is used here.
            if (!DTMFTerminated)
            {
                // No no input recognition needed because input is not terminated by
                // keypad buttons. No-inputs will therefore not occur.
                return base.RunAndReturnNext(args, colLocalVars);
            }
            else
            {
                // Input needs to be terminated by keypad buttons before it will be processed,
                // so there can be noinput, too.
                bool anyNoInput = false;
                // Tells the record action whether a noinput handler exists, so it knows whether a
                // timeout can be handled.
                CommonElement eltNoInput = CommonElement.GetCommonElementByType(this.SubElements, CommonElement.Types.NOINPUT);
                if (eltNoInput != null)
                {
                    anyNoInput = true;
                }

                // run prompt first
                if (Promt != null)
                {
                    Promt.Run(args, m_localVars);
                }

                //play beep sound if it is enabled
                if (BeepTone)
                {
                    args.ParserActions.OnActionPlaySystemSound(SystemSounds.Beep, args.ParserActions.CustomActionArgument);
                }

                // Order matters: prompt, then beep, then recording, so the caller hears the beep
                // just before capture starts.
                try
                {
                    // record value from user, record works like input plus an audio record process
                    RecordWithDTMFOptions options = new RecordWithDTMFOptions(MaxRecordTime, DTMFTerminated, anyNoInput);
                    string strRecordValue = args.ParserActions.OnActionRecord(options, args.ParserActions.CustomActionArgument);

                    // save record if a name was specified
                    if (Name != null && Name.Length > 0)
                    {
                        // The value is written to both scopes so that later elements in this
                        // element and in the caller can see it.
                        LocalVars.Set(Name, strRecordValue);
                        colLocalVars.Set(Name, strRecordValue);
                    }
                }
                catch (VoiceXmlInputTimeoutException)
                {
                    // A timeout with no noinput handler is swallowed, and the element returns null
                    // as it does after a normal recording.
                    if (eltNoInput != null)
                    {
                        return eltNoInput.RunAndReturnNext(args, m_localVars);        
                    }
                }

                return null;
            }
        }
	}
}
