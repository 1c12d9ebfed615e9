/*
 * Converts between SDP "a=" attribute lines and objects whose public properties carry
 * SDPAttributeAttribute, using reflection in both directions. Writing gathers attribute objects,
 * array elements and scalar properties (wrapped as SDPAttributeSimple) into one list, then emits
 * them in ascending Order. Reading walks the lines in sequence and assigns each attribute to the
 * property whose tag name, or whose type's default Name, matches it case-insensitively. Lines
 * after a created attribute are nested into it until a sibling with the same name or a line it
 * cannot take. Per-line outcomes and exceptions are returned as SDPParsingResult entries instead
 * of being thrown.
 */
using System;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;

namespace Evtaria.Messaging.SDP
{
    /// <summary>
    /// Base of every SDP attribute; subclasses also serve as targets for nested attributes, because
    /// the parser reflects over their properties exactly as over the root object.
    /// </summary>
    public abstract class SDPAttribute
    {
        /// <summary>
        /// Receives the whole line, including the leading "a=", and fills the subclass's own fields
        /// from it.
        /// </summary>
        public abstract void Parse(string strValue);

        #region Properties

        /// <summary>
        /// Used as the matching key when a property's SDPAttributeAttribute has an empty Name, and
        /// as the text written after "a=".
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Sort key for output; AppendAttributesToString overwrites it with the tag's Order for
        /// tagged properties, so a value set elsewhere only survives for untagged SDPAttribute
        /// arrays.
        /// </summary>
        public uint Index { get; set; }

        #endregion Properties

        #region Constructos

        /// <summary>
        /// Activator.CreateInstance in the parser needs a parameterless constructor on each
        /// concrete subclass, which chains to this one.
        /// </summary>
        protected SDPAttribute()
        {
        }

        protected SDPAttribute(string strName)
        {
            Name = strName;
        }

        #endregion Constructos

        #region Methode

        /// <summary>
        /// With no override this writes only the name, e.g. "a=recvonly", which suits flag
        /// attributes.
        /// </summary>
        public override string ToString()
        {
            return string.Format("a={0}", Name);
        }

        /// <summary>
        /// The separator is added after the text, so every emitted attribute, the last included,
        /// ends with strNewLine.
        /// </summary>
        public virtual string ToString(string strNewLine)
        {
            return ToString() + strNewLine;
        }

        /// <summary>
        /// Collects every attribute the object exposes through its public properties, then appends
        /// them to strResult ordered by Index; properties without the tag are ignored unless they
        /// are SDPAttribute arrays.
        /// </summary>
        public static void AppendAttributesToString(object objWithSDPAttributes, StringBuilder strResult, string strNewLine)
        {
            List<SDPAttribute> resultList = new List<SDPAttribute>();
            foreach (PropertyInfo propInfo in objWithSDPAttributes.GetType().GetProperties())
            {
                // Inherited tags count, and only the first tag found on a property is used.
                object[] fieldAttributes = propInfo.GetCustomAttributes(typeof(SDPAttributeAttribute), true);
                if (fieldAttributes.Length > 0)
                {
                    SDPAttributeAttribute fieldAttribute = fieldAttributes[0] as SDPAttributeAttribute;
                    string strName = fieldAttribute.Name;
                    if (typeof(SDPAttribute).IsAssignableFrom(propInfo.PropertyType))
                    {
                        SDPAttribute attrObj = propInfo.GetValue(objWithSDPAttributes, null) as SDPAttribute;
                        if (attrObj != null)
                        {
                            // Mutates the attribute object itself, so its Index stays changed
                            // after this call returns.
                            attrObj.Index = fieldAttribute.Order;
                            resultList.Add(attrObj);
                        }
                    }
                    else if (propInfo.PropertyType.IsArray)
                    {
                        // Every element of a tagged array gets the same Order, so they are written
                        // together in array order.
                        Type elementType = propInfo.PropertyType.GetElementType();
                        if (typeof(SDPAttribute).IsAssignableFrom(elementType))
                        {
                            Array propValues = (Array)propInfo.GetValue(objWithSDPAttributes, null);
                            if (propValues != null)
                            {
                                foreach (object contObj in propValues)
                                {
                                    if (contObj is SDPAttribute)
                                    {
                                        SDPAttribute attrObj = contObj as SDPAttribute;
                                        attrObj.Index = fieldAttribute.Order;
                                        resultList.Add(attrObj);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // An empty string means "write the name with no value"; null means "skip",
                        // which is how false booleans and -1 values are left out.
                        string strValue = "";
                        if (propInfo.PropertyType == typeof(string))
                        {
                            strValue = propInfo.GetValue(objWithSDPAttributes, null) as string;
                        }
                        else if (propInfo.PropertyType.IsValueType)
                        {
                            object objValue = propInfo.GetValue(objWithSDPAttributes, null);
                            if (objValue != null)
                            {
                                if (objValue is bool)
                                {
                                    // A true flag keeps strValue empty, producing just the
                                    // attribute name.
                                    if (!(bool)objValue)
                                        strValue = null;
                                }
                                else
                                {
                                    // Replacing the comma turns culture-formatted decimals like
                                    // "1,5" into "1.5"; -1 acts as the "not set" marker, so such a
                                    // property is not written.
                                    strValue = objValue.ToString().Replace(',','.');
                                    if (strValue == "-1")
                                        strValue = null;
                                }
                            }
                        }
                        else
                            throw new ApplicationException(string.Format("Type {0} of Attribute property {1} is unsuported", propInfo.PropertyType.ToString(), propInfo.Name));

                        // This check runs even when the value is skipped, so any scalar tagged
                        // property with an empty name throws on every serialization.
                        if (string.IsNullOrEmpty(strName))
                            throw new ApplicationException(string.Format("Attribute Name of property {0} with SDPAttributeAttribute must not be empty", propInfo.Name));

                        if (strValue != null)
                        {
                            SDPAttribute newAttrSimple = new SDPAttributeSimple(strName, strValue);
                            newAttrSimple.Index = fieldAttribute.Order;
                            resultList.Add(newAttrSimple);
                        }
                    }
                }
                else if (propInfo.PropertyType.IsArray)
                {
                    // Untagged SDPAttribute arrays, such as the parser's catch-all list, are
                    // written with the Index each element already has.
                    Type elementType = propInfo.PropertyType.GetElementType();
                    if (typeof(SDPAttribute).IsAssignableFrom(elementType))
                    {
                        Array propValues = (Array)propInfo.GetValue(objWithSDPAttributes, null);
                        if (propValues != null)
                        {
                            foreach (object contObj in propValues)
                            {
                                if (contObj is SDPAttribute)
                                {
                                    SDPAttribute attrObj = contObj as SDPAttribute;
                                    resultList.Add(attrObj);
                                }
                            }
                        }
                    }
                }
            }

            // Emits by ascending Index in repeated passes: each pass writes entries equal to
            // unIndex and records the smallest larger Index. For indices 2,0,2,5 the passes write
            // 0, then both 2s in list order, then 5, and the count reaches zero. A cost of one
            // full list scan per distinct Index is paid.
            int nCountRes = resultList.Count;
            uint unIndex = 0;
            uint unNextLeast = uint.MaxValue;
            while (nCountRes > 0 )
            {
                foreach (SDPAttribute attrObj in resultList)
                {
                    if (attrObj.Index == unIndex)
                    {
                        strResult.Append(attrObj.ToString(strNewLine));
                        --nCountRes;
                        // Skips the next-least check, which cannot apply because this entry's
                        // Index equals unIndex.
                        continue;
                    }
                    if (attrObj.Index > unIndex && attrObj.Index < unNextLeast)
                        unNextLeast = attrObj.Index;
                }
                unIndex = unNextLeast;
                unNextLeast = uint.MaxValue;
            }
        }

        /// <summary>
        /// Finds the first tagged property matching strAttrName, parses strLine into it and returns
        /// the created attribute; failing that, appends to the first property typed exactly
        /// SDPAttribute[]; returns null when neither exists, which the line walker treats as "this
        /// object does not own the line".
        /// </summary>
        public static SDPAttribute ParseSDPAttributeToObject(object objWithSDPAttributes,string strAttrName, string strLine)
        {
            PropertyInfo[] properyInfos = objWithSDPAttributes.GetType().GetProperties();
            foreach (PropertyInfo propInfo in properyInfos)
            {
                object[] fieldAttributes = propInfo.GetCustomAttributes(typeof(SDPAttributeAttribute), true);
                if (fieldAttributes.Length > 0)
                {
                    SDPAttributeAttribute fieldAttribute = fieldAttributes[0] as SDPAttributeAttribute;
                    string strFieldName = fieldAttribute.Name;
                    if (typeof(SDPAttribute).IsAssignableFrom(propInfo.PropertyType))
                    {
                        // A throwaway instance is created for every such property, even
                        // non-matching ones, just to read its default Name.
                        SDPAttribute subFieldObject = Activator.CreateInstance(propInfo.PropertyType) as SDPAttribute;
                        if (string.IsNullOrEmpty(strFieldName))
                            strFieldName = subFieldObject.Name;

                        if (strAttrName.Equals(strFieldName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            subFieldObject.Parse(strLine);
                            // A single-valued property is replaced, so a repeated attribute line
                            // keeps only the last occurrence.
                            propInfo.SetValue(objWithSDPAttributes, subFieldObject, null);
                            return subFieldObject;
                        }
                    }
                    else if (propInfo.PropertyType.IsArray)
                    {
                        Type elementType = propInfo.PropertyType.GetElementType();
                        if (typeof(SDPAttribute).IsAssignableFrom(elementType))
                        {
                            Array propValues = (Array)propInfo.GetValue(objWithSDPAttributes, null);
                            List<SDPAttribute> resultList = new List<SDPAttribute>();
                            if (propValues != null)
                            {
                                foreach (SDPAttribute attrObj in propValues)
                                {
                                    resultList.Add((SDPAttribute)attrObj);
                                }
                            }

                            // The existing elements are copied first so the new one is appended
                            // after them; Array.CreateInstance builds an array of the declared
                            // element type, which a List.ToArray of the base type could not be
                            // assigned to.
                            SDPAttribute elementObj = Activator.CreateInstance(elementType) as SDPAttribute;
                            if (string.IsNullOrEmpty(strFieldName))
                                strFieldName = elementObj.Name;

                            if (strAttrName.Equals(strFieldName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                elementObj.Parse(strLine);
                                resultList.Add((SDPAttribute)elementObj);
                                propValues = Array.CreateInstance(elementType, resultList.Count);
                                for (int i = 0; i < resultList.Count; i++)
                                {
                                    propValues.SetValue(resultList[i], i);
                                }
                                propInfo.SetValue(objWithSDPAttributes, propValues, null);
                                return elementObj;
                            }
                        }
                        else
                        {
                            // An array of a non-attribute type must name its attribute, and only
                            // string[] is supported; each matching line appends the parsed value
                            // to the end.
                            if (string.IsNullOrEmpty(strFieldName))
                                throw new ApplicationException(string.Format("Attribute Name of property {0} with SDPAttributeAttribute must not be empty", propInfo.Name));

                            if (strAttrName.Equals(strFieldName, StringComparison.CurrentCultureIgnoreCase))
                            {
                                object result = null;
                                if (elementType == typeof(string))
                                {
                                    string[] values = propInfo.GetValue(objWithSDPAttributes, null) as string[];
                                    if (values == null)
                                    {
                                        values = new string[0];
                                    }
                                    List<string> resultList = new List<string>(values);
                                    SDPAttributeSimple attrObj = new SDPAttributeSimple();
                                    attrObj.Parse(strLine, strFieldName);
                                    resultList.Add(attrObj.Value);
                                    result = resultList.ToArray();
                                    propInfo.SetValue(objWithSDPAttributes, result, null);
                                    return attrObj;
                                }
                                else
                                    throw new ApplicationException(string.Format("Type {0} of Header Field property {1} is unsuported", propInfo.PropertyType.ToString(), propInfo.Name));
                            }
                        }
                    }
                    else
                    {
                        // The empty-name check throws even when this line belongs to another
                        // property.
                        if (string.IsNullOrEmpty(strFieldName))
                            throw new ApplicationException(string.Format("Header Field Name of property {0} with SIPHeaderFieldAttribute must not be empty", propInfo.Name));

                        object value = null;
                        if (strAttrName.Equals(strFieldName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            SDPAttributeSimple attrObj = new SDPAttributeSimple();
                            attrObj.Parse(strLine, strFieldName);
                            if (propInfo.PropertyType == typeof(string))
                            {
                                value = attrObj.Value;
                            }
                            else if (propInfo.PropertyType == typeof(bool))
                            {
                                // Presence of the line alone means true, the counterpart of
                                // writing only the name for a true flag.
                                value = true;
                            }
                            else if (propInfo.PropertyType == typeof(double))
                            {
                                double temp = -1;
                                // This is the reverse of the comma mapping in
                                // AppendAttributesToString. TryParse uses the invariant culture, and
                                // on failure it sets temp to 0, not -1.
                                double.TryParse(attrObj.Value.Replace(',','.'), NumberStyles.Float, CultureInfo.InvariantCulture, out temp);
                                value = temp;
                            }
                            else if (propInfo.PropertyType.IsValueType)
                            {
                                // Any other value type is parsed as an int; on a failed parse
                                // TryParse leaves temp at 0, not -1.
                                int temp = -1;
                                int.TryParse(attrObj.Value, out temp);
                                value = temp;
                            }
                            else
                                throw new ApplicationException(string.Format("Type {0} of Attribute field property {1} is unsuported", propInfo.PropertyType.ToString(), propInfo.Name));

                            propInfo.SetValue(objWithSDPAttributes, value, null);
                            return attrObj;
                        }
                    }
                }   
            }

            // If the attribute is not a field of the object we add it to sub attributes
            foreach (PropertyInfo propInfo in properyInfos)
            {
                // Fallback for lines no named property claims: the element type must equal
                // SDPAttribute exactly, so arrays of subclasses are not used here, and the line is
                // kept as an SDPAttributeSimple under its own name.
                if (propInfo.PropertyType.IsArray)
                {
                    Type elementType = propInfo.PropertyType.GetElementType();
                    if (typeof(SDPAttribute) == elementType)
                    {
                        SDPAttribute[] propValues = (SDPAttribute[])propInfo.GetValue(objWithSDPAttributes, null);
                        List<SDPAttribute> resultList = new List<SDPAttribute>();
                        if (propValues != null)
                        {
                            foreach (SDPAttribute attrObj in propValues)
                            {
                                resultList.Add(attrObj);
                            }
                        }

                        SDPAttributeSimple elementObj = Activator.CreateInstance(typeof(SDPAttributeSimple)) as SDPAttributeSimple;
                        elementObj.Parse(strLine, strAttrName);
                        resultList.Add((SDPAttribute)elementObj);
                        propInfo.SetValue(objWithSDPAttributes, resultList.ToArray(), null);
                        return elementObj;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks lines from nStartIndex and returns the index of the last line this level consumed,
        /// so the caller's i++ lands on the first line it must handle itself. Lines not starting
        /// with "a=" are skipped.
        /// </summary>
        private static int ParseAttributesToObject(object objWithSDPAttributes, string[] strLines, int nStartIndex, string strStopAttrName, List<SDPParsingResult> parsingResults)
        {
            string strAttrName = null;

            int count = strLines.Length;
            int i = nStartIndex;
            for (; i < count; i++)
            {
                strAttrName = null;
                try
                {
                    string strPar = strLines[i];
                    if (IsAttributeLine(strPar))
                    {
                        strAttrName = GetAttributeName(strPar);
                        // strStopAttrName is the name of the attribute whose children are being
                        // read; a second line with that name is a sibling, so it is handed back to
                        // the parent.
                        if (strStopAttrName == strAttrName)
                        {
                            return i - 1;
                        }

                        SDPAttribute attrObj = ParseSDPAttributeToObject(objWithSDPAttributes, strAttrName, strPar);
                        if (attrObj == null)
                        {
                            return i - 1;
                        }
                        parsingResults.Add(new SDPParsingResult(attrObj.Name, attrObj.GetType(), null));
                        // Recursion treats the new attribute as the target for the following
                        // lines; its return value replaces i, so lines consumed at deeper levels
                        // are not read again here.
                        i = ParseAttributesToObject(attrObj, strLines, i + 1, strAttrName, parsingResults);
                    }
                }
                catch (Exception ex)
                {
                    // A failure is recorded only once the name is known; if reading the name
                    // itself threw, the line is skipped without a result. Either way the walk goes
                    // on with the next line.
                    if (!string.IsNullOrEmpty(strAttrName))
                        parsingResults.Add(new SDPParsingResult(strAttrName, typeof(SDPAttribute), ex));
                    continue;
                }
            }
            return i;
        }

        public static List<SDPParsingResult> ParseAttributesToObject(object objWithSDPAttributes, string[] strLines)
        {
            List<SDPParsingResult> parsingResults = new List<SDPParsingResult>();

            // The null stop name never equals a real name, so the top level ends at the last line
            // or at the first attribute that neither the object nor any SDPAttribute[] property
            // takes, after which remaining lines are ignored.
            ParseAttributesToObject(objWithSDPAttributes, strLines, 0, null, parsingResults);

            return parsingResults;
        }

        public static bool IsAttributeLine(string strLine)
        {
            // The prefix test is case-sensitive.
            return strLine.StartsWith("a=");
        }

        public static string GetAttributeName(string strLine)
        {
            // Splitting on both '=' and ':' into at most three parts yields the name as the second
            // part: "a=rtpmap:96 x" gives "rtpmap" and "a=recvonly" gives "recvonly", while "a="
            // leaves one part and throws.
            string[] split = strLine.Split(new char[] { '=', ':' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (split[0] != "a" || split.Length < 2)
                throw new ArgumentException("Parameter not in SDP attribute format");
            return split[1];
        }

        #endregion Methode
    }
}
