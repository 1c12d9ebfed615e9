using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Evtaria.Common.Text;
using Evtaria.Xml;

namespace Evtaria.Xml.Xsl
{
    /// <summary>
    /// Defines an XSL condition and overrides the tostring method to produce valid xsl conditions. This class only allows a flat 
    /// structure and compares two elemnets
    /// </summary>
    [Serializable]
    public class XslCondition
    {

        #region "members & properties"
        /// <summary>
        /// XSL condition first element
        /// </summary>
        private string m_strElement1 = global::Evtaria.Xml.Xsl.StringTable.XSL_CONDITION_NONE;
        
        /// <summary>
        /// XSL condition second elemnet
        /// </summary>
        private string m_strElement2 = global::Evtaria.Xml.Xsl.StringTable.XSL_CONDITION_NONE;

        /// <summary>
        /// The type of operator used to compare the elements of the condition
        /// </summary>
        private ConditionType m_Type = ConditionType.None;

        private string m_strOriginalCondition = "";
        private int m_nID=0;
        private XslConditionGroup m_myConditionGroup = null;

        public static bool ParseEmptyValues
        {
            get;
            set;
        }

        /// <summary>
        /// XSL condition first element
        /// </summary>
        public string Element1
        {
            get
            {
                return m_strElement1;
            }
            set
            {
                m_strElement1 = value;
            }
        }

        /// <summary>
        /// XSL condition second elemnet
        /// </summary>
        public string Element2
        {
            get
            {
                return m_strElement2;
            }
            set
            {
                m_strElement2 = value;
            }
        }

        /// <summary>
        /// The type of operator used to compare the elements of the condition
        /// </summary>
        public ConditionType Type
        {
            get
            {
                return m_Type;
            }
            set
            {
                m_Type = value;
            }
        }

        /// <summary>
        /// An id
        /// </summary>
        public int ID
        {
            get
            {
                return m_nID;
            }
            set
            {
                m_nID=value;
            }
        }

        protected string OriginalCondition
        {
            get
            {
                return m_strOriginalCondition;
            }
            set
            {
                m_strOriginalCondition = value;
            }
        }

        public XslConditionGroup Group
        {
            get
            {
                return m_myConditionGroup;
            }
            set
            {
                m_myConditionGroup = value;
            }
        }

        /// <summary>
        /// The type of an XSL condition
        /// </summary>
        [Flags]
        public enum ConditionType
        {
            None = 0,
            Equals = 1,
            EqualsNot = 2,
            Contains = 4,
            ContainsNot = 8,
            StartsWith = 16,
            MustNotStartWith = 32,
            LengthEquals = 128,
            LengthGreaterThan = 256,
            LengthLessThan = 512,
            Element1NodeNotPresent = 1024, //stand alone 'not(<node>)' condition type used to check if an element exists
            NumberEquals = 2048,
            NumberGreaterThan = 4096,
            NumberLessThan = 8192,
            StartsWithAny = 16384,
            AnyStringEqual = 0x8000,
            AnyStringNotEqual = 0x10000,
            AssignValue = 0x20000,
            ConIText = 0x40000,
            ConRegExp = 0x80000,
            ConText = 0x100000,
            StringIfEqual = 0x800000,
            StringIfEqualNot = 0x1000000,
        };

        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="XslCondition"/> class.
        /// </summary>
        public XslCondition()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XslCondition"/> class.
        /// </summary>
        public XslCondition(int nID)
        {
            m_nID = nID;
        }

        /// <summary>
        /// Parses one flat condition from XSL text. Element 1 and element 2 are read before the
        /// type, because the type check needs to know whether element 2 came out empty. Throws
        /// XslConditionFormatException when element 1 or a recognised method's argument cannot be
        /// located.
        /// </summary>
        public static XslCondition Parse(string strCondition)
        {
            XslCondition myCondition = new XslCondition() { OriginalCondition = strCondition };
            myCondition.ParseElement1();
            myCondition.ParseElement2();
            myCondition.ParseConditionType();
            return myCondition;
        }

        private void ParseConditionType()
        {
            string[] strXslSourrounders = XslHelper.XslStringSourrounders;
            bool bNot = false;
            if (StringHelper.GetIndexOf("not(", m_strOriginalCondition, strXslSourrounders) != -1)
            {
                bNot = true;
                m_Type = ConditionType.Element1NodeNotPresent;
            }

            // With no second element the type stays Element1NodeNotPresent (if "not(" was seen) or
            // None; setting ParseEmptyValues lets an empty comparison value still be classified by
            // the checks below.
            if (m_strElement2.Length == 0 && !ParseEmptyValues)
                return; //probably 'not(<element>)' condition check which cannot be further parsed

            // Order matters: "starts-with(" is tested before "starts-with-any(", so the branch
            // below is reached only when the plain form does not also match; "contains(" and "="
            // come last because a broader token would swallow the specific ones.
            if (StringHelper.GetIndexOf("starts-with(", m_strOriginalCondition, strXslSourrounders) != -1)
            {
                if (bNot)
                    m_Type = ConditionType.MustNotStartWith;
                else
                    m_Type = ConditionType.StartsWith;
            }
            else if (StringHelper.GetIndexOf("starts-with-any(", m_strOriginalCondition, strXslSourrounders) != -1)
            {
                m_Type = ConditionType.StartsWithAny;
            }
            else if (StringHelper.GetIndexOf("contains(", m_strOriginalCondition, strXslSourrounders) != -1)
            {
                if (bNot)
                    m_Type = ConditionType.ContainsNot;
                else
                    m_Type = ConditionType.Contains;
            }
            else if (StringHelper.GetIndexOf("string-length(", m_strOriginalCondition, strXslSourrounders) != -1)
            {
                // Escaped forms are tested first so that "&gt;" and "&lt;" inside an attribute
                // value win over the raw characters; with no relation sign the comparison falls
                // back to equality.
                if (m_strOriginalCondition.IndexOf("&gt;") != -1)
                    m_Type = ConditionType.LengthGreaterThan;
                else if (m_strOriginalCondition.IndexOf("&lt;") != -1)
                    m_Type = ConditionType.LengthLessThan;
                else if (m_strOriginalCondition.IndexOf("<") != -1)
                    m_Type = ConditionType.LengthLessThan; //<,<= or !(>=)
                else if (m_strOriginalCondition.IndexOf(">") != -1)
                    m_Type = ConditionType.LengthGreaterThan; //>,>= or !(<=)
                else
                    m_Type = ConditionType.LengthEquals;
            }
            else if (StringHelper.GetIndexOf("number(", m_strOriginalCondition, strXslSourrounders) != -1)
            {
                if (m_strOriginalCondition.IndexOf("&gt;") != -1)
                    m_Type = ConditionType.NumberGreaterThan;
                else if (m_strOriginalCondition.IndexOf("&lt;") != -1)
                    m_Type = ConditionType.NumberLessThan;
                else if (m_strOriginalCondition.IndexOf("<") != -1)
                    m_Type = ConditionType.NumberLessThan; //<,<= or !(>=)
                else if (m_strOriginalCondition.IndexOf(">") != -1)
                    m_Type = ConditionType.NumberGreaterThan; //>,>= or !(<=)
                else
                    m_Type = ConditionType.NumberEquals;

            }
            else if (StringHelper.GetIndexOf("=", m_strOriginalCondition, strXslSourrounders) != -1)
            {
                // Only "not(" and "=" together give EqualsNot; a lone "not(" with a value but none
                // of these tokens keeps Element1NodeNotPresent.
                if (bNot)
                    m_Type = ConditionType.EqualsNot;
                else
                    m_Type = ConditionType.Equals;
            }
        }

        /// <summary>
        /// Finds the span of element 1 between the opening token of the detected XSL method and the
        /// next ")" outside quoted strings; the offsets added are the lengths of the tokens, e.g.
        /// 14 for "string-length(".
        /// </summary>
        private void ParseElement1()
        {
            int nIndex1 = -1, nIndex2 = -1;
            int nAddSubtractOneAtTheEnd = 0;
            string[] strXslSourrounders = XslHelper.XslStringSourrounders;
            if ((nIndex1 = StringHelper.GetIndexOf("string-length(", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //string-lenght
                nIndex1 += 14;
            }
            else if ((nIndex1 = StringHelper.GetIndexOf("number(", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //number
                nIndex1 += 7;
                // number( and not( wrap element 1 in one more brace, so the end index is pulled
                // back by one to drop it.
                nAddSubtractOneAtTheEnd = -1;
            }
            else if ((nIndex1 = StringHelper.GetIndexOf("starts-with(", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //starts-with
                nIndex1 += 12;
            }
            else if ((nIndex1 = StringHelper.GetIndexOf("starts-with-any(", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //starts-with-any
                nIndex1 += 16;
            }
            else if ((nIndex1 = StringHelper.GetIndexOf("contains(", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //contains
                nIndex1 += 9;
            }
            else if ((nIndex2 = StringHelper.GetIndexOf(")=", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //shortcut: only first part would be enough but since string-lenght has a special opening method we take this, in case its not string-length alos the length of nIndex2 is 0
                nIndex2 += 0;
            }
            else if ((nIndex1 = StringHelper.GetIndexOf("not(", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //not
                nIndex1 += 4;
                nAddSubtractOneAtTheEnd = -1;
            }

            // Neither a start nor an end token was found, so there is nothing to cut element 1
            // from.
            if (nIndex1 == -1 && nIndex2 == -1)
                throw new XslConditionFormatException("XSL condition has a wrong format. Element 1 could not be parsed!");

            if (nIndex2 == -1)
            {
                //for every xsl-method form which element1 can get extracted except when comparing strings directly (without string-lenght etc (opened with a '('))) and therefore get the element2 ending by nIndex2 search with the ending token ')'
                nIndex2 = StringHelper.GetIndexOf(")", nIndex1, m_strOriginalCondition, strXslSourrounders);
                if (nIndex2 == -1)
                    throw new XslConditionFormatException("XSL condition has a wrong format. Element 1 could not be parsed!");
                nIndex2 += nAddSubtractOneAtTheEnd; //add minus 1 when not has been detected, this is due to te fact that the not( ) xsl method has only one opening and closing brace and therefore stole the brace of the element1='' condition from below
            }
            else
            {
                //single xsl condition was detected so get element one by the opening and closing token of that none xsl method string (only '(' opening and ')=' closing)
                //otherwise (even when string-lenght or number etc is detected the opening token is '(' and therefore nIndex1 > 0)
                //            string-lenght(<element1>)=<element2 OR compare two elements direct with =
                if ((nIndex1 = StringHelper.GetIndexOf("(", m_strOriginalCondition, strXslSourrounders)) != -1)
                    nIndex1 += 1; //String length index always starts after the opening token so add one so the actual element starts at nIndex1=0 otherwise the substring method would fail
                else
                    nIndex1 = 0; //no opening token could be seached so we take the string from the beginning on
            }

            // Inclusive span: start 5 and end 9 take 5 characters.
            m_strElement1 = m_strOriginalCondition.Substring(nIndex1, nIndex2 - nIndex1 + 1);
            new XslHelper().CleanElement(ref m_strElement1);
        }

        /// <summary>
        /// Element 2 starts after the relation sign of a length or number test (5 characters for
        /// escaped "&amp;gt;"/"&amp;lt;", 2 for ")=" and the raw forms) or after the first comma of
        /// a two-argument function; no match leaves it empty.
        /// </summary>
        private void ParseElement2()
        {
            int nIndex = -1, nIndexEnd = -1;
            string[] strXslSourrounders = XslHelper.XslStringSourrounders;
            if ((nIndex = StringHelper.GetIndexOf("string-length(", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //string-lenght

                if ((nIndex = m_strOriginalCondition.IndexOf(")&gt;")) != -1)
                    nIndex += 5;
                else if ((nIndex = m_strOriginalCondition.IndexOf(")&lt;")) != -1)
                    nIndex += 5;
                else if ((nIndex = m_strOriginalCondition.IndexOf(")=")) != -1)
                    nIndex += 2;
                else if ((nIndex = m_strOriginalCondition.IndexOf(")>")) != -1)
                    nIndex += 2;
                else if ((nIndex = m_strOriginalCondition.IndexOf(")<")) != -1)
                    nIndex += 2;
                else
                    throw new XslConditionFormatException("XSL condition has a wrong format. Element 2 could not be parsed! Xsl-method was recognised but the relation or parameter could not be parsed!");
            }
            else if ((nIndex = StringHelper.GetIndexOf("number(", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //number

                if ((nIndex = m_strOriginalCondition.IndexOf(")&gt;")) != -1)
                    nIndex += 5;
                else if ((nIndex = m_strOriginalCondition.IndexOf(")&lt;")) != -1)
                    nIndex += 5;
                else if ((nIndex = m_strOriginalCondition.IndexOf(")=")) != -1)
                    nIndex += 2;
                else if ((nIndex = m_strOriginalCondition.IndexOf(")>")) != -1)
                    nIndex += 2;
                else if ((nIndex = m_strOriginalCondition.IndexOf(")<")) != -1)
                    nIndex += 2;
                else
                    throw new XslConditionFormatException("XSL condition has a wrong format. Element 2 could not be parsed! Xsl-method was recognised but the relation or parameter could not be parsed!");
            }
            else if ((nIndex = StringHelper.GetIndexOf("starts-with(", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //starts-with

                if ((nIndex = m_strOriginalCondition.IndexOf(",")) == -1)
                    throw new XslConditionFormatException("XSL condition has a wrong format. Element 2 could not be parsed! Xsl-method was recognised as starts-with but the relation or parameter could not be parsed!");

                nIndex += 1;
            }
            else if ((nIndex = StringHelper.GetIndexOf("starts-with-any(", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //starts-with-any

                if ((nIndex = m_strOriginalCondition.IndexOf(",")) == -1)
                    throw new XslConditionFormatException("XSL condition has a wrong format. Element 2 could not be parsed! Xsl-method was recognised as starts-with-any but the relation or parameter could not be parsed!");

                nIndex += 1;
            }
            else if ((nIndex = StringHelper.GetIndexOf("contains(", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //contains

                if ((nIndex = m_strOriginalCondition.IndexOf(",")) == -1)
                    throw new XslConditionFormatException("XSL condition has a wrong format. Element 2 could not be parsed! Xsl-method was recognised but the relation or parameter could not be parsed!");

                nIndex += 1;
            }
            else if ((nIndex = StringHelper.GetIndexOf(")=", m_strOriginalCondition, strXslSourrounders)) != -1)
            {
                //shortcut: only first part would be enough but since string-lenght has a special opening method we take this, in case its not string-length alos the length of nIndex2 is 0
                nIndex += 2;
            }

            // No value position means a single-argument test such as not(<element>), which has no
            // second element.
            if (nIndex == -1)
            {
                //probably a not(<element>) type of condition
                m_strElement2 = "";
                return;
            }

            //seachr for the ending token so we can extract element2
            nIndexEnd = StringHelper.GetIndexOf(")", nIndex, m_strOriginalCondition, strXslSourrounders);
            if (nIndexEnd != -1)
            {
                // Without concat the found ")" belongs to the wrapping expression, so the end is
                // pulled back one; a concat(...) value keeps its own closing brace.
                if(StringHelper.GetIndexOf("concat(", nIndex, m_strOriginalCondition, XslHelper.XslStringSourrounders) == -1) //search for concat because you need two right parantheses to enclose a concat finction
                    //since it has been extended by another )=) in order to snare the match from ') dont forget to extract this dismatch out of the element again. But in case a concat() has been found leave it.
                    --nIndexEnd;

                m_strElement2 = m_strOriginalCondition.Substring(nIndex, nIndexEnd - nIndex + 1);
            }
            else
            {
                //no endToken has been found so probably its a condition like starts-with(<element1>,'<element2) and therefore take the substring from startIndex until the end
                m_strElement2= m_strOriginalCondition.Substring(nIndex);
            }

            new XslHelper().CleanElement(ref m_strElement2);
        }
        #endregion

        #region overrides
        public override string ToString()
        {
            return ToString(false);
        }

        /// <summary>
        /// Renders the condition as XSL. Length values that are not integers and number values that
        /// do not parse become -1, so the output stays a valid expression; other values are quoted
        /// unless they already carry apostrophe encoding.
        /// </summary>
        public string ToString(bool bReturnFinalValidXsl)
        {
            string strElement2 = m_strElement2;
            int nIntReturn = -1;
            if (m_Type == ConditionType.LengthEquals || m_Type == ConditionType.LengthGreaterThan || m_Type == ConditionType.LengthLessThan)
            {
                if (int.TryParse(strElement2, out nIntReturn))
                {
                    //do nothing
                }
                else
                    strElement2 = "-1";
            }
            else if (m_Type == ConditionType.NumberEquals || m_Type == ConditionType.NumberGreaterThan || m_Type == ConditionType.NumberLessThan)
            {
                double dDoubleReturn;
                if (double.TryParse(strElement2, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dDoubleReturn))
                {
                    bool parseSucceeded = false;
                    // A single comma and no dot is read as a decimal comma, so "3,5" becomes
                    // "3.5"; otherwise the value is rewritten from the parsed double in the
                    // invariant format.
                    if (strElement2.Contains(","))
                    {
                        int firstOccuranceOfSemicolon = strElement2.IndexOf(",");
                        int lastOccuranceOfSemicolon = strElement2.LastIndexOf(",");
                        bool isSingleOccurance = firstOccuranceOfSemicolon == lastOccuranceOfSemicolon;
                        if (!strElement2.Contains(".") && isSingleOccurance)
                        {
                            strElement2 = strElement2.Replace(",", ".");
                            parseSucceeded = true;
                        }
                    }
                    if (!parseSucceeded)
                        strElement2 = dDoubleReturn.ToString(CultureInfo.InvariantCulture);
                }
                else
                    strElement2 = "-1";
            }
            else if (!new XslHelper().GetXslApostropheEncoding(ref strElement2))
            {
                //at least this does not contain any apostropehe encoding so add apostrophe sign
                strElement2 = String.Format("'{0}'", strElement2);
            }

            // Only the final form expands custom methods; the plain form keeps starts-with-any so
            // it can be parsed back.
            if (bReturnFinalValidXsl)
            {
                //check if this is a custom method e.g. not solved within standard otherwise overwrite
                string strValidXsl = ResolveCustomXslMethod(m_Type, m_strElement1, strElement2);

                if (!String.IsNullOrEmpty(strValidXsl))
                    return strValidXsl;
            }

            if (m_Type == ConditionType.Equals)
                return String.Format("(string({0})={1})", m_strElement1, strElement2);
            else if (m_Type == ConditionType.EqualsNot)
                return String.Format("(not(string({0})={1}))", m_strElement1, strElement2);
            else if (m_Type == ConditionType.Contains)
                return String.Format("(contains(string({0}),{1}))", m_strElement1, strElement2);
            else if (m_Type == ConditionType.ContainsNot)
                return String.Format("(not(contains(string({0}),{1})))", m_strElement1, strElement2);
            else if (m_Type == ConditionType.LengthEquals)
                return String.Format("(string-length(string({0}))={1})", m_strElement1, strElement2);
            else if (m_Type == ConditionType.LengthGreaterThan)
                return String.Format("(string-length(string({0}))>{1})", m_strElement1, strElement2);
            else if (m_Type == ConditionType.LengthLessThan)
                return String.Format("(string-length(string({0}))<{1})", m_strElement1, strElement2);
            else if (m_Type == ConditionType.NumberEquals)
                return String.Format("(number({0})={1})", m_strElement1, strElement2);
            else if (m_Type == ConditionType.NumberGreaterThan)
                return String.Format("(number({0})>{1})", m_strElement1, strElement2);
            else if (m_Type == ConditionType.NumberLessThan)
                return String.Format("(number({0})<{1})", m_strElement1, strElement2);

            else if (m_Type == ConditionType.MustNotStartWith)
                return String.Format("(not(starts-with(string({0}),{1})))", m_strElement1, strElement2);
            else if (m_Type == ConditionType.StartsWith)
                return String.Format("(starts-with(string({0}),{1}))", m_strElement1, strElement2);
            else if (m_Type == ConditionType.StartsWithAny)
            {
                return String.Format("(starts-with-any(string({0}),{1}))", m_strElement1, strElement2);
            }
            else if (m_Type == ConditionType.Element1NodeNotPresent)
                return String.Format("(not({0}))", m_strElement1);

            // None and flag combinations match no branch and give an empty string.
            return "";
        }

        /// <summary>
        /// Expands starts-with-any into plain XSL: the quoted value is split on ';' and each part
        /// becomes a starts-with test joined by "or", e.g. 'A;B' gives
        /// ((starts-with(string(x),'A')) or (starts-with(string(x),'B'))). Other types return an
        /// empty string so the caller falls back to the standard format.
        /// </summary>
        private string ResolveCustomXslMethod(ConditionType type, string strElement1, string strElement2)
        {
            //check if this is a custom method e.g. not solved within standard and if there is a custom method do not overwrite m_strXSl with strChangedXml but return strChanged
            string strChangedXml = "";
            string strMethod = "";

            if (type == ConditionType.StartsWithAny)
            {
                strChangedXml = "";
                strMethod = "(starts-with(string({0}),'{1}'))";
                strElement2 = strElement2.Trim('\'');
                string[] strValues = strElement2.Split(';');
                int nCounter = 0;
                foreach (string strOneValue in strValues)
                {
                    if(nCounter > 0)
                        strChangedXml += " or ";
                    strChangedXml += string.Format(strMethod, strElement1, strOneValue);
                    nCounter++;
                }
                if (!string.IsNullOrEmpty(strChangedXml))
                    strChangedXml = string.Format("({0})", strChangedXml);          
            }

            return strChangedXml;
        }

        #endregion

        #region public methods
        /// <summary>
        /// Maps a localized display name back to a type; an unknown name leaves the type unchanged.
        /// StartsWithAny and Element1NodeNotPresent have no display name and cannot be set here.
        /// </summary>
        public void SetConditionType(string strType)
        {
            if (strType == StringTable.XSL_CONDITION_CONTAINS)
                Type = ConditionType.Contains;
            else if (strType == StringTable.XSL_CONDITION_CONTAINS_NOT)
                Type = ConditionType.ContainsNot;
            else if (strType == StringTable.XSL_CONDITION_EQUALS)
                Type = ConditionType.Equals;
            else if (strType == StringTable.XSL_CONDITION_EQUALS_NOT)
                Type = ConditionType.EqualsNot;
            else if (strType == StringTable.XSL_CONDITION_LENGTH_EQUALS)
                Type = ConditionType.LengthEquals;
            else if (strType == StringTable.XSL_CONDITION_LENGTH_GT)
                Type = ConditionType.LengthGreaterThan;
            else if (strType == StringTable.XSL_CONDITION_LENGTH_LT)
                Type = ConditionType.LengthLessThan;
            else if (strType == StringTable.XSL_CONDITION_NUMBER_EQUALS)
                Type = ConditionType.NumberEquals;
            else if (strType == StringTable.XSL_CONDITION_NUMBER_GT)
                Type = ConditionType.NumberGreaterThan;
            else if (strType == StringTable.XSL_CONDITION_NUMBER_LT)
                Type = ConditionType.NumberLessThan;
            else if (strType == StringTable.XSL_CONDITION_STARTSWITH_NOT)
                Type = ConditionType.MustNotStartWith;
            else if (strType == StringTable.XSL_CONDITION_STARTSWITH)
                Type = ConditionType.StartsWith;
        }

        /// <summary>
        /// Inverse of SetConditionType; types without a display name return an empty string.
        /// </summary>
        public string GetConditionType()
        {
            if (m_Type == ConditionType.Contains)
                return StringTable.XSL_CONDITION_CONTAINS;
            if (m_Type == ConditionType.ContainsNot)
                return StringTable.XSL_CONDITION_CONTAINS_NOT;
            if (m_Type == ConditionType.Equals)
                return StringTable.XSL_CONDITION_EQUALS;
            if (m_Type == ConditionType.EqualsNot)
                return StringTable.XSL_CONDITION_EQUALS_NOT;
            if (m_Type == ConditionType.LengthEquals)
                return StringTable.XSL_CONDITION_LENGTH_EQUALS;
            if (m_Type == ConditionType.LengthGreaterThan)
                return StringTable.XSL_CONDITION_LENGTH_GT;
            if (m_Type == ConditionType.LengthLessThan)
                return StringTable.XSL_CONDITION_LENGTH_LT;
            if (m_Type == ConditionType.NumberEquals)
                return StringTable.XSL_CONDITION_NUMBER_EQUALS;
            if (m_Type == ConditionType.NumberGreaterThan)
                return StringTable.XSL_CONDITION_NUMBER_GT;
            if (m_Type == ConditionType.NumberLessThan)
                return StringTable.XSL_CONDITION_NUMBER_LT;
            if (m_Type == ConditionType.MustNotStartWith)
                return StringTable.XSL_CONDITION_STARTSWITH_NOT;
            if (m_Type == ConditionType.StartsWith)
                return StringTable.XSL_CONDITION_STARTSWITH;
            if (m_Type == ConditionType.None)
                return StringTable.XSL_CONDITION_NONE;

            return "";
        }

        /// <summary>
        /// Display names offered to rule editors, in the same order as the flag-filtered overload.
        /// </summary>
        public static string[] GetConditionTypes()
        {
            List<string> lstReturn = new List<string>() { StringTable.XSL_CONDITION_EQUALS
                    						,StringTable.XSL_CONDITION_STARTSWITH
                    						,StringTable.XSL_CONDITION_CONTAINS
                    						,StringTable.XSL_CONDITION_EQUALS_NOT
                    						,StringTable.XSL_CONDITION_STARTSWITH_NOT
                    						,StringTable.XSL_CONDITION_CONTAINS_NOT
                    						,StringTable.XSL_CONDITION_LENGTH_EQUALS
                    						,StringTable.XSL_CONDITION_LENGTH_GT
                    						,StringTable.XSL_CONDITION_LENGTH_LT
                    						,StringTable.XSL_CONDITION_NUMBER_EQUALS
                    						,StringTable.XSL_CONDITION_NUMBER_GT
                    						,StringTable.XSL_CONDITION_NUMBER_LT};
            return lstReturn.ToArray();
        }

        /// <summary>
        /// Ges all Strings which are valid within this type
        /// </summary>
        /// <param name="conditionTypes">Flag combinatin indicating the condition types of interest</param>
        /// <returns></returns>
        public static string[] GetConditionTypes(ConditionType conditionTypes)
        {
            List<string> lstReturn = new List<string>();
            if ((conditionTypes & ConditionType.Equals) == ConditionType.Equals)
                lstReturn.Add(StringTable.XSL_CONDITION_EQUALS);

            if ((conditionTypes & ConditionType.StartsWith) == ConditionType.StartsWith)
                lstReturn.Add(StringTable.XSL_CONDITION_STARTSWITH);

            if ((conditionTypes & ConditionType.Contains) == ConditionType.Contains)
                lstReturn.Add(StringTable.XSL_CONDITION_CONTAINS);

            if ((conditionTypes & ConditionType.EqualsNot) == ConditionType.EqualsNot)
                lstReturn.Add(StringTable.XSL_CONDITION_EQUALS_NOT);

            if ((conditionTypes & ConditionType.MustNotStartWith) == ConditionType.MustNotStartWith)
                lstReturn.Add(StringTable.XSL_CONDITION_STARTSWITH_NOT);

            if ((conditionTypes & ConditionType.ContainsNot) == ConditionType.ContainsNot)
                lstReturn.Add(StringTable.XSL_CONDITION_CONTAINS_NOT);

            if ((conditionTypes & ConditionType.LengthEquals) == ConditionType.LengthEquals)
                lstReturn.Add(StringTable.XSL_CONDITION_LENGTH_EQUALS);

            if ((conditionTypes & ConditionType.LengthGreaterThan) == ConditionType.LengthGreaterThan)
                lstReturn.Add(StringTable.XSL_CONDITION_LENGTH_GT);

            if ((conditionTypes & ConditionType.LengthLessThan) == ConditionType.LengthLessThan)
                lstReturn.Add(StringTable.XSL_CONDITION_LENGTH_LT);

            if ((conditionTypes & ConditionType.NumberEquals) == ConditionType.NumberEquals)
                lstReturn.Add(StringTable.XSL_CONDITION_NUMBER_EQUALS);

            if ((conditionTypes & ConditionType.NumberGreaterThan) == ConditionType.NumberGreaterThan)
                lstReturn.Add(StringTable.XSL_CONDITION_NUMBER_GT);

            if ((conditionTypes & ConditionType.NumberLessThan) == ConditionType.NumberLessThan)
                lstReturn.Add(StringTable.XSL_CONDITION_NUMBER_LT);

            return lstReturn.ToArray();
        }

        #endregion

        #region overrides
        /// <summary>
        /// Compares elements and type only; ID, Group and the source text are ignored. GetHashCode
        /// is not overridden to match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is XslCondition))
                return false;

            XslCondition objCondition = obj as XslCondition;

            if (objCondition.Element1 != Element1)
                return false;

            if (objCondition.Element2 != Element2)
                return false;

            if (objCondition.Type != Type)
                return false;

            return true;
        }
        #endregion
    }
}
