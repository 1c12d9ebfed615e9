/*
 * Splits an if element's flat child list into an if branch, any elseif branches and an else
 * branch, using the else and elseif marker children as dividers. At run time it runs the first
 * branch whose condition holds. Conditions are calls of the form name(arg1,arg2), which the host
 * evaluates through OnActionIfEvaluationFunction after each argument is resolved against global
 * and local variables. Each branch runs through the base RunAndReturnNext, so the branch's first
 * next-target is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;
using Evtaria.Common;
using Evtaria.Common.Conversion;

namespace Evtaria.Telephony.VoiceXml
{
    public class IfElement : CommonElement
    {
        /// <summary>
        /// Holds the children that follow an else marker. Filled in Parse and created lazily by
        /// StatementsElse.
        /// </summary>
        private List<object> m_listStatementsElse;

        /// <summary>
        /// One entry per elseif marker in document order, each with its own statement list.
        /// </summary>
        private List<ConditionalElements> m_listStatementsElseIf;

        private ConditionalElements m_StatementIf;

        /// <summary>
        /// Die Iniitalbedingung ...
        /// </summary>
        public ConditionalElements StatementIf
        {
            get => m_StatementIf;
            set => m_StatementIf = value;
        }

        public List<object> StatementsElse
        {
            get
            {
                if (m_listStatementsElse == null)
                {
                    m_listStatementsElse = new List<object>();
                }
                return m_listStatementsElse;
            }
            set => m_listStatementsElse = value;
        }

        public List<ConditionalElements> StatementsElseIf
        {
            get
            {
                if (m_listStatementsElseIf == null)
                {
                    m_listStatementsElseIf = new List<ConditionalElements>();
                }
                return m_listStatementsElseIf;
            }
            set => m_listStatementsElseIf = value;
        }

        public override void Parse(XmlNode node)
        {
            base.Parse(node);

            try
            {
                // A missing cond attribute throws NullReferenceException here, which is reported
                // as a parse error.
                m_StatementIf = new ConditionalElements(node.Attributes["cond"].Value);
            }
            catch (Exception)
            {
                throw new VoiceXmlParseException("Condition of if element could not be parsed.");
            }

            IList Elements = null;

            // For example, children A, elseif(c2), B, else, C give if [A], elseif c2 [B] and else
            // [C]. The marker elements themselves are not stored in any branch.
            for (int i = 0; i < SubElements.Length; i++)
            {
                if (SubElements[i] is SpecificElementElse)
                {
                    Elements = StatementsElse;
                }
                else if (SubElements[i] is SpecificElementElseIf)
                {
                    SpecificElementElseIf ElseIfElement = (SpecificElementElseIf)SubElements[i];

                    StatementsElseIf.Add(new ConditionalElements(ElseIfElement.Condition));
                    // ConditionalElements is a struct, but its List is a shared reference, so
                    // adding to this list fills the entry stored in StatementsElseIf.
                    Elements = StatementsElseIf[StatementsElseIf.Count - 1].ConditionalStatements;
                }
                else
                {
                    // Elements stays null only until the first marker, so children before any
                    // marker go to the if branch.
                    if (Elements == null)
                    {
                        Elements = StatementIf.ConditionalStatements;
                    }

                    Elements.Add(SubElements[i]);
                }
            }
        }

        public override string RunAndReturnNext(RunInfoArgs args, NameValueCollection colLocalVars)
        {
            VoiceXmlParserInterpreter.SetVariables(m_localVars, colLocalVars);

            // Conditions are evaluated in order and evaluation stops at the first true one, so the
            // host is not called for later conditions.
            if (EvaluateCondition(StatementIf.Condition, args, colLocalVars))
            {
                return RunAndReturnNext(StatementIf.ConditionalStatements.ToArray(), args, colLocalVars);
            }

            foreach (ConditionalElements ElseIfElement in StatementsElseIf)
            {
                if (EvaluateCondition(ElseIfElement.Condition, args, colLocalVars))
                {
                    return RunAndReturnNext(ElseIfElement.ConditionalStatements.ToArray(), args, colLocalVars);
                }
            }

            // With no else marker StatementsElse is an empty list, so the result is null.
            return RunAndReturnNext(StatementsElse.ToArray(), args, colLocalVars);
        }

        /// <summary>
        /// Only function-call conditions are supported. Anything else, such as x == 1, throws
        /// VoiceXmlInterpretException.
        /// </summary>
        private bool EvaluateCondition(string strCondition, RunInfoArgs args, NameValueCollection colLocalVars)
        {
            var methodNameStartIndex = strCondition.IndexOf('(');
            var methodNameEndIndex = strCondition.LastIndexOf(')');

            var custMethodName = "";
            var arrCustMethArgs = new List<object>();
            // The start index must be above 0, so a condition beginning with ( has no name and is
            // rejected. The last ) is used, so f(g(a)) gives the name f and the argument string
            // g(a).
            if (methodNameStartIndex > 0 && methodNameEndIndex > methodNameStartIndex)
            {
                custMethodName = strCondition.Substring(0, methodNameStartIndex);
                var strArgList = strCondition.Substring(methodNameStartIndex + 1, methodNameEndIndex - methodNameStartIndex - 1);

                if (!string.IsNullOrEmpty(strArgList))
                {
                    //We only support string parameter yet - add more data type conversions below...
                    foreach(var arg in strArgList.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                        arrCustMethArgs.Add(SpecificElement.ResolveVariablesInAttributeValue(arg, args.GlobalVars, colLocalVars));
                }
            }

            if (string.IsNullOrEmpty(custMethodName))
                throw new VoiceXmlInterpretException(string.Format("Expected evaluation type was external function call but interpretation of method name and arguments failed: {0}", strCondition));

            return args.ParserActions.OnActionIfEvaluationFunction(custMethodName, arrCustMethArgs.ToArray(), args.ParserActions.CustomActionArgument);
        }

        /// <summary>
        /// Pairs a condition with its statements. A default struct value has a null list, so only
        /// the constructor gives a usable instance.
        /// </summary>
        public struct ConditionalElements
        {
            private string m_strCondition;
            private List<object> m_listConditionalElements;

            public string Condition
            {
                get => m_strCondition;
                set => m_strCondition = value;
            }

            public List<object> ConditionalStatements
            {
                get => m_listConditionalElements;
                set => m_listConditionalElements = value;
            }

            public ConditionalElements(string strCondition)
            {
                m_strCondition = strCondition;
                m_listConditionalElements = new List<object>();
            }
        }
    }
}
