/*
 * Parses a VoiceXML call connect element that names a team by code or address, an optional alert
 * text, one embedded vxml document for the callee and any number of wait loops. Running it
 * resolves variables in the three attributes and builds a variable scope from the global and local
 * variables. Everything is then handed to OnActionCallConnect as CallConnectArguments.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;

namespace Evtaria.Telephony.VoiceXml
{
    //=============================================================================================
    /// <summary>
    /// Connects a call to the on-call person of a team, given by team code or team address.
    /// </summary>
    /// <name>CallConnectElement</name>
    //=============================================================================================
    public class CallConnectElement : SpecificElement
    {        
        public string TeamCode
        {
            get;
            set;
        }

        public string TeamAddress
        {
            get;
            set;
        }

        public string AlertText
        {
            get;
            set;
        }

        public XmlDocument VoiceXml
        {
            get;
            set;
        }

        public List<WaitLoop> WaitLoops
        {
            get;
            set;
        }

        public CallConnectElement()
            : base(SpecificElement.Types.CALLCONNECT)
        {
            WaitLoops = new List<WaitLoop>();
        }

        public override void Parse(XmlNode node, NameValueCollection variableScope)
        {
            base.Parse(node, variableScope);

            // Each attribute is optional on its own, but the check below requires at least one of
            // teamCode and teamAddress.
            if (node.Attributes["teamCode"] != null)
            {
                TeamCode = node.Attributes["teamCode"].InnerText;
            }

            if (node.Attributes["alertText"] != null)
            {
                AlertText = node.Attributes["alertText"].InnerText;
            }

            if (node.Attributes["teamAddress"] != null)
            {
                TeamAddress = node.Attributes["teamAddress"].InnerText;
            }

            if (String.IsNullOrEmpty(TeamCode) && String.IsNullOrEmpty(TeamAddress))
            {
                throw new VoiceXmlParseException("An callconnect object needs an teamCode or teamAddress attribute.");
            }

            try
            {
                VoiceXml = null;

                //Loop through child nodes and search nodes that are defined by the caller
                //to contain the prompt for the callee.
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    // When there are several vxml children, each one replaces the previous
                    // document, so the last one is kept.
                    if (childNode.Name.Equals("vxml", StringComparison.CurrentCultureIgnoreCase))
                    {
                        VoiceXml = new XmlDocument();
                        VoiceXml.LoadXml(childNode.OuterXml);
                    }

                    if (childNode.Name.Equals("waitLoop", StringComparison.CurrentCultureIgnoreCase))
                    {
                        WaitLoop waitLoop = new WaitLoop();
                        // Wait loops are appended in document order. The scope is passed by
                        // reference, so a loop may replace it for the loops parsed after it.
                        waitLoop.Parse(childNode, ref variableScope);
                        WaitLoops.Add(waitLoop);
                    }
                }
            }
            catch (Exception exc)
            {
                // Any failure while loading vxml or parsing a wait loop is reported as a vxml
                // parse error that carries the original message.
                throw new VoiceXmlParseException("An callconnect object needs a valid vxml child element. Vxml could not be parsed: " + exc.Message);
            }

            // A node without a vxml child is rejected even when its wait loops parsed.
            if (VoiceXml == null)
            {
                throw new VoiceXmlParseException("An callconnect object needs a valid vxml child element.");
            }
        }

        /// <summary>
        /// Attribute values are resolved on each run rather than at parse time, so the same element
        /// can reach different destinations as variables change.
        /// </summary>
        public override void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            //Resolve destination variables, if any
            string strDestination = ResolveVariablesInAttributeValue(TeamAddress, args.GlobalVars, colLocalVars);

            //Resolve teamCode variables, if any
            string strTeamCode = ResolveVariablesInAttributeValue(TeamCode, args.GlobalVars, colLocalVars);

            //Resolve alert text variables, if any
            String desiredAlertText = ResolveVariablesInAttributeValue(AlertText, args.GlobalVars, colLocalVars);

            //Create scoped variables that the user is going to use in his vxml and waitLoops
            NameValueCollection scopedVars = new NameValueCollection(args.GlobalVars);
            // Working on the copy leaves args.GlobalVars unchanged while SetVariables combines the
            // local variables into scopedVars.
            VoiceXmlParserInterpreter.SetVariables(scopedVars, colLocalVars);

            //Prepare arguments for action
            CallConnectArguments arguments = new CallConnectArguments()
            {
                Destination = new CallConnectOnCallPersonOfTeam()
                {
                    Address = strDestination,
                    TeamCode = strTeamCode
                },

                VXml = VoiceXml,
                Variables = scopedVars,
                WaitLoops = WaitLoops,
                AlertText = desiredAlertText,
                Language = args.GlobalLanguage
            };

            // The vxml document and the WaitLoops list are passed as the same instances this
            // element holds, not as copies.
            args.ParserActions.OnActionCallConnect(arguments);
        }
    }
}
