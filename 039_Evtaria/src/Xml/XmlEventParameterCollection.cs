/*
 * Keeps an ordered list of event parameters looked up by exact, case-sensitive name, and the first
 * match wins. The Set methods create or overwrite a parameter, and the Merge methods append to an
 * existing value with a semicolon. The IfNotEmpty, IfNotNull, IfHasValue and IfValid variants
 * store nothing and return null when there is no value. Most writes go through FormatValue, which
 * converts DateTime values tagged with the DateTime type to UTC while ConvertTimesToUtcOnSetParam
 * is true, its default. The Get methods find the parameter by name and leave the conversion to
 * XmlEventParameter, giving null when the name is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evtaria.Xml
{
    public class XmlEventParameterCollection : List<XmlEventParameter>
    {
        public XmlEventParameterCollection()
        {
            // On by default, so DateTime parameters are stored in UTC unless a caller turns this
            // off before setting them.
            this.ConvertTimesToUtcOnSetParam = true;
        }

        public bool ConvertTimesToUtcOnSetParam { get; set; }

        /// <summary>
        /// The getter returns null for an unknown name. The setter only updates an existing entry
        /// and does nothing for an unknown name; it copies Name too, so the entry can be renamed,
        /// but Attributes are left as they were.
        /// </summary>
        public XmlEventParameter this[string name]
        {
            get
            {
                return this.FirstOrDefault(p => p.Name == name);
            }
            set
            {
                XmlEventParameter param = this.FirstOrDefault(p => p.Name == name);
                if (param != null)
                {
                    param.Name = value.Name;
                    param.Value = value.Value;
                    param.Type = value.Type;
                }
            }
        }

        #region SetParam
        public XmlEventParameter SetParam(string strName, string strValue)
        {
            return SetParam(strName, strValue, XmlEventParameterTypes.Undefined);
        }

        /// <summary>
        /// Overwrites both value and type of an existing parameter; a new one is appended at the
        /// end of the list.
        /// </summary>
        public XmlEventParameter SetParam(string strName, string strValue, XmlEventParameterTypes type)
        {
            var param = this.FirstOrDefault(p => p.Name == strName);
            if (param == null)
            {
                param = new XmlEventParameter { Name = strName };
                this.Add(param);
            }

            param.Value = strValue;
            param.Type = type;
            return param;
        }

        public XmlEventParameter SetParamIfNotEmpty(string strName, string strValue, XmlEventParameterTypes type = XmlEventParameterTypes.Undefined)
        {
            // An empty string counts as no value, so it never clears a parameter that is already
            // set.
            if (!string.IsNullOrEmpty(strValue))
                return SetParam(strName, strValue, type);

            return null;
        }

        public XmlEventParameter SetParamIfNotEmpty(string strName, string strValue, bool bMakeValueToLower, XmlEventParameterTypes type = XmlEventParameterTypes.Undefined)
        {
            // Lower-casing uses the current culture.
            if (!string.IsNullOrEmpty(strValue))
                return SetParam(strName, bMakeValueToLower ? strValue.ToLower() : strValue, type);

            return null;
        }

        /// <summary>
        /// Appends with a semicolon: an existing "a" merged with "b" becomes "a;b", and an existing
        /// empty value becomes just "b". The type is applied only when a new parameter is created,
        /// so an existing parameter keeps its type.
        /// </summary>
        public XmlEventParameter MergeParamIfNotEmpty(string strName, string strValue, XmlEventParameterTypes type = XmlEventParameterTypes.Undefined)
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                XmlEventParameter p = this.FirstOrDefault(v => v.Name == strName);
                if (p == null)
                    return this.SetParam(strName, strValue, type);

                p.Value = string.IsNullOrEmpty(p.Value) ? strValue : (p.Value + ";" + strValue);
                return p;
            }

            return null;
        }

        public XmlEventParameter SetParamIfNotEmpty(string strName, string[] values, string strSeparator, XmlEventParameterTypes type = XmlEventParameterTypes.Undefined)
        {
            if (values == null || values.Length == 0)
                return null;

            // Null items join as empty text, so items {"", ""} with separator "," give "," and are
            // still stored.
            string strValue = string.Join(strSeparator, values);
            if (!string.IsNullOrEmpty(strValue))
                return SetParam(strName, strValue, type);

            return null;
        }

        public XmlEventParameter SetParamIfNotNull(string strName, object objValue)
        {
            return SetParamIfNotNull(strName, objValue, XmlEventParameterTypes.Undefined);
        }

        public XmlEventParameter SetParamIfNotNull(string strName, object objValue, XmlEventParameterTypes type)
        {
            // Goes through FormatValue, so a boxed DateTime tagged as DateTime gets the UTC
            // conversion and date format.
            if (objValue != null)
                return SetParam(strName, FormatValue(objValue, type), type);

            return null;
        }

        public XmlEventParameter SetParamIfNotNull(string strName, object objValue, bool bMakeValueToLower)
        {
            // This overload skips FormatValue and always stores the Undefined type, so a DateTime
            // is written with its plain ToString.
            if (objValue != null)
                return SetParam(strName, bMakeValueToLower ? objValue.ToString().ToLower() : objValue.ToString());

            return null;
        }

        public XmlEventParameter MergeParamIfNotNull(string strName, object objValue)
        {
            return MergeParamIfNotNull(strName, objValue, XmlEventParameterTypes.Undefined);
        }

        public XmlEventParameter MergeParamIfNotNull(string strName, object objValue, XmlEventParameterTypes type)
        {
            if (objValue != null)
            {
                XmlEventParameter p = this.FirstOrDefault(v => v.Name == strName);
                if (p == null)
                    return this.SetParam(strName, FormatValue(objValue, type), type);

                // Each value is formatted the same way as a new one before it is joined to the old
                // value.
                p.Value = string.IsNullOrEmpty(p.Value) ? FormatValue(objValue, type) : (p.Value + ";" + FormatValue(objValue, type));
                return p;
            }

            return null;
        }

        public XmlEventParameter MergeParamIfNotNull(string strName, object objValue, bool bMakeValueToLower)
        {
            if (objValue != null)
            {
                string strValue = bMakeValueToLower ? objValue.ToString().ToLower() : objValue.ToString();

                XmlEventParameter p = this.FirstOrDefault(v => v.Name == strName);
                if (p == null)
                    return this.SetParam(strName, strValue);

                p.Value = string.IsNullOrEmpty(p.Value) ? strValue : (p.Value + ";" + strValue);
                return p;
            }

            return null;
        }

        public XmlEventParameter SetParamIfHasValue<T>(string strName, T? objValue) where T : struct
        {
            return SetParamIfHasValue<T>(strName, objValue, XmlEventParameterTypes.Undefined);
        }

        public XmlEventParameter SetParamIfHasValue<T>(string strName, T? objValue, XmlEventParameterTypes type) where T : struct
        {
            // Boxing a T? that has a value yields a boxed T, so a DateTime? still passes the
            // DateTime check in FormatValue.
            if (objValue.HasValue)
                return SetParam(strName, FormatValue(objValue, type), type);

            return null;
        }

        public XmlEventParameter SetParamIfHasValue<T>(string strName, T? objValue, bool bMakeValueToLower) where T : struct
        {
            // ToString on a nullable that has a value gives the same text as the underlying value.
            if (objValue.HasValue)
                return SetParam(strName, bMakeValueToLower ? objValue.ToString().ToLower() : objValue.ToString());

            return null;
        }

        public XmlEventParameter SetParamIfValid(string strName, DateTime? dtValue)
        {
            return SetParamIfValid(strName, dtValue, XmlEventParameterTypes.DateTime);
        }

        public XmlEventParameter SetParamIfValid(string strName, DateTime? dtValue, XmlEventParameterTypes type)
        {
            // The default DateTime, which is DateTime.MinValue, is treated as unset and skipped,
            // like null.
            if (dtValue.HasValue && dtValue != null && dtValue != default(DateTime))
                return SetParam(strName, FormatValue(dtValue.Value, type), type);

            return null;
        }

        public XmlEventParameter MergeParamIfHasValue<T>(string strName, T? objValue) where T : struct
        {
            return MergeParamIfHasValue(strName, objValue, XmlEventParameterTypes.Undefined);
        }

        public XmlEventParameter MergeParamIfHasValue<T>(string strName, T? objValue, XmlEventParameterTypes type) where T : struct
        {
            if (objValue.HasValue)
            {
                XmlEventParameter p = this.FirstOrDefault(v => v.Name == strName);
                if (p == null)
                    return this.SetParam(strName, FormatValue(objValue, type), type);

                // Passing objValue.Value here or objValue above boxes to the same object, so both
                // branches format alike.
                p.Value = string.IsNullOrEmpty(p.Value) ? FormatValue(objValue.Value, type) : (p.Value + ";" + FormatValue(objValue.Value, type));
                return p;
            }

            return null;
        }

        /// <summary>
        /// Turns a value into stored text: null gives "". A DateTime tagged as DateTime is
        /// formatted by CXMLMessage.DateTimeToString, after ToUniversalTime when the conversion
        /// flag is on; ToUniversalTime treats an Unspecified kind as local time. Everything else
        /// uses ToString with the current culture.
        /// </summary>
        private string FormatValue(object objValue, XmlEventParameterTypes type)
        {
            if (objValue == null)
                return "";

            if (type == XmlEventParameterTypes.DateTime && objValue is DateTime)
            {
                if (this.ConvertTimesToUtcOnSetParam)
                    return CXMLMessage.DateTimeToString(((DateTime)objValue).ToUniversalTime());
                else
                    return CXMLMessage.DateTimeToString((DateTime)objValue);
            }

            return objValue.ToString();
        }
        #endregion SetParam

        #region GetParamValue
        public string GetParamValue(string strParam)
        {
            // Returns null both for an unknown name and for a parameter whose value is null, so
            // callers cannot tell these apart.
            XmlEventParameter p = this.FirstOrDefault(v => v.Name == strParam);
            if (p != null)
                return p.Value;
            else
                return null;
        }

        public string[] GetParamValueAsArray(string strParam, string strSeparator)
        {
            XmlEventParameter p = this.FirstOrDefault(v => v.Name == strParam);
            if (p != null)
                return p.GetValueAsArray(strSeparator);
            else
                return null;
        }

        /// <summary>
        /// Like the other typed getters, null here may mean an unknown name, an empty value or text
        /// that failed to parse.
        /// </summary>
        public DateTime? GetParamDateTimeValue(string strParam)
        {
            XmlEventParameter p = this.FirstOrDefault(v => v.Name == strParam);
            if (p != null)
                return p.GetDateTimeValue();
            else
                return null;
        }

        public TEnum? GetParamEnumValue<TEnum>(string strParam) where TEnum : struct
        {
            XmlEventParameter p = this.FirstOrDefault(v => v.Name == strParam);
            if (p != null)
                return p.GetEnumValue<TEnum>();
            else
                return null;
        }

        public bool? GetParamBooleanValue(string strParam)
        {
            XmlEventParameter p = this.FirstOrDefault(v => v.Name == strParam);
            if (p != null)
                return p.GetBooleanValue();
            else
                return null;
        }

        public int? GetParamIntValue(string strParam)
        {
            XmlEventParameter p = this.FirstOrDefault(v => v.Name == strParam);
            if (p != null)
                return p.GetIntValue();
            else
                return null;
        }

        public long? GetParamLongValue(string strParam)
        {
            XmlEventParameter p = this.FirstOrDefault(v => v.Name == strParam);
            if (p != null)
                return p.GetLongValue();
            else
                return null;
        }

        public decimal? GetParamDecimalValue(string strParam)
        {
            XmlEventParameter p = this.FirstOrDefault(v => v.Name == strParam);
            if (p != null)
                return p.GetDecimalValue();
            else
                return null;
        }
        #endregion GetParamValue
    }
}
