using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Collections.Specialized;

using Evtaria.Common.Conversion;

namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// A specific element is any voice xml element that either contains a specific meaning or
    /// is not a form item. Voice xml form items are using a dialog and are usually awaiting
    /// a feedback or input from the user. Specific elements will execute their action immediately so there
    /// will be no dialog execution.
    /// Each specific element is stored in the <see cref="SpecificElementType"/> property.
    /// </summary>
    public class SpecificElement
    {
        /// <summary>
        /// Simple struct that encapsules a placeholder for variables in vxml data parts (e.g. prompts)
        /// </summary>
        private struct Placeholder
        {
            /// <summary>
            /// Getter and Setter for placeholder key.
            /// </summary>
            public string Key { get; private set; }

            /// <summary>
            /// Constructor. Initializes key.
            /// </summary>
            /// <param name="strKey">Key of variable.</param>
            public Placeholder(string strKey)
            {
                this.Key = strKey;
            }
        }


        /// <summary>
        /// Constant value to signal a break after executing this element inside the interpreter.
        /// It is used as return value of the <see cref="ISpecificElementNext.Next"/> property.
        /// Result of this return value is, that the interpreter stops executing of the formitems
        /// and return the elemetns outputs.
        /// </summary>
        public const string BREAK = "<<BREAK>>";

        /// <summary>
        /// Constant value to signal the interpretation of form item should be returned to dialog
        /// to check wether or not it is possible to jump to a next (special) element.
        /// </summary>
        public const string RETURN = null;

        /// <summary>
        /// Current elements element type.
        /// </summary>
        public Types SpecificElementType { get; private set; }
        /// <summary>
        /// Holds plain strings and Placeholder entries in document order. Run resolves them against
        /// the variables.
        /// </summary>
        private List<object> XmlDataParts { get; set; } = new List<object>();

		/// <summary>
        /// Constructor that sets the current element type.
        /// </summary>
        /// <param name="type">New element type.</param>
        public SpecificElement(Types type)
		{
			this.SpecificElementType = type;
		}

        /// <summary>
        /// Reads the current xml code to parses an element of type <see cref="SpecificElement"/>.
        /// </summary>
        /// <param name="subNode">Current xml node.</param>
        /// <param name="colVars">Variable collection with all current variables.</param>
        /// <returns>Specific element or null if the XmlNode contains an unsupported voice xml element.</returns>
        internal static SpecificElement CreateElementAndParse(XmlNode subNode, NameValueCollection colVars)
        {
            // commonElement XmlNode that is read from XmlParser
            var specElt = CreateElementByName(subNode.Name);
            // Unsupported tag names give null, so the caller can skip them without an exception.
            if (specElt == null)
            {
                return null;
            }

            specElt.Parse(subNode, colVars);

            return specElt;
        }

        /// <summary>
        /// Creates a new instance of a <see cref="SpecificElement"/>.
        /// </summary>
        /// <param name="strName">Name of the specific element</param>
        /// <returns>Specific element or null, if element name is unsupported.</returns>
        internal static SpecificElement CreateElementByName(string strName)
        {
            // Tag names are matched without regard to case, and unrecognised names map to unknown.
            // CONFERENCE has no case here and so also gives null.
            switch (EnumHelper.ParseToEnum<SpecificElement.Types>(strName, true, SpecificElement.Types.unknown))
            {
                case SpecificElement.Types.PROMPT:
                    return new SpecificElementPrompt();
                case SpecificElement.Types.CHOICE:
                    return new SpecificElementChoice();
                case SpecificElement.Types.GOTO:
                    return new SpecificElementGoto();
                case SpecificElement.Types.GOSUB:
                    return new SpecificElementGoSub();
                case SpecificElement.Types.RETURN:
                    return new SpecificElementReturn();
                case SpecificElement.Types.BREAK:
                    return new SpecificElementBreak();
                case SpecificElement.Types.ASSIGN:
                    return new SpecificElementAssign();
                case SpecificElement.Types.REPROMPT:
                    return new SpecificElementReprompt();
                case SpecificElement.Types.DISCONNECT:
                    return new SpecificElementDisconnect();
                case SpecificElement.Types.SENDSTATUSMESSAGE:
                    return new SpecificElementSendStatusMessage();
                case SpecificElement.Types.SENDMESSAGE:
                    return new SpecificElementSendMessage();
                case SpecificElement.Types.VAR:
                    return new SpecificElementVar();
                case SpecificElement.Types.ELSE:
                    return new SpecificElementElse();
				case SpecificElement.Types.ELSEIF:
					return new SpecificElementElseIf();
				case SpecificElement.Types.THROW:
					return new SpecificElementThrow();
                case SpecificElement.Types.AUDIO:
                    return new SpecificElementAudio();
                case SpecificElement.Types.CALLCONNECT:
                    return new CallConnectElement();
                case SpecificElement.Types.CALLCONNECTACCEPT:
                    return new CallConnectAcceptElement();
                case SpecificElement.Types.CALLTRANSFER:
                    return new CallTransferElement();
                case SpecificElement.Types.RESOLVEUSERNAME:
                    return new ResolveUserNameElement();
                case SpecificElement.Types.CREATECONFERENCE:
                    return new CreateConferenceElement();
                case SpecificElement.Types.JOINCONFERENCE:
                    return new JoinConferenceElement();
                case SpecificElement.Types.WAITLOOPSTART:
                    return new WaitLoopStartElement();
                case SpecificElement.Types.WAITLOOPSTOP:
                    return new WaitLoopStopElement();
                case SpecificElement.Types.GETITEMCOUNT:
                    return new GetItemCountElement();
                case SpecificElement.Types.SELECTITEMS:
                    return new SelectItemsElement();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs the code in a specific element.
        /// </summary>
        /// <param name="args">Arguments that contain all variables, actions, events.</param>
        /// <param name="colLocalVars">Local variable collection of the current subroutine.</param>
        public virtual void Run(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            // specific elements do not need to overwrite this method
            // if the element contains any special interpretation instruction it should overwrite it
            // and do execute the element type.
        }

        /// <summary>
        /// Reads the configuration information of any specific element in xml notation given in the
        /// xml node parameter.
        /// </summary>
        /// <param name="node">The current xml notation to read an element type from.</param>
        /// <param name="variableScope">Variable scope is used to keep track of variables in voice xml.</param>
        public virtual void Parse(XmlNode node, NameValueCollection variableScope)
		{
			// set default type, if it is not yet set
			if(this.SpecificElementType == SpecificElement.Types.undefined)
			{
				// set the form item type from xml node
				// form items type should be listed in the SpecificElement.Types enumeration
				// if element is unknown than exception is thrown
				try
				{
					// Only reached for the undefined type. Every subclass shown passes a fixed
					// type to the constructor, so this only runs for such a base instance.
					this.SpecificElementType = (SpecificElement.Types)Enum.Parse(typeof(SpecificElement.Types), node.Name.ToUpper());
				}
				catch(Exception)
				{
					this.SpecificElementType = SpecificElement.Types.unknown;
				}
			}
        }

		/// <summary>
		/// Returns the first match in array order, or null if there is none. Non-SpecificElement
		/// entries are skipped.
		/// </summary>
		public static SpecificElement GetSpecificElementByType(object[] arrayElements, SpecificElement.Types type)
		{
			foreach(object elt in arrayElements)
			{
				if((elt is SpecificElement))
				{
					SpecificElement specElt = (SpecificElement)elt;
					if(specElt.SpecificElementType == type)
					{
						return specElt;
					}
				}
			}

			return null;
		}

        /// <summary>
        /// Returns every element of type T, derived types included, in array order. It is never
        /// null, but it can be empty.
        /// </summary>
        public static IEnumerable<T> GetSpecificElementsByType<T>(object[] arrayElements) where T: SpecificElement
        {
            List<T> result = new List<T>();
            foreach (object elt in arrayElements)
            {
                if (elt is T subelement)
                {
                    result.Add(subelement);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a specific element by its type - usually used for executing SpecificElementChoice.
        /// </summary>
        /// <param name="arrayElements">Array of objects that is returned by the <see cref="CommonElement.SubElements"/> property.</param>
        /// <returns>Returns a <see cref="SpecificElement"/> if the item of the type specified could be found or <b>null</b>, if not.</returns>
        public static T GetSpecificElementByType<T>(object[] arrayElements) where T : SpecificElement
        {
            foreach (object elt in arrayElements)
            {
                if (elt is T)
                {
                    return elt as T;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets all data parts from currently parsed xml and tries to resolve variables that are found
        /// as placeholders. All data parts are organized in <see cref="XmlDataParts"/> as string or
        /// placeholder objects. This method runs over all those elements and resolves the variable names
        /// by check the global and local variable scope. Method concats a string from all data parts and
        /// returns it.
        /// Method is usually called by the runmethod of  the current element.
        /// </summary>
        /// <param name="globalVars">Global variables scope.</param>
        /// <param name="localVars">Local variables scope.</param>
        /// <returns>String, representing the all data parts concated and variables are resolved.</returns>
        protected virtual string ResolveVariablesInDataPartsToString(NameValueCollection globalVars, NameValueCollection localVars)
        {
            string strResult = "";
            foreach (string strDataPart in this.ResolveVariablesInDataPartsToStringArray(globalVars, localVars))
            {
                // A resolved part that looks like a Windows path is rejected, because plain text
                // output cannot carry a file reference.
                if (IsFilePath(strDataPart))
                {
                    throw new VoiceXmlInterpretException("A text contains a path to another object that must be resolved separatetly.");
                }

                strResult += strDataPart;
            }

            return strResult;
        }

        /// <summary>
        /// Gets all data parts from currently parsed xml and tries to resolve variables that are found
        /// as placeholders. All data parts are organized in <see cref="XmlDataParts"/> as string or
        /// placeholder objects. This method runs over all those elements and resolves the variable names
        /// by check the global and local variable scope. Method creates a string collection from all data parts and
        /// returns it.
        /// Method is usually called by the runmethod of  the current element.
        /// </summary>
        /// <param name="globalVars">Global variables scope.</param>
        /// <param name="localVars">Local variables scope.</param>
        /// <returns>String array, representing the all data parts concated and variables are resolved.</returns>
        protected virtual string[] ResolveVariablesInDataPartsToStringArray(NameValueCollection globalVars, NameValueCollection localVars)
        {
            List<string> strResult = new List<string>();
            foreach (object oDataPart in this.XmlDataParts)
            {
                string dataPart = "";
                if (oDataPart is string)
                {
                    dataPart = oDataPart.ToString();
                }
                else if (oDataPart is SpecificElement.Placeholder)
                {
                    Placeholder placeholder = (Placeholder)oDataPart;

                    // Global variables take precedence over local ones with the same name.
                    if (Array.IndexOf<string>(globalVars.AllKeys, placeholder.Key) == -1)
                    {
                        if (Array.IndexOf<string>(localVars.AllKeys, placeholder.Key) == -1)
                        {
                            // A placeholder whose name is in neither scope is an error at run
                            // time, not at parse time.
                            throw new VoiceXmlInterpretException("Variable was not assigned before prompt should be executed!");
                        }

                        dataPart = localVars[placeholder.Key];
                    }
                    else
                    {
                        dataPart = globalVars[placeholder.Key];
                    }
                }

                // Empty parts are dropped, so they take no part in the spacing rules below.
                if (!string.IsNullOrEmpty(dataPart))
                {
                    strResult.Add(dataPart);
                }
            }

            // cleanup datapart concatenation: 
            char[] charsToTrim = new char[] { ' ', '\r', '\n', '\t' };
            // remove alle empty chars in the first element's beginning and the last element's end
            for (int i = 0; i < strResult.Count; i++)
            {
                // The loop trims only the outer ends of the whole sequence. Between two
                // neighbouring parts it keeps at most one space, e.g. "Hello \n" + "Bob" gives
                // "Hello " + "Bob".
                if (i == 0)
                {
                    strResult[i] = strResult[i].TrimStart(charsToTrim);
                }

                if (i == strResult.Count - 1)
                {
                    strResult[i] = strResult[i].TrimEnd(charsToTrim);
                }
                else
                {
                    // all other elements should end with an single space character so concatenation is better.
                    string trimmedNext = strResult[i].TrimEnd(charsToTrim);
                    if (trimmedNext.Length < strResult[i].Length)
                    {
                        strResult[i] = trimmedNext + " ";
                        // The next part's leading whitespace is removed so the single space added
                        // here is not doubled.
                        strResult[i + 1] = strResult[i + 1].TrimStart(charsToTrim);
                    }
                    else
                    {
                        trimmedNext = strResult[i + 1].TrimStart(charsToTrim);
                        if (trimmedNext.Length < strResult[i + 1].Length)
                        {
                            // The gap is moved to the front of the next part as one space, e.g.
                            // "Hello" + "  Bob" gives "Hello" + " Bob".
                            strResult[i + 1] = " " + trimmedNext;
                        }
                    }
                }
            }

            return strResult.ToArray();
        }

        /// <summary>
        /// Gets all data parts from currently parsed xml and adds them to the <see cref="XmlDataParts"/>
        /// collection. This is used to check variables at runtime. 
        /// </summary>
        /// <param name="node">Xml node containing the data parts.</param>
        protected virtual void ParseVariablesInDataParts(XmlNode node)
        {
            foreach (XmlNode n in node)
            {
                if (n.NodeType == XmlNodeType.Text)
                {
                    string strText = n.InnerText;

                    this.XmlDataParts.Add(strText);
                }
                else if (n.NodeType == XmlNodeType.Element)
                {
                    // Only value children are allowed in text. Any other child element fails
                    // parsing.
                    if (n.Name != "value")
                    {
                        throw new VoiceXmlParseException(string.Format("The following element in a text prompt is unsupported: {0}", n.Name));
                    }

                    XmlAttribute attr = n.Attributes["expr"];
                    if (attr == null)
                    {
                        throw new VoiceXmlParseException("Value element in prompt text has no expression name.");
                    }

                    // The expr text is stored as a variable name and resolved when the element
                    // runs.
                    this.XmlDataParts.Add(new Placeholder(attr.Value));
                }
            }
        }

        /// <summary>
        /// Resolve Embedded String, i.e. "Hello $(firstname) $(lastname)." with firstname='Scott' and lastname='Tiger'
        /// returns 'Hello Scott Tiger.'
        /// </summary>
        /// <param name="strAttributeValue">Embedded String</param>
        /// <param name="globalVars">Root-Element variables</param>
        /// <param name="localVars">Local-Element variables</param>
        /// <returns>Returns a String, with resovled variables.</returns>
        public static string ResolveVariablesInAttributeValue(string strAttributeValue, NameValueCollection globalVars, NameValueCollection localVars)
        {
            if (String.IsNullOrEmpty(strAttributeValue))
                return strAttributeValue;

            string result = "";
            int lastIdx = 0;
            int idx = 0;
            // Example: with first=Ann, "Hi $(first)!" gives "Hi Ann!". Global names are checked
            // first, then local ones.
            while ((idx = strAttributeValue.IndexOf("$(", lastIdx)) >= 0)
            {
                int idxEnd = strAttributeValue.IndexOf(")", idx);
                if (idxEnd > idx)
                {
                    string strVarName = strAttributeValue.Substring(idx + 2, idxEnd - (idx + 2));
                    if (Array.IndexOf<string>(globalVars.AllKeys, strVarName) >= 0)
                    {
                        result += strAttributeValue.Substring(lastIdx, idx - lastIdx);
                        result += globalVars[strVarName];
                        lastIdx = idxEnd + 1;
                    }
                    else if (Array.IndexOf<string>(localVars.AllKeys, strVarName) >= 0)
                    {
                        result += strAttributeValue.Substring(lastIdx, idx - lastIdx);
                        result += localVars[strVarName];
                        lastIdx = idxEnd + 1;
                    }
                    else
                    {
                        // Unknown names are left as written. The scan continues just past "$(", so
                        // the name and ")" are copied as plain text afterwards.
                        result += strAttributeValue.Substring(lastIdx, idx - lastIdx);
                        result += "$(";
                        lastIdx = idx + 2;
                    }
                }
                else
                {
                    // A "$(" with no closing ")" after it is copied through as it is.
                    result += strAttributeValue.Substring(lastIdx, idx - lastIdx);
                    result += "$(";
                    lastIdx = idx + 2;
                }
            }

            result += strAttributeValue.Substring(lastIdx);
            return result;
        }

        public static bool IsFilePath(string strPath)
        {
            // Matches a drive letter, a backslash and optional word-character folders, e.g.
            // "C:\audio\hi.wav". The final name part is optional, so "C:\" alone also matches.
            string REGEXP_FILE_PATH = @"^[A-Za-z]{1,1}\:\\(\w{1,}\\)*((\w{1,}\.\w{3,3})$|\w{1,}$)?";

            if (Regex.IsMatch(strPath, REGEXP_FILE_PATH))
            {
                return true;
            }

            return false;
        }

		public enum Types
		{
			/// <summary>
			/// undefined (0) is the default before a type is set; unknown marks a tag name that
			/// could not be mapped.
			/// </summary>
			undefined = 0,
			unknown	= 1,
			PROMPT = 2,
			CHOICE = 3,
			GOTO = 4,
			GOSUB = 5,
			RETURN = 6,
			BREAK = 7,
			ASSIGN = 8,
			REPROMPT = 9,
			DISCONNECT = 10,
			SENDSTATUSMESSAGE = 11,
			SENDMESSAGE = 12,
			VAR = 13,
			ELSE = 14,
			ELSEIF = 15,
			THROW = 16,
            AUDIO = 17,
            CALLCONNECT = 18,
            CALLCONNECTACCEPT = 19,
            CALLTRANSFER = 20,
            RESOLVEUSERNAME = 21,
            CREATECONFERENCE = 22,
            CONFERENCE = 23,
            JOINCONFERENCE = 24,
            WAITLOOPSTART = 25,
            WAITLOOPSTOP = 26,
            GETITEMCOUNT = 27,
            SELECTITEMS = 28
    }
	}
}
