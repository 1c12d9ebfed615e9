/*
 * Turns the raw command-line array into one ready-to-send Message, or into null plus a text for
 * the caller to print. Parse first lets Arguments split switches into a name/value map and copies
 * the known switches into locals. It hex-encodes subject and message when they hold characters
 * outside the code page. It then picks one message kind in a fixed order: help, timestamp error,
 * message status, ticket status, ticket creation, bare-text event, and finally a user message. The
 * helpers supply the logged-on user name, rebuild free text from the raw arguments, and parse
 * numbers leniently.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Principal;

namespace Evtaria.Modules.CommandLineClient
{
	class CmdLineParser
	{
        private Message m_Message;

		public CmdLineParser()
		{
		}

        /// <summary>
        /// Every path that returns null fills strError first, and strError stays empty when a
        /// message is returned. The order of the checks below sets precedence, so a message_id
        /// switch wins over ticket_id and create_ticket given together.
        /// </summary>
        public Message Parse(string[] args, out string strError)
        {
            strError = "";
            Message msg = null;

            string sourceService = "";
            string destinationService = "";
            string from = "";
            string to = "";
            string subject = "";
            string message= "";
            int messageOptions = 0;
            DateTime timestamp = DateTime.MinValue;
            string username = "";
            string password = "";
            int messageID = 0;
            string externalTicketID = "";
            string ticket = "";


            // Lookups on this map return null for switches that were not given, which is what the
            // null tests below rely on.
            Arguments arguments = new Arguments(args);

            Evtaria.Common.Unicode.UnicodeHelper unicodeHelper = new Common.Unicode.UnicodeHelper();
            
            // Switch names the parser interprets itself; in the bare-text path, any other
            // name/value pair is passed through as a custom event parameter.
            List<string> listOfAdditionalArgs = new List<string>();
            listOfAdditionalArgs.Add("?");
            listOfAdditionalArgs.Add("service_to");
            listOfAdditionalArgs.Add("to");
            listOfAdditionalArgs.Add("from");
            listOfAdditionalArgs.Add("msg_options");
            listOfAdditionalArgs.Add("subject");
            listOfAdditionalArgs.Add("message");
            listOfAdditionalArgs.Add("timestamp");
            listOfAdditionalArgs.Add("session_user");
            listOfAdditionalArgs.Add("session_pwd");
            listOfAdditionalArgs.Add("message_id");
            listOfAdditionalArgs.Add("create_ticket");
            listOfAdditionalArgs.Add("create_alert");
            listOfAdditionalArgs.Add("ticket_id");
            listOfAdditionalArgs.Add("alert_id");
            listOfAdditionalArgs.Add("event_text");


            // A ? switch short-circuits everything else and returns the help text through
            // strError.
            if(arguments["?"] != null)
            {
                strError = StringTable.IDS_HELP;
                return null;
            }
            if(arguments["service_to"] != null)
                destinationService = arguments["service_to"];
            if(arguments["to"] != null)
                to = arguments["to"];
            if(arguments["from"] != null)
                from = arguments["from"];
            if(arguments["msg_options"] != null)
                messageOptions = ConvertStringToInt(arguments["msg_options"]);
            if(arguments["subject"] != null)
                subject = arguments["subject"];
            if(arguments["message"] != null)
                message = arguments["message"];
            
            bool UnicodeContent = false;
            // Only the two free-text fields are checked; when either one needs it, both are
            // hex-encoded so they share one encoding, and the unicode flag is OR-ed into the
            // options further down.
            if (unicodeHelper.ContainsStringNonCodepageChars(subject) || unicodeHelper.ContainsStringNonCodepageChars(message))
            {
                UnicodeContent = true;

                subject = unicodeHelper.TextToUnicodeHex(subject);
                message = unicodeHelper.TextToUnicodeHex(message);
            }
            
            // A missing timestamp leaves DateTime.MinValue, which later counts as "not given"; an
            // unparseable one fails the whole call.
            if(arguments["timestamp"] != null && !DateTime.TryParse(arguments["timestamp"], out timestamp))
            {
                strError = StringTable.IDS_ERROR_INVALID_PARAMETERS;
                return null;
            }
            if(arguments["session_user"] != null)
                username = arguments["session_user"];
            if (arguments["session_pwd"] != null)
                password = arguments["session_pwd"];
            if(arguments["message_id"] != null)
                messageID = ConvertStringToInt(arguments["message_id"]);
            // ticket_id and alert_id are alternatives for the same value, as are create_ticket and
            // create_alert; the first of each pair wins when both are present.
            if(arguments["ticket_id"] != null)
                ticket = arguments["ticket_id"];
            else if(arguments["alert_id"] != null)
                ticket = arguments["alert_id"];
            if(arguments["create_ticket"] != null)
                externalTicketID = arguments["create_ticket"];
            else if(arguments["create_alert"] != null)
                externalTicketID = arguments["create_alert"];
    
            if(UnicodeContent)
                messageOptions = messageOptions | 0x00000040; //set unicode flag
            
            // Runs before any message is built, so every message type carries a user name even
            // without session_user.
            if(username.Length == 0)//Set Session user from the one currently logged on
                username = GetCurrentUserName();

            // ConvertStringToInt turns an unparseable id into 0, so message_id:abc does not
            // request a status and parsing falls through to the later cases.
            if(messageID != 0)
            {
                msg = new Message();
                msg.CreateGetStatusMessage(messageID,username, password);
                return msg;
            }
      
            if(ticket.Length != 0)
            {
                msg = new Message();
                msg.CreateGetStatusTicket(ticket, username, password);
                return msg;
            }
            
            if(externalTicketID.Length != 0)
            {
                // Ticket creation needs service_to, to and message; subject and from are not used
                // on this path.
                if(destinationService.Length == 0 || to.Length == 0 || message.Length == 0)
                {
                    strError = StringTable.IDS_ERROR_TICKET_CREATION;
                    return null;
                }
                msg = new Message();
                msg.CreateTicket(externalTicketID, destinationService, to, message, username, password, messageOptions);
                return msg;
            }


            bool legacySyntax = false;
            // True only when no user-message field was given, for example for "disk full" typed
            // without switches: Arguments skips values with no switch before them, so every field
            // stays empty.
            if(sourceService.Length == 0 && destinationService.Length == 0 && to.Length == 0 && 
                from.Length == 0 && subject.Length == 0 &&  message.Length == 0 && messageOptions == 0 &&
                timestamp == DateTime.MinValue)
                legacySyntax = true;

            // An empty command line reaches here with legacySyntax set and is rejected instead of
            // producing an empty event.
            if(args.Length == 0)
            {
                strError = StringTable.IDS_ERROR_INVALID_PARAMETERS;
                return null;
            }

            if(legacySyntax)
            {
                msg = new Message();
               
                //Extract other arguments
                Dictionary<string, string> otherArgsDict = new Dictionary<string, string>();
                StringDictionary otherArgs = arguments.GetParameters();
                foreach(string key in otherArgs.Keys)
                {
                    // Keys are compared lower-cased; StringDictionary already stores them that
                    // way, so -Host:a and -host:b share one key.
                    if(!listOfAdditionalArgs.Contains(key.ToLower()))
                        if(!otherArgsDict.ContainsKey(key))
                            if(otherArgs[key] != null)
                                otherArgsDict.Add(key, otherArgs[key]);
                }
                //get Event Text, either via the event_text option or from the command line without the parameter
                if(arguments["event_text"] != null)
                    message = arguments["event_text"];
                else
                    message = GenerateCommandLineFromParts(args);

                // Holds the unicode flag for the event text alone, since message is replaced here
                // and the new text was not covered by the earlier check.
                int tempOpt = 0;//Unicode possible for event_text argument

                if(unicodeHelper.ContainsStringNonCodepageChars(message))
                    if(!Convert.ToBoolean(tempOpt & 0x00000040))//is not already unicode?
                    {
                        tempOpt = tempOpt | 0x00000040; //set unicode flag
                        message = unicodeHelper.TextToUnicodeHex(message);
                    }
               
                msg.CreateInputEvent(message, username, password, messageOptions | tempOpt);

                // The custom parameters are written after CreateInputEvent, because that call is
                // what creates the XML object they go into.
                Evtaria.Xml.CXMLMessage xml = msg.GetXML();
                //set user defined parameters
                foreach(string key in otherArgsDict.Keys)
                    xml.PutEventParameter(key, otherArgsDict[key]);
                
                return msg;
            }

            // Reached when at least one user-message field was set and no status or ticket switch
            // was; sourceService stays empty on this path.
            msg = new Message();
            msg.CreateUserMessage(sourceService, destinationService, from, to, subject, timestamp, messageOptions, message, username, password);
            return msg;
        }

        /// <summary>
        /// Drops a domain or machine prefix, e.g. "HOST\svc" becomes "svc"; a name without a
        /// backslash is returned unchanged.
        /// </summary>
        private string GetCurrentUserName()
        {
            string userName = WindowsIdentity.GetCurrent().Name;

            int iPos = userName.IndexOf("\\");
            if(iPos != -1)
                userName = userName.Substring(iPos+1);
            
            return userName;
        }
        /// <summary>
        /// Rebuilds free text by joining arguments with single spaces, leaving out those that start
        /// with "-" and contain ":", since those were read as name:value switches. Example:
        /// ["-prio:2", "disk", "full"] gives "disk full", while ["-v", "hi"] keeps both and gives
        /// "-v hi".
        /// </summary>
        private string GenerateCommandLineFromParts(string[] args)
        {
            string appendedCommandLine = "";
            if(args.Length == 0)
                return appendedCommandLine;

            foreach(string arg in args)
            {
                if(arg.StartsWith("-") && arg.IndexOf(":") != -1)
                    continue;

                appendedCommandLine += arg;
                appendedCommandLine += " ";
            }
            // Removes the trailing space left by the loop; the result stays empty when every
            // argument was skipped.
            if(appendedCommandLine.Length > 0)
                appendedCommandLine = appendedCommandLine.Remove(appendedCommandLine.Length-1, 1);
            
            return appendedCommandLine;
        }
       
        /// <summary>
        /// Lenient parse: any exception from Convert.ToInt32, such as for "abc" or a value beyond
        /// the Int32 range, yields 0; a null string also gives 0.
        /// </summary>
        public static int ConvertStringToInt(string strNumber)
        {
            int nNumber = 0;
            
            try
            {
                nNumber = Convert.ToInt32(strNumber);
            }
            catch
            {}
            
            return nNumber;
        }
	}
}
