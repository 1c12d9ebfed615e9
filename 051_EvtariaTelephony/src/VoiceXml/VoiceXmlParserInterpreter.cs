using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using System.Threading;

namespace Evtaria.Telephony.VoiceXml
{
    ///  <summary>
    /// Class for interpreting VoiceXml documents.
    ///  </summary>
    ///  <remarks>
    /// 	<para/>
    /// Its not really the a fullfeatured version of VoiceXml. But it is sufficient
    ///  for most common telephony tasks like the following:
    ///  <code>
    /// <vxml version="2.0" xml:lang="en-US">
    ///	<form>
    ///		<var name="balance"/>
    ///		<block>
    ///		<prompt>
    ///		Your balance is
    ///		</prompt>		
    ///		<if cond="1 &gt; 0">
    ///			<prompt>
    ///			positive
    ///			</prompt>
    ///		<elseif cond="1 &lt; 0" />
    ///			<prompt>
    ///			negative
    ///			</prompt>
    ///		<else/>
    ///			<prompt>			
    ///			zero
    ///			</prompt>
    ///		</if>
    ///		</block>
    ///		<prompt>
    ///		    Calling Joe
    ///		</prompt>
    ///		<playaudio src="test.wav">
    ///		<disconnect/>
    ///		<if cond="PersonCall.Joe" timeout="120" termchar="#">
    ///			<transfer destexpr="PersonCall.Joe"/>
    ///		<elseif cond="PersonCall.Manager"/>			
    ///			<transfer destexpr="Manager.SMS.TelephoneNumber"/>
    ///		</if>
    /// </form>
    /// </vxml>
    ///  </code>
    ///  </remarks>
    public class VoiceXmlParserInterpreter
    {
        #region fields

        /// <summary>
        /// Element list
        /// </summary>
        List<object> m_listElements = new List<object>();
        /// <summary>
        /// Global Var List
        /// </summary>
        NameValueCollection m_globalVars = new NameValueCollection();

        /// <summary>
        /// Created on first read of Actions, so callbacks are never null unless a caller replaces
        /// them.
        /// </summary>
        private VoiceXmlParserActions m_Actions = null;
        #endregion fields

        #region properties

        /// <summary>
        /// Gets the VoiceXml document.
        /// </summary>
        /// <value>The VoiceXml document.</value>
        public XmlDocument VXml { get; private set; }

        /// <summary>
        /// Gets the parser actions.
        /// </summary>
        /// <value>The parser actions.</value>
        public VoiceXmlParserActions Actions
        {
            get
            {
                if (m_Actions == null)
                {
                    m_Actions = new VoiceXmlParserActions();
                }
                return m_Actions;
            }
        }
        /// <summary>
        /// Gets the elements.
        /// </summary>
        /// <value>The elements.</value>
        public object[] Elements
        {
            get
            {
                // Returns a new array copy on every read. Loops that read Elements repeatedly
                // allocate each time.
                return m_listElements.ToArray();
            }
        }

        /// <summary>
        /// Gets the global vars.
        /// </summary>
        /// <value>The global vars.</value>
        public NameValueCollection GlobalVars
        {
            get
            {
                return m_globalVars;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance is parsed.
        /// </summary>
        /// <value><c>true</c> if this instance is parsed; otherwise, <c>false</c>.</value>
        public bool Parsed { get; private set; }

        /// <summary>
        /// Gets or sets the language which is used for speak prompts or playback
        /// </summary>
        /// <value>The language.</value>
        public string Language { get; set; }

        /// <summary>
        /// Gets the cancellation token. The action (if canceled) which is executed will
        /// always throw a System.OperationCanceledException and defaults to VoiceXmlParserActions.OnActionCanceled if it is not
        /// overwritten.
        /// </summary>
        public CancellationToken CancellationToken
        {
            get
            {
                return CancellationTokenSource.Token;
            }
        }

        List<object> EventsToThrow { get; } = new List<object>();
        /// <summary>
        /// One source per interpreter. Once cancelled it stays cancelled, so the instance cannot
        /// run again after Cancel.
        /// </summary>
        CancellationTokenSource CancellationTokenSource { get; } = new CancellationTokenSource();

        #endregion properties

        #region methods

        /// <summary>
        ///  Parses the specified VoiceXmlDocument.
        /// </summary>
        /// <param name="voiceXmlDocument">The voice XML document.</param>
        public void Parse(XmlDocument voiceXmlDocument)
        {
            // Elements are appended to the existing list, so parsing a second document on the same
            // instance keeps the first document's elements.
            this.VXml = voiceXmlDocument;

            this.Language = ParseLanguageInformation(voiceXmlDocument.DocumentElement);

            foreach (XmlNode node in voiceXmlDocument.DocumentElement.ChildNodes)
            {
                bool containsChildElements = false;
                // A node counts as having child elements only when its very first child node is an
                // element. A leading whitespace or text node makes this false.
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.NodeType == XmlNodeType.Element && node.FirstChild == childNode)
                    {
                        containsChildElements = true;
                        break;
                    }
                }

                // Nodes with element children are tried as CommonElement first. Other nodes are
                // tried as SpecificElement first. Unknown nodes fall back to the type that was
                // preferred.
                if (containsChildElements)
                {
                    CommonElement commonElement = CommonElement.CreateElementAndParse(node);
                    if (commonElement != null)
                    {
                        m_listElements.Add(commonElement);
                    }
                    else
                    {
                        SpecificElement specificElement = SpecificElement.CreateElementAndParse(node, m_globalVars);
                        if (specificElement != null)
                        {
                            m_listElements.Add(specificElement);
                        }
                        else
                        {
                            // I don't know this element, it may be some external defined component
                            commonElement = new CommonElement();
                            commonElement.Parse(node);
                            m_listElements.Add(commonElement);
                        }
                    }
                }
                else
                {
                    SpecificElement specificElement = SpecificElement.CreateElementAndParse(node, m_globalVars);
                    if (specificElement != null)
                    {
                        m_listElements.Add(specificElement);
                    }
                    else
                    {
                        CommonElement commonElement = CommonElement.CreateElementAndParse(node);
                        if (commonElement != null)
                        {
                            m_listElements.Add(commonElement);
                        }
                        else
                        {
                            // I don't know this element, it may be some external defined component
                            specificElement = new SpecificElement(SpecificElement.Types.unknown);
                            specificElement.Parse(node, m_globalVars);
                            m_listElements.Add(specificElement);
                        }
                    }
                }
            }
            this.Parsed = true;
        }

        /// <summary>
        /// Gets the CommonElement by type.
        /// </summary>
        /// <typeparam name="T">The type of the element</typeparam>
        /// <returns>The instance type of the object found or null</returns>
        public T GetCommonElementByType<T>()
            where T : CommonElement
        {
            return CommonElement.GetCommonElementByType<T>(this.Elements);
        }

        /// <summary>
        /// Gets the SpecificElement by type.
        /// </summary>
        /// <typeparam name="T">The type of the element</typeparam>
        /// <returns>The instance type of the object found or null</returns>
        public T GetSpecificElementByType<T>()
            where T : SpecificElement
        {
            return SpecificElement.GetSpecificElementByType<T>(this.Elements);
        }

        /// <summary>
        /// Interprets this instance.
        /// </summary>
        public void Interpret()
        {
            // Parse sets Parsed, so Parse must always come before Interpret.
            if (!Parsed)
            {
                throw new VoiceXmlNotParsedException("A vxml document must be parsed before it can be interpreted. Call Parse() first.");
            }

            // Search the ID of the first element
            string strNextElementID = null;
            // A common element or null could be specified as first element instead of a specific element with an id (needed for subdialogs)
            CommonElement firstCommonElement = null;
            // The first element that is either ISpecificElementNext or CommonElement decides the
            // start. Elements matching neither are skipped.
            foreach (object element in this.Elements)
            {
                if (element is ISpecificElementNext)
                {
                    strNextElementID = ((ISpecificElementNext)element).Next;
                    break;
                }
                else if (element is CommonElement)
                {
                    // Run directly without an ID lookup, so an element with a null ID can still
                    // start the dialog.
                    firstCommonElement = element as CommonElement;
                    strNextElementID = firstCommonElement.ID;
                    break;
                }
            }

            try
            {
                RunInfoArgs runInfoArgs = new RunInfoArgs(this) { ParserActions = this.Actions, GlobalVars = m_globalVars, GlobalLanguage = Language, EventsToThrow = EventsToThrow };
                // Run elements begining with the first element ID
                while (strNextElementID != null || firstCommonElement != null)
                {
                    ThrowIfCancellationRequested();

                    int nIndexOfNextElement = -1;
                    // For the first common element the index stays -1, so no preceding specific
                    // elements run before it.
                    CommonElement nextElement = firstCommonElement != null ? firstCommonElement : CommonElement.GetCommonElementByID(this.Elements, strNextElementID, out nIndexOfNextElement);
                    firstCommonElement = null;

                    // Before each looked-up element, every SpecificElement before it runs again,
                    // from nearest to furthest. For example, a target at index 3 runs indices 2, 1
                    // and 0 in that order.
                    if (nIndexOfNextElement > 0)
                    {
                        // Search over the previous elements from current element for specific elements and run them
                        for (int nPrevElementIndex = nIndexOfNextElement - 1; nPrevElementIndex >= 0; nPrevElementIndex--)
                        {
                            ThrowIfCancellationRequested();
                            if (this.Elements[nPrevElementIndex] is SpecificElement)
                            {
                                SpecificElement specificElement = (SpecificElement)this.Elements[nPrevElementIndex];
                                // A fresh, empty ignore list on every run, so no variable is
                                // skipped.
                                NameValueCollection varsToIgnore = new NameValueCollection();
                                specificElement.Run(runInfoArgs, varsToIgnore);
                            }
                        }
                    }

                    string strReturn = nextElement.RunAndReturnNext(runInfoArgs, m_globalVars);
                    // An empty string keeps the previous next ID.
                    if (strReturn != "")
                    {
                        strNextElementID = strReturn;
                    }
                }
                // Running out of elements takes the same path as an explicit disconnect, so
                // OnActionDisconnect runs in both cases.
                throw new VoiceXmlInterpretDisconnectException(); // disconnect when there are no more elements
            }
            catch (VoiceXmlInterpretDisconnectException)
            {
                Actions.OnActionDisconnect(Actions.CustomActionArgument);
            }
            catch (System.OperationCanceledException)
            {
                Actions.OnActionCanceled(Actions.CustomActionArgument);
            }
        }

        /// <summary>
        /// Cancels the execution of this instance and throws a System.OperationCanceledException which is by default handled by the OnActionCanceled action which can be overwritten.
        /// </summary>
        public void Cancel()
        {
            // The check avoids cancelling twice. Cancel can be called from another thread while
            // Interpret runs.
            if (!CancellationTokenSource.IsCancellationRequested)
                CancellationTokenSource.Cancel();
        }
        /// <summary>
        /// Gets a value indicating whether this instance is cancellation requested.
        /// </summary>
        /// <value><c>true</c> if this instance is cancellation requested; otherwise, <c>false</c>.</value>
        public bool IsCancellationRequested
        {
            get
            {
                return CancellationToken.IsCancellationRequested;
            }
        }
        /// <summary>
        /// Throws if cancellation requested.
        /// </summary>
        public void ThrowIfCancellationRequested()
        {
            CancellationToken.ThrowIfCancellationRequested();
        }
        #endregion methods

        #region statics

        /// <summary>
        /// Returns null when the node has no attributes or no xml:lang attribute.
        /// </summary>
        public static string ParseLanguageInformation(XmlNode node)
        {
            if (node.Attributes == null) return null;

            XmlAttribute nameAttr = node.Attributes["xml:lang"];
            if (nameAttr == null)
            {
                return null;
            }

            return nameAttr.InnerText;
        }

        /// <summary>
        /// Sets the variables.
        /// </summary>
        /// <param name="variableScopeToSetTo">The variable scope to set to.</param>
        /// <param name="variableScopeToGetFrom">The variable scope to get from.</param>
        public static void SetVariables(NameValueCollection variableScopeToSetTo, NameValueCollection variableScopeToGetFrom)
        {
            // Copies each key from the source into the target, overwriting any value already
            // there. Keys only in the target are kept.
            foreach (string strKey in variableScopeToGetFrom.AllKeys)
            {
                // If NameName still exists in the wrong scope then delete it
                if (Array.IndexOf(variableScopeToSetTo.AllKeys, strKey) != -1)
                {
                    variableScopeToSetTo.Remove(strKey);
                }
                // Set stores the joined values of a multi-valued key, for example "a,b", as one
                // value.
                variableScopeToSetTo.Set(strKey, variableScopeToGetFrom[strKey]);
            }
        }

        /// <summary>
        /// Determins whether a list of exception names are match a given exception
        /// </summary>
        /// <param name="arrayEventNames">The array event names.</param>
        /// <param name="exception">The exception.</param>
        /// <returns></returns>
        public static bool IsExceptionEventMatch(string[] arrayEventNames, Exception exception)
        {
            // Compares only the short type name, exactly and case-sensitively. Base classes do not
            // match, so a VoiceXmlInterpretDisconnectException matches only its own name, not
            // "VoiceXmlInterpretException". Returns false for an empty array.
            foreach (string strEventName in arrayEventNames)
            {
                if (exception.GetType().Name == strEventName)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the language to use
        /// </summary>
        /// <param name="globalLanguage">Language of the Document</param>
        /// <param name="promptLanguage">The prompt language.</param>
        /// <returns></returns>
        public static string GetLanguageToUse(string globalLanguage, string promptLanguage)
        {
            // The prompt language wins whenever it is set. For example, ("en-US", "de-DE") gives
            // "de-DE" and ("en-US", null) gives "en-US". Both empty returns the prompt value.
            if (string.IsNullOrEmpty(globalLanguage))
            {
                return promptLanguage;
            }
            else if (string.IsNullOrEmpty(promptLanguage))
            {
                return globalLanguage;
            }
            else
            {
                return promptLanguage;
            }
        }
        #endregion statics
    }
}
