/*
 * Builds a tree of VoiceXML elements from an XmlNode and walks it at run time. Parse sorts each
 * child node into either a CommonElement subclass, chosen by CreateElement's switch on the node
 * name, or a SpecificElement. If neither fits, it falls back to a plain CommonElement or an
 * unknown SpecificElement, so every child lands in the sub-element list in document order.
 * RunAndReturnNext first copies the caller's variables into the element's own scope, then runs the
 * children in that order. It stops at the first non-null next-target string and passes that string
 * up to its caller. Static helpers search a flat array of children by ID or type, and
 * FindCommonElementByID searches the whole tree recursively.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;
using Evtaria.Common.Conversion;

namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Base for container elements. Its children are kept as plain objects and are tested at run
    /// time for ISpecificElementNext, SpecificElement or CommonElement.
    /// </summary>
    public class CommonElement
    {
        /// <summary>
        /// Children in document order. This order is both the execution order in RunAndReturnNext
        /// and the search order of the static Get helpers.
        /// </summary>
        private readonly List<object> m_listSubElements = new List<object>();
        /// <summary>
        /// Local variable scope of this element. Parse hands it to SpecificElement parsers, and
        /// RunAndReturnNext refreshes it from the caller's scope before running children. It is
        /// protected and not readonly so subclasses can pass it by ref.
        /// </summary>
        protected NameValueCollection m_localVars = new NameValueCollection();

        /// <summary>
        /// Matched against XML node names. unknown is the fallback when a name matches no member.
        /// </summary>
        public enum Types
        {
            unknown,
            MENU,
            FORM,
            FIELD,
            NOINPUT,
            FILLED,
            NOMATCH,
            IF,
            RECORD,
            CATCH,
            AUDIO,
            PROMPT,
            CALLCONNECT,
            CONFERENCE,
            LOOP,
            FOREACH
        }

        public Types ElementType { get; private set; }

        public string ID { get; private set; }

        /// <summary>
        /// Returns a new array copy on each read, so loops that index SubElements repeatedly
        /// allocate each time, and callers cannot change the list through it.
        /// </summary>
        public object[] SubElements => m_listSubElements.ToArray();

        public NameValueCollection LocalVars => m_localVars;

        /// <summary>
        /// Uses CatchElement as the catch type, which is the default for every container except a
        /// conference.
        /// </summary>
        internal static CommonElement CreateElementAndParse(XmlNode subNode)
        {
            return CreateElementAndParse(subNode, typeof(CatchElement));
        }

        /// <summary>
        /// Returns null when the node name maps to no CommonElement type. Parse uses that null as
        /// its signal to try SpecificElement instead.
        /// </summary>
        internal static CommonElement CreateElementAndParse(XmlNode subNode, Type preferedCatchElementType)
        {
            var newCommonElement = CreateElement(subNode, preferedCatchElementType);

            if (newCommonElement == null)
            {
                return null;
            }

            newCommonElement.Parse(subNode);

            return newCommonElement;
        }

        internal static CommonElement CreateElement(XmlNode subNode, Type preferedCatchElementType)
        {
            // Names with no case below, including LOOP, CALLCONNECT and unknown, reach default and
            // return null.
            switch (EnumHelper.ParseToEnum(subNode.Name, true, Types.unknown))
            {
                case Types.MENU:
                    return new MenuElement();
                case Types.FORM:
                    return new FormElement();
                case Types.FIELD:
                    return new FieldElement();
                case Types.IF:
                    return new IfElement();
                case Types.RECORD:
                    return new RecordElement();
                case Types.CATCH:
                    // CatchElement.Create picks the catch subclass from the node and the preferred
                    // type, which is how a conference gets CatchConferenceEventElement children.
                    return CatchElement.Create(subNode, preferedCatchElementType);
                case Types.AUDIO:
                    return new AudioElement();
                // noinput, filled, nomatch and prompt become plain containers. Their ElementType
                // lets parents find them through GetCommonElementByType.
                case Types.NOINPUT:
                    return new CommonElement();
                case Types.FILLED:
                    return new CommonElement();
                case Types.NOMATCH:
                    return new CommonElement();
                case Types.PROMPT:
                    return new CommonElement();
                case Types.CONFERENCE:
                    return new ConferenceElement();
                case Types.FOREACH:
                    return new ForeachElement();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs this element's own children. Subclasses override it to add prompts, loops or
        /// branching.
        /// </summary>
        public virtual string RunAndReturnNext(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            return RunAndReturnNext(SubElements, args, colLocalVars);
        }

        /// <summary>
        /// Returns the first non-null next-target from the children, or null once all have run. A
        /// child implementing ISpecificElementNext ends the run immediately with its Next value,
        /// and later children do not run.
        /// </summary>
        protected virtual string RunAndReturnNext(object[] arraySubElementsToRun, RunInfoArgs args, NameValueCollection colLocalVars)
        {
            // Copies the caller's variables into this element's scope. Children then run against
            // m_localVars, not against colLocalVars.
            VoiceXmlParserInterpreter.SetVariables(m_localVars, colLocalVars);

            foreach (var subElement in arraySubElementsToRun)
            {
                // Checked before each child, so a cancellation stops the run between steps.
                args.ThrowIfCancellationRequested();

                if (subElement is ISpecificElementNext subElementNext)
                {
                    return subElementNext.Next;
                }

                if (subElement is SpecificElement specificElement)
                {
                    specificElement.Run(args, m_localVars);
                }
                else
                {
                    // Catch elements are skipped here. They run only when a subclass handles a
                    // VoiceXmlEventException.
                    if (subElement is CommonElement commonElement && !(subElement is ICatchElement))
                    {
                        // A nested container's non-null result bubbles up and ends this loop as
                        // well. A null result means carry on with the next child.
                        string nextRet = commonElement.RunAndReturnNext(args, m_localVars);
                        if (nextRet != null)
                        {
                            return nextRet;
                        }
                    }
                }
            }

            return null; // Done
        }

        /// <summary>
        /// Subclasses that need a different catch type, such as ConferenceElement, call the
        /// two-argument overload instead.
        /// </summary>
        public virtual void Parse(XmlNode node)
        {
            Parse(node, typeof(CatchElement));
        }

        /// <summary>
        /// Fills the sub-element list, so subclass Parse overrides call this first and only then
        /// read SubElements.
        /// </summary>
        public void Parse(XmlNode node, Type preferedCatchElementType)
        {
            // Der Name bestimmt welches Element vorliegt ...
            try
            {
                // Enum.Parse throws for a name that is not a member, such as vxml, and that case
                // lands in unknown. A node named field upper-cases to FIELD.
                ElementType = (Types)Enum.Parse(typeof(Types), node.Name.ToUpper());
            }
            catch (Exception)
            {
                ElementType = Types.unknown;
            }

            // Die Id des Elementes muss hier nicht bestimmt werden
            // sondern kann auch zu spaeterem Zeitpunkt berechnet
            // werden.
            XmlAttribute idAttribute = node.Attributes["id"];
            // ID stays null when there is no id attribute. GetCommonElementByID then matches such
            // an element only for a null search string.
            if (idAttribute != null)
            {
                ID = idAttribute.Value;
            }

            // Teilelemente des aktuellen Element abarbeiten ...
            foreach (XmlNode subNode in node.ChildNodes)
            {
                // Bestimme ob das einfache Teilelement selbst ein komplexes
                // Element enthaelt ...
                bool bHaveSubElements = false;
                // Only the first child node counts: a node is complex when its first child is an
                // element. A leading text node makes it simple even if elements follow it, as in a
                // prompt holding text and then an audio element.
                foreach (XmlNode subSubNode in subNode.ChildNodes)
                {
                    if (subSubNode.NodeType == XmlNodeType.Element && subNode.FirstChild == subSubNode)
                    {
                        bHaveSubElements = true;
                        break;
                    }
                }
                if (bHaveSubElements)
                {
                    // Wenn selbst wieder komplexes Element enthalten ist, kann dieses 
                    // nur CommonElement-Sematik haben ...
                    CommonElement newCommonElement = CreateElementAndParse(subNode, preferedCatchElementType);
                    if (newCommonElement == null)
                    {
                        SpecificElement newSpecificElement = SpecificElement.CreateElementAndParse(subNode,
                            m_localVars);
                        if (newSpecificElement == null)
                        {
                            newCommonElement = new CommonElement();
                            newCommonElement.Parse(subNode);
                            m_listSubElements.Add(newCommonElement);
                        }
                        else
                        {
                            m_listSubElements.Add(newSpecificElement);
                        }
                    }
                    else
                    {
                        m_listSubElements.Add(newCommonElement);
                    }
                }
                else
                {
                    // Wenn kein komplexes Element vorliegt, dann kann es sowohl
                    // Special Sematik als auch Common_Element Semantik besitzen ...
                    SpecificElement newSpecificElement = SpecificElement.CreateElementAndParse(subNode, m_localVars);
                    if (newSpecificElement == null)
                    {
                        CommonElement newCommonElement = CreateElementAndParse(subNode, preferedCatchElementType);
                        if (newCommonElement == null)
                        {
                            newSpecificElement = new SpecificElement(SpecificElement.Types.unknown);
                            newSpecificElement.Parse(subNode, m_localVars);
                            m_listSubElements.Add(newSpecificElement);
                        }
                        else
                        {
                            m_listSubElements.Add(newCommonElement);
                        }
                    }
                    else
                    {
                        m_listSubElements.Add(newSpecificElement);
                    }
                }
            }
        }

        /// <summary>
        /// Throws VoiceXmlInterpretException instead of returning null when no element matches.
        /// </summary>
        public static CommonElement GetCommonElementByID(object[] arrayElements, string strID)
        {
            int nIndex = 0;
            return GetCommonElementByID(arrayElements, strID, out nIndex);
        }

        /// <summary>
        /// Compares IDs with ==, so the match is exact and case-sensitive. Only direct entries of
        /// the array are searched, not their children.
        /// </summary>
        public static CommonElement GetCommonElementByID(object[] arrayElements, string strID, out int nIndex)
        {
            for (int i = 0; i < arrayElements.Length; i++)
            {
                if (arrayElements[i] is CommonElement element)
                {
                    if (element.ID == strID)
                    {
                        nIndex = i;
                        return element;
                    }
                }
            }

            throw new VoiceXmlInterpretException("Element with id " + strID + " not found");
        }

        /// <summary>
        /// Depth-first search that requires the exact runtime type T. A subclass of T carrying the
        /// ID does not match itself, but the search still descends into its children. Returns null
        /// when nothing matches.
        /// </summary>
        public T FindCommonElementByID<T>(string strID) where T : CommonElement
        {
            if (ID == strID && GetType() == typeof(T))
            {
                return this as T;
            }
            foreach (object element in SubElements)
            {
                if (element is CommonElement)
                {
                    T commonElement = (element as CommonElement).FindCommonElementByID<T>(strID);
                    if (commonElement != null)
                    {
                        return commonElement;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null rather than throwing when no element has that type.
        /// </summary>
        public static CommonElement GetCommonElementByType(object[] arrayElements, Types type)
        {
            int nIndex = -1;
            return GetCommonElementByType(arrayElements, type, out nIndex);
        }

        /// <summary>
        /// Matches with is, so subclasses of T are included. It never returns null, only a possibly
        /// empty list.
        /// </summary>
        public static IEnumerable<T> GetCommonElementsByType<T>(object[] arrayElements) where T : CommonElement
        {
            List<T> resultList = new List<T>();
            foreach (var element in arrayElements)
            {
                if (element is T)
                {
                    resultList.Add(element as T);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Returns the first match in array order, or null.
        /// </summary>
        public static T GetCommonElementByType<T>(object[] arrayElements) where T : CommonElement
        {
            foreach (object element in arrayElements)
            {
                if (element is T)
                {
                    return element as T;
                }
            }

            return null;
        }

        /// <summary>
        /// nIndex is -1 when nothing matches. Only CommonElement entries are checked, so
        /// SpecificElement children are never found here.
        /// </summary>
        public static CommonElement GetCommonElementByType(object[] arrayElements, Types type, out int nIndex)
        {
            for (int i = 0; i < arrayElements.Length; i++)
            {
                if (arrayElements[i] is CommonElement element)
                {
                    if (element.ElementType == type)
                    {
                        nIndex = i;
                        return element;
                    }
                }
            }

            nIndex = -1;
            return null;
        }
    }
}
