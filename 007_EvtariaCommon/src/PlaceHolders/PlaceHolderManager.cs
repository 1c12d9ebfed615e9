using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evtaria.Xml;

namespace Evtaria.Common.PlaceHolders
{
    /// <summary>
    /// Fills placeholders delimited by PlaceHolderBegin/PlaceHolderEnd with values looked up on an
    /// object or, for a CXMLMessage, by XPath.
    /// </summary>
    public class PlaceHolderManager
    {
        public ReplacementStringEncodingOptions ReplacementStringEncodingOptions { get; set; }
        public string PlaceHolderBegin { get; set; }
        public string PlaceHolderEnd { get; set; }
        public string PlaceHolderDefaultValue { get; set; }

        public PlaceHolderManager()
        {
            PlaceHolderBegin = "{";
            PlaceHolderEnd = "}";
            PlaceHolderDefaultValue = null;
            ReplacementStringEncodingOptions = ReplacementStringEncodingOptions.None;
        }

        /// <summary>
        /// Returns null for null text. Placeholders that resolve to null with no default are left
        /// in place, and a bare begin+end pair is removed at the end.
        /// </summary>
        public string ReplacePlaceHolders(string strText, object obj)
        {
            if (strText == null)
                return strText;

            int nStart = strText.IndexOf(PlaceHolderBegin);
            // The end marker is searched after the begin marker, so "}{" yields no placeholder and
            // ends the loop.
            int nEnd = strText.IndexOf(PlaceHolderEnd, nStart + 1);
            while (nStart >= 0 && nEnd > nStart)
            {
                string strPlaceHolder = strText.Substring(nStart + 1, nEnd - nStart - 1);

                string strReplacement = null;
                // An empty name, or one equal to the begin marker, is never looked up and is left
                // as it stands.
                if (strPlaceHolder != PlaceHolderBegin && strPlaceHolder != "")
                {
                    strReplacement = GetPropertyValueAsString(obj, strPlaceHolder);

                    if (strReplacement == null && PlaceHolderDefaultValue != null)
                        strReplacement = PlaceHolderDefaultValue;
                }

                if (strReplacement != null)
                {
                    strReplacement = EncodeReplacementString(strReplacement);
                    // A value of exactly begin+end is wrapped once more, so the final removal of
                    // empty pairs turns it back into begin+end instead of deleting it.
                    if (strReplacement == PlaceHolderBegin + PlaceHolderEnd)
                        strReplacement = PlaceHolderBegin + strReplacement + PlaceHolderEnd;
                    // Markers inside the replacement are escaped so the rescan cannot pick them up
                    // as new placeholders.
                    strReplacement = EscapeNonePlaceHolderText(strReplacement);

                    // Replaces every occurrence of the same placeholder at once, not just this
                    // one.
                    strText = strText.Replace(PlaceHolderBegin + strPlaceHolder + PlaceHolderEnd, strReplacement);
                    // Backs up one so the next search starts at the position where the replacement
                    // now begins.
                    nStart--;
                }
                nStart = strText.IndexOf(PlaceHolderBegin, nStart + 1);
                nEnd = strText.IndexOf(PlaceHolderEnd, nStart + 1);
            }
            strText = strText.Replace(PlaceHolderBegin + PlaceHolderEnd, string.Empty);

            return strText;
        }

        private string EncodeReplacementString(string strText)
        {
            if (strText == null)
                return strText;

            if (ReplacementStringEncodingOptions == ReplacementStringEncodingOptions.Xml)
            {
                return System.Security.SecurityElement.Escape(strText);
            }
            else if (ReplacementStringEncodingOptions == ReplacementStringEncodingOptions.Sql)
            {
                if (strText != null)
                {
                    return strText.Replace("'", "''");
                }
            }

            return strText;
        }

        /// <summary>
        /// With "{" and "}", the order of the three replacements turns "{" into "{{}" and "}" into
        /// "{}}". Reordering them would escape the inserted markers a second time.
        /// </summary>
        public string EscapeNonePlaceHolderText(string strText)
        {
            strText = strText.Replace(PlaceHolderBegin, PlaceHolderBegin + PlaceHolderBegin);
            strText = strText.Replace(PlaceHolderEnd, PlaceHolderBegin + PlaceHolderEnd + PlaceHolderEnd);
            strText = strText.Replace(PlaceHolderBegin + PlaceHolderBegin, PlaceHolderBegin + PlaceHolderBegin + PlaceHolderEnd);
            return strText;
        }

        /// <summary>
        /// Reverses EscapeNonePlaceHolderText; the "{{}" form must be undone before the "{}}" form.
        /// </summary>
        public string UnescapeNonePlaceHolderText(string strText)
        {
            strText = strText.Replace(PlaceHolderBegin + PlaceHolderBegin + PlaceHolderEnd, PlaceHolderBegin);
            strText = strText.Replace(PlaceHolderBegin + PlaceHolderEnd + PlaceHolderEnd, PlaceHolderEnd);
            return strText;
        }


        private string GetPropertyValueAsString(object obj, string strPropertyPath)
        {
            object objValue = GetPropertyValue(obj, strPropertyPath);
            if (objValue != null)
            {
                return objValue.ToString();
            }
            return null;
        }

        /// <summary>
        /// Resolves a dotted path such as "a.b.c" one segment at a time. Value types and strings
        /// end the walk and are returned as they are, whatever path is left.
        /// </summary>
        private object GetPropertyValue(object obj, string strPropertyPath)
        {
            if (obj == null)
                return null;

            Type propType = obj.GetType();
            if (propType.IsValueType || obj is string)
            {
                return obj;
            }

            object objResult = null;


            // For XML messages the whole remaining path is used as an XPath and is not split on
            // dots.
            if (obj is CXMLMessage)
            {
                strPropertyPath = Common.Conversion.Converter.UnescapeWorkflowPlaceholderPart(strPropertyPath);

                objResult = GetMessagePropertyValue(obj as CXMLMessage, strPropertyPath);
                return objResult;
            }


            // Extract the object name from the first part: objectname.property1.property2, ...
            int nDotPos = strPropertyPath.IndexOf('.');
            // A leading dot (position 0) is not treated as a separator, so the whole path is used
            // as one name.
            if (nDotPos > 0)
            {
                string strObjName = strPropertyPath.Substring(0, nDotPos);
                strObjName = Common.Conversion.Converter.UnescapeWorkflowPlaceholderPart(strObjName);

                strPropertyPath = strPropertyPath.Substring(nDotPos + 1);

                foreach (PropertyInfo sp in obj.GetType().GetProperties())
                {
                    if (sp.Name == strObjName)
                    {
                        Type type = sp.PropertyType;
                        // Value-typed properties are skipped as path segments; the lookup then
                        // falls through to the indexer and the final-segment search.
                        if (!type.IsValueType)
                        {
                            obj = sp.GetValue(obj, null);
                            return GetPropertyValue(obj, strPropertyPath);
                        }
                    }
                }

                PropertyInfo piItem = GetPropertyIndexer(obj);
                if (piItem != null && !piItem.PropertyType.IsValueType)
                {
                    objResult = GetPropertyIndexerValue(obj, strObjName);

                    if (objResult != null)
                        return GetPropertyValue(objResult, strPropertyPath);
                    else if (objResult == null)
                    {
                        // A missing indexer entry makes an empty string the fallback result, so
                        // the placeholder is blanked instead of left in place.
                        objResult = "";
                    }
                }
            }


            // Return the variable value as a string
            strPropertyPath = Common.Conversion.Converter.UnescapeWorkflowPlaceholderPart(strPropertyPath);
            foreach (PropertyInfo sp in obj.GetType().GetProperties())
            {
                if (sp.Name == strPropertyPath)
                {
                    objResult = sp.GetValue(obj, null);
                    return MakeValidPropertyValueResult(objResult);
                }
            }

            PropertyInfo piItem2 = GetPropertyIndexer(obj);
            if (piItem2 != null)
            {
                objResult = GetPropertyIndexerValue(obj, strPropertyPath);
                if (objResult != null)
                    return MakeValidPropertyValueResult(objResult);
                else if (objResult == null)
                {
                    objResult = "";
                }
            }


            return MakeValidPropertyValueResult(objResult);
        }

        /// <summary>
        /// Collections other than strings become the marker text "[Collection]" instead of their
        /// type name.
        /// </summary>
        private object MakeValidPropertyValueResult(object objResult)
        {
            if (objResult is string)
                return objResult;
            else if (objResult is System.Collections.IEnumerable)
                return "[Collection]";

            return objResult;
        }

        /// <summary>
        /// Finds a public indexer, trying a string-keyed one before an int-keyed one.
        /// </summary>
        private PropertyInfo GetPropertyIndexer(object obj)
        {
            foreach (Type[] ptypes in SUPPORTED_INDEXER_PARAM_TYPES)
            {
                PropertyInfo piItem = obj.GetType().GetProperty("Item", ptypes);
                if (piItem != null)
                {
                    return piItem;
                }
            }

            return null;
        }

        private object GetPropertyIndexerValue(object obj, string strItemName)
        {
            foreach (Type[] ptypes in SUPPORTED_INDEXER_PARAM_TYPES)
            {
                PropertyInfo piItem = obj.GetType().GetProperty("Item", ptypes);
                if (piItem != null)
                {
                    try
                    {
                        ParameterInfo[] indexParameter = piItem.GetIndexParameters();
                        object objIndex = null;

                        // Only indexers with one or two parameters are used; the name goes into
                        // the first parameter.
                        if (indexParameter.Length >= 1 && indexParameter.Length <= 2)
                        {
                            if (indexParameter[0].ParameterType == typeof(int))
                            {
                                int nIndex;
                                // A name that is not an integer skips an int indexer instead of
                                // throwing.
                                if (int.TryParse(strItemName, out nIndex))
                                    objIndex = nIndex;
                            }
                            else
                            {
                                objIndex = strItemName;
                            }
                        }

                        // Exceptions from the indexer, such as a missing key, are swallowed and
                        // treated as no value.
                        if (objIndex != null)
                            return piItem.GetValue(obj, new object[] { objIndex });
                    }
                    catch
                    {
                    }
                }
            }

            return null;
        }

        public string GetMessagePropertyValue(CXMLMessage xmlMessage, string strXPath)
        {
            if (xmlMessage != null)
            {
                return xmlMessage.GetNodeValue(strXPath);
            }

            return null;
        }


        /// <summary>
        /// The order sets priority: a string key is tried before an int key.
        /// </summary>
        private static readonly Type[][] SUPPORTED_INDEXER_PARAM_TYPES = new Type[][] { 
            new Type[] { typeof(string) },
            new Type[] { typeof(int) }
        };

    }


}
