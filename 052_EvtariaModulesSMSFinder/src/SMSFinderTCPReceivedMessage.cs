/*
 * Parses one inbound SMS pushed by the gateway over TCP and turns it into an inbound user message
 * for the module. Parse expects, one per line: a header line, an Authentication line, a
 * Data-Length line, an optional blank line, username and password when authentication is ON,
 * optional routing lines, then sender, date, time and the message text. GetXmlMessage writes each
 * non-empty field into the mm_message header and body. Parse reports errors through its out
 * parameter and may still return a result holding only the message body.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using Evtaria.Common.Definitions;
using Evtaria.Xml;

namespace Evtaria.Modules.SMSFinder
{
    public class SMSFinderTCPReceivedMessage
    {
        public string From { get; private set; }
        public string HeaderFromString { get; private set; }
        public bool AuthenticationOn { get; private set; }
        public int DataLength { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public string Destination { get; private set; }
        public string DateString { get; private set; }
        public string TimeString { get; private set; }
        /// <summary>
        /// The date is a two-digit year, then month and day, followed by a 24-hour time. Parsing
        /// uses the invariant culture, and any failure, including missing strings, yields null.
        /// </summary>
        public DateTime? Timestamp 
        { 
            get
            {
                try
                {
                    return DateTime.ParseExact(DateString + " " + TimeString, "yy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
                catch
                {
                    return null;
                }
            }
        }
        public string Message { get; private set; }

        public CXMLMessage GetXmlMessage()
        {
            CXMLMessage msgRet = CXMLMessage.CreateUserMessage();

            msgRet.PutNode("mm_message/mm_header/@subtype", "inbound");
            msgRet.PutNode("mm_message/mm_header/@mediatype_from", MediaType.MediaTypesToString(MediaType.MediaTypes.Sms));
            // The password is written only when a username is present too.
            if (!string.IsNullOrEmpty(Username))
            {
                msgRet.PutNode("mm_message/mm_header/@username", Username);
                if (!string.IsNullOrEmpty(Password))
                {
                    msgRet.PutNode("mm_message/mm_header/@password", Password);
                }
            }
            if (!string.IsNullOrEmpty(Message))
            {
                msgRet.PutNode("mm_message/mm_body", Message);
            }
            if(!string.IsNullOrEmpty(From))
            {
                msgRet.PutNode("mm_message/mm_header/@from", From);
            }
            if(!string.IsNullOrEmpty(Destination))
            {
                msgRet.PutNode("mm_message/mm_header/@to", Destination);
            }
            if (Timestamp.HasValue)
            {
                // ParseExact gives a DateTime of unspecified kind, which ToUniversalTime treats as
                // local time before converting.
                msgRet.PutNode("mm_message/mm_header/@timestamp", Timestamp.Value.ToUniversalTime());
            }
            else if (!string.IsNullOrEmpty(DateString) && !string.IsNullOrEmpty(TimeString))
            {
                msgRet.PutNode("mm_message/mm_header/@timestamp", string.Format("{0} {1}", DateString, TimeString));
            }

            return msgRet;
        }

        public static SMSFinderTCPReceivedMessage Parse(string strReceivedMessage, out string strError)
        {
            // strMessageBody starts as the whole raw text and is narrowed to the lines after the
            // header once they are known. The catch block returns it as the message, so a
            // malformed header still yields the text.
            string strMessageBody = strReceivedMessage;
            strError = null;
            SMSFinderTCPReceivedMessage retMessage = new SMSFinderTCPReceivedMessage();
            try
            {
                List<string> strContentLines = new List<string>();
                bool bIncludeLine = false;
                string[] strArrContentLines = strReceivedMessage.Split(new char[] { '\n' });

                //remove empty lines at the beginning
                for (int i = 0; i < strArrContentLines.Length; i++)
                {
                    // Once the first non-blank line is seen, every later line is kept, so only
                    // leading blank lines are dropped. Carriage returns are trimmed from each
                    // line's ends, so CRLF input splits like LF input.
                    if (strArrContentLines[i].Trim() != string.Empty)
                    {
                        bIncludeLine = true;
                    }

                    strArrContentLines[i] = strArrContentLines[i].Trim(new char[] { '\r' });

                    if (bIncludeLine)
                    {
                        strContentLines.Add(strArrContentLines[i]);
                    }
                }
                strArrContentLines = strContentLines.ToArray();

                // Seven lines is the shortest form without authentication: header, Authentication,
                // Data-Length, sender, date, time and one text line. With authentication, two more
                // lines are needed.
                if (strArrContentLines.Length < 7)
                {
                    strError = "Number of lines invalid";
                    return null;
                }

                retMessage.HeaderFromString = strArrContentLines[0];

                string[] strAuthField = strArrContentLines[1].Split(new char[] { ':' });

                // The value after the first colon is compared case-insensitively with ON. A line
                // without a colon throws here and ends in the catch path.
                retMessage.AuthenticationOn = strAuthField[1].Trim().Equals("ON", StringComparison.InvariantCultureIgnoreCase);
                if (retMessage.AuthenticationOn && strArrContentLines.Length < 9)
                {
                    strError = "Number of lines invalid";
                    return null;
                }

                string[] strArrDataLength = strArrContentLines[2].Split(new char[] { ':' });
                retMessage.DataLength = int.Parse(strArrDataLength[1].Trim());

                int iPos = 3;

                // A blank line after Data-Length separates the headers from the content and is
                // skipped.
                if(strArrContentLines[3].Trim().Length == 0)
                {
                    iPos++;
                }

                if (retMessage.AuthenticationOn)
                {
                    retMessage.Username = strArrContentLines[iPos++];
                    retMessage.Password = strArrContentLines[iPos++]; 
                }

                List<string> tempMessages = new List<string>();
                for (int i = iPos; i < strArrContentLines.Length; i++)
                {
                    tempMessages.Add(strArrContentLines[i]);
                }
                strMessageBody = string.Join("\r\n", tempMessages.ToArray());


                // Scans for the line where the sender starts. A line like 12:abc, whose part
                // before the colon is a whole number, marks routing: abc becomes Destination and
                // the sender is the next line. A line starting with + or a digit is taken as the
                // sender itself. Other lines, including ones with a non-numeric part before the
                // colon, are skipped.
                for (int i = iPos; i < strArrContentLines.Length; i++)
                {
                    iPos = i;
                    string strMessage = strArrContentLines[i];
                    if (strMessage.IndexOf(":") != -1) //routed to external server, so prune that information away
                    {
                        string[] destSplit = strMessage.Split(':');
                        int iTmpParseResult;
                        if (int.TryParse(destSplit[0], out iTmpParseResult)) //ok, definitely routed to external server
                        {
                            retMessage.Destination = destSplit[1];
                            iPos++;
                            break;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    if (strMessage.Length > 0)
                    {
                        char cFirstChar = strMessage[0];
                        if (cFirstChar == '+') //beginning of message header (beginning with the from field)
                        {
                            break;
                        }
                        else if (char.IsNumber(cFirstChar)) //routed to external server (no identification identificator was sent), so prune that information aways
                        {
                            break;
                        }
                        else //message content, maybe appended to previous message
                        {
                            continue;
                        }
                    }
                    if (i == strArrContentLines.Length) //a message content without header, which is okay...
                    {
                        retMessage.Message = strMessageBody;
                        return retMessage;
                    }
                }

                // If the scan found no start, iPos is on the last line and the reads below run
                // past the end. The resulting exception returns the body-only result from the
                // catch block.
                retMessage.From = strArrContentLines[iPos++];
                retMessage.DateString = strArrContentLines[iPos++];
                retMessage.TimeString = strArrContentLines[iPos++];

                StringBuilder sbMessageBuilder = new StringBuilder();
                for (int i = iPos; i < strArrContentLines.Length; i++)
                {
                    // AppendLine ends every text line, including the last, with the environment
                    // newline.
                    sbMessageBuilder.AppendLine(strArrContentLines[i]);
                }

                retMessage.Message = sbMessageBuilder.ToString();

                return retMessage;
            }
            catch (Exception ex)
            {
                strError = string.Format("Exception parsing message: {0}", Evtaria.Common.ExceptionHandling.ExceptionHelper.GetExceptionAsText(ex));
                retMessage.Message = strMessageBody;
                return retMessage;

            }
        }
    }
}
