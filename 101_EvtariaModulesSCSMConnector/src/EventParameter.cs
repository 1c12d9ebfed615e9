using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Modules.SCSMConnector
{
    /// <summary>
    /// One named parameter value of an event. A complex type holds a dotted prefix followed by the
    /// value itself.
    /// </summary>
    public class EventParameter
    {
        public bool IsCustmonObjectName { get; set; }
        public bool IsComplexType { get; set; }
        public bool IsProjectionProperty { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public bool IsMultipleValuesPossible { get; set; }

        public EventParameter()
        {
            IsMultipleValuesPossible = false;
        }

        public EventParameter(string strName, string strValue, bool bIsComplexType, bool bIsCustomObjectName, bool bIsProjectionProperty, bool bMultipleValuesPossible)
        {
            Name = strName;
            Value = strValue;

            IsCustmonObjectName = bIsCustomObjectName;
            IsComplexType = bIsComplexType;
            IsProjectionProperty = bIsProjectionProperty;
            IsMultipleValuesPossible = bMultipleValuesPossible;
        }

        public EventParameter(string strName, string strValue, bool bIsComplexType)
        {
            Name = strName;
            Value = strValue;

            IsCustmonObjectName = false;
            IsComplexType = bIsComplexType;
            IsProjectionProperty = false;
            IsMultipleValuesPossible = false;
        }

        /// <summary>
        /// Strips everything up to the last dot, so "System.Alert.Status.New" gives "New". With no
        /// dot, LastIndexOf gives -1 and the whole value is returned.
        /// </summary>
        public string GetNormalizedValue()
        {
            if (IsComplexType)
            {
                return this.Value.Substring(this.Value.LastIndexOf('.') + 1);
            }
            else
            {
                return this.Value;
            }
        }

        /// <summary>
        /// Returns the part before the last dot, e.g. "System.Alert.Status" for
        /// "System.Alert.Status.New". Returns empty when the type is not complex, the value is
        /// empty, or it has no dot.
        /// </summary>
        public string GetValuePrefix()
        {
            if (IsComplexType && 
                !string.IsNullOrEmpty(Value) &&
                Value.Contains('.'))
            {
                return this.Value.Substring(0, this.Value.LastIndexOf('.'));
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns an array with all distinct names of parameters
        /// </summary>
        /// <param name="listParams"></param>
        /// <returns></returns>
        public static string[] GetDistinguishedParameterNames(List<EventParameter> listParams)
        {
            // Keeps the order in which names are first seen. The Contains check is linear, so the
            // cost grows with the square of the list size.
            List<string> listDistinguishedParameterNames = new List<string>();
            foreach(EventParameter param in listParams)
            {
                if (!listDistinguishedParameterNames.Contains(param.Name))
                {
                    listDistinguishedParameterNames.Add(param.Name);
                }
            }

            return listDistinguishedParameterNames.ToArray();
        }

        /// <summary>
        /// Returns a string with all values within the list, separated by ','
        /// </summary>
        /// <param name="listParams"></param>
        /// <returns></returns>
        public static string GetValueListing(IEnumerable<EventParameter> listParams)
        {
            // The list must not be empty, because First throws on an empty sequence. Only the
            // first parameter's IsMultipleValuesPossible decides whether the leading and trailing
            // commas are added.
            string strResult = "";

            int nParamCount = 0;

            if ( listParams.First().IsMultipleValuesPossible )
            {
                // Multi-value listings are wrapped in commas, e.g. ",New,Active,". Parse only
                // splits a value that has a comma at both ends, so this wrapping matches its
                // format.
                strResult = ",";
            }

            foreach (EventParameter param in listParams)
            {
                if (nParamCount > 0)
                {
                    strResult += ",";
                }

                strResult += param.GetNormalizedValue();
                ++nParamCount;
            }

            if (listParams.First().IsMultipleValuesPossible)
            {
                strResult += ",";
            }

            return strResult;
        }

        /// <summary>
        /// Parses strValue and searches for more than one value string. It wraps the value in EventParameter objects and returns an array of them.
        /// </summary>
        /// <param name="strValue">String representation of the parameter value.</param>
        /// <returns>Arrayof EventParameters with multi value representation.</returns>
        public static EventParameter[] Parse(string strParamName, string strValue, string strValuePrefix, bool bIsProjectionProberty, bool bIsCustomObjectName)
        {
            // The returned array always holds at least one element.
            List<EventParameter> multivalueList = new List<EventParameter>();

            EventParameter singleValue = new EventParameter();
            singleValue.IsCustmonObjectName = bIsCustomObjectName;
            singleValue.IsProjectionProperty = bIsProjectionProberty;
            singleValue.Name = strParamName;

            // if there is a value prefix, the value would be something like value1,value2,... and the prefix would be something 
            // like System.Alert.Status, if this is a multi value list, the resulting EventParameters would be:
            // System.Alert.Status.value1 , System.Alert.Status.value2 ...
            if ( !string.IsNullOrEmpty( strValuePrefix ) )
            {
                singleValue.IsComplexType = true;

                // While the parameters are defined as mm_message/mm_event/*, the resulting XPath expression is /Message/Event/*
                // because MMModules will notice that there is no mm_ namespace within the XML and add one before executing XSLT or XPath
                // expressions. This mechanism is somewhat stupid but it has been working until today. If we want to add a value prefix, we have to 
                // expect a dot already inserted, otherwise an XPath exception will be raised. We ensure, that if there is a dot at the end of the
                // prefix, it will be removed and tif there is a dot at the beginning, it will be removed, too.
                strValuePrefix = strValuePrefix.TrimEnd('.');
                strValuePrefix = strValuePrefix.TrimStart('.');

                // A value counts as a list only when it both starts and ends with a comma.
                // Something like "New,Active" is treated as a single value under the prefix.
                if (strValue.StartsWith(",") && strValue.EndsWith(","))
                {
                    // RemoveEmptyEntries drops the empty pieces produced by the wrapping commas
                    // and by doubled commas such as ",,".
                    string[] arrValues = strValue.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string value in arrValues)
                    {
                        EventParameter newParam = new EventParameter();
                        newParam.IsCustmonObjectName = bIsCustomObjectName;
                        newParam.IsProjectionProperty = bIsProjectionProberty;
                        newParam.Name = strParamName;

                        newParam.IsComplexType = true;

                        string preparedValue = "";
                        // Dots are trimmed from both sides so the format below inserts exactly one
                        // dot between prefix and value.
                        preparedValue = value.TrimStart('.');
                        preparedValue = preparedValue.TrimEnd('.');
                        newParam.Value = string.Format("{0}.{1}", strValuePrefix, preparedValue );

                        multivalueList.Add(newParam);
                    }
                }
                else
                {
                    strValue = strValue.TrimStart('.');
                    strValue = strValue.TrimEnd('.');

                    singleValue.Value = string.Format("{0}.{1}", strValuePrefix, strValue);
                }
            }
            else
            {
                // Without a prefix, the value is kept verbatim, including any commas, and is not
                // split.
                singleValue.IsComplexType = false;
                singleValue.Value = strValue;
            }

            if (multivalueList.Count == 0)
            {
                multivalueList.Add( singleValue );
            }
            

            return multivalueList.ToArray();
        }
    }
}
