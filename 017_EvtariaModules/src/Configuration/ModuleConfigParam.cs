/*
 * Holds one named configuration value together with the runtime Type it is read and converted as.
 * The four-argument constructor turns a type name such as INTEGER or STRINGLIST and raw text, with
 * an optional default, into a typed value. SetValue later re-parses text according to the Type
 * fixed then, and ConvertPropertyType yields the value as another type. ToString and
 * ToString(string) write it back as text, using '.' as decimal separator, ';' between list items
 * and "1" for true, the same forms the parsing side reads.
 */
using System;
using System.Collections.Generic;
using Evtaria.Common.Collections;
using Evtaria.Common.Conversion;
using Evtaria.Xml;
using System.Security;
using System.Xml;
using System.Globalization;

namespace Evtaria.Modules.Configuration
{
	internal class ModuleConfigParam
	{
		#region Fields

		string m_strName = "";
		/// <summary>
		/// Set in the constructors and kept explicitly, because a boxed Nullable value reports its
		/// underlying type from GetType, so Value.GetType() cannot tell DateTime? from DateTime.
		/// </summary>
		Type m_Type;
		object m_Value;

		#endregion

		#region Properties

		public string Name
		{
			get { return m_strName; }
		}

		public Type Type
		{
			get { return m_Type; }
		}

		public object Value
		{
			get { return m_Value; }
			// Value must not be null, as GetType is called on it. When the new value's type
			// differs from Type, Type becomes the new value's type and the stored value is the
			// result of ConvertPropertyType with the previous Type as target: assigning an int 5
			// over a long param stores a long 5 while Type reports int.
			set
			{
				m_Value = value;
				if (value.GetType() != Type)
				{
					Type orig = Type;
					m_Type = value.GetType();
					m_Value = ConvertPropertyType(orig);
				}
			}
		}

        public bool ReEncrypted { get; set; }

		#endregion

		#region Constructors

		/// <summary>
		/// Infers Type from the value itself; a null value is stored as an empty string, so Type is
		/// string.
		/// </summary>
		public ModuleConfigParam(string strName, object value)
		{
			m_strName = strName;
			m_Value = value;
			if (m_Value == null)
				m_Value = "";
			m_Type = m_Value.GetType();
		}

		public ModuleConfigParam(string strName, string strType, object value) : this(strName, strType, value, null)
		{
		}

		/// <summary>
		/// Matches strType case-insensitively, since it is upper-cased first, and a null strType
		/// throws. strDefault is used only when value is null or empty, and only by FLAGS,
		/// STRINGLIST, INTEGER, BOOLEAN, DOUBLE and PRICE; the other type names ignore it.
		/// </summary>
		public ModuleConfigParam(string strName, string strType, object value, string strDefault)
		{
			m_strName = strName;
			strType = strType.ToUpper();
			if (strType == "FLAGS")
			{
				if ((value != null) && (value.ToString().Length > 0))
				{
					long lVal;
					// Numeric text is kept as a long, anything else as a list: "3" becomes 3L,
					// "A;B" becomes {"A", "B"}.
					if (Int64.TryParse(value.ToString(), out lVal))
					{
						m_Value = lVal;
						m_Type = typeof(long);
					}
					else
					{
						m_Value = value.ToString().Split(';');
						m_Type = typeof(string[]);
					}
				}
				else if (!string.IsNullOrEmpty(strDefault))
				{
					// A numeric default gives a long; a non-numeric default is not split and
					// leaves an empty array. With neither value nor default, Type and Value both
					// stay null.
					long lVal;
					if (Int64.TryParse(strDefault, out lVal))
					{
						m_Value = lVal;
						m_Type = typeof(long);
					}
					else
					{
						m_Value = new string[0];
						m_Type = typeof(string[]);
					}
				}
			}
			else if (strType == "STRINGLIST")
			{
				// Same ';' splitting as FLAGS, also for the default; with neither given, Type and
				// Value stay null.
				if ((value != null) && (value.ToString().Length > 0))
				{
					m_Value = value.ToString().Split(';');
					m_Type = typeof(string[]);
				}
				else if(!string.IsNullOrEmpty(strDefault))
				{
					m_Value = strDefault.Split(';');
					m_Type = typeof(string[]);
				}
			}
			else if (strType == "INTEGER")
			{
				m_Type = typeof(long);
				// Int64.Parse throws on non-numeric text, whereas a bad default silently gives 0.
				// That 0 is boxed as long to match Type.
				if ((value != null) && (value.ToString().Length > 0))
					m_Value = Int64.Parse(value.ToString());
				else
				{
					m_Value = 0L;
					long lDefault;
					if (!string.IsNullOrEmpty(strDefault) && Int64.TryParse(strDefault, out lDefault))
						m_Value = lDefault;
				}
			}
			else if (strType == "STRING" || strType == "TIMEZONE")
			{
				// A null value leaves Value null with Type string; an empty string is kept as is.
				m_Type = typeof(string);
				if (value != null)
					m_Value = value.ToString();
			}
			else if (strType == "BOOLEAN")
			{
				m_Type = typeof(bool);
				// Only the exact text "1" is true, so "true" or "yes" give false.
				if ((value != null) && (value.ToString().Length > 0))
					m_Value = value.ToString().Equals("1");
				else
				{
					m_Value = false;
					if (!string.IsNullOrEmpty(strDefault))
						m_Value = strDefault.Equals("1");
				}
			}
			else if (strType == "DOUBLE" || strType == "PRICE")
			{
				m_Type = typeof(double);
				if ((value != null) && (value.ToString().Length > 0))
				{
					// Dots are swapped for the current culture's decimal separator before parsing,
					// so "1.5" is read as 1.5 under a culture that writes "1,5". Bad text makes
					// Double.Parse throw, while a bad default falls back to 0.0.
					string valueWithDots = value.ToString().Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					m_Value = Double.Parse(valueWithDots);
				}
				else
				{
					m_Value = 0.0;
					double dDefault;
					if (!string.IsNullOrEmpty(strDefault) && Double.TryParse(strDefault.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dDefault))
						m_Value = dDefault;
				}
			}
			else if ((strType == "XML") || (strType == "XSL"))
			{
				m_Type = typeof(XmlDocument);
				if ((value != null) && (value.ToString().Length > 0))
				{
					// LoadXml throws on malformed text; an empty value leaves Value null with Type
					// XmlDocument.
					var doc = new XmlDocument();
					doc.LoadXml(value.ToString());
					m_Value = doc;
				}
			}
			else if (strType == "DATETIME")
			{
				m_Type = typeof(DateTime?);
				if ((value != null) && (value.ToString().Length > 0))
				{
					// Parsed with the current culture; the TIME case below reads text such as
					// "01:30:00" the same way, and both give null for empty input.
					var date = new DateTime?(DateTime.Parse(value.ToString()));
					m_Value = date;
				}
				else
					m_Value = null;
			}
			else if (strType == "TIME")
			{
				m_Type = typeof(TimeSpan?);
				if ((value != null) && (value.ToString().Length > 0))
				{
					var time = new TimeSpan?(TimeSpan.Parse(value.ToString()));
					m_Value = time;
				}
				else
					m_Value = null;
			}
			else if (strType == "KEYVALUELIST")
			{
				m_Type = typeof(Dictionary<string, string>);
				if ((value != null) && (value.ToString().Length > 0))
				{
					// The stored text holds only the entries, so it is wrapped in a <dictionary>
					// root before deserialising; ToString strips that root again by taking
					// InnerXml.
					m_Value = XmlObjectSerializer.GetObjectFromXmlString<SerializableDictionary<string, string>>("<dictionary>" + value + "</dictionary>");
				}
			}
			else
			{
				// Unknown type names keep the value as given, like the two-argument constructor.
				m_Value = value;
				if (m_Value == null)
					m_Value = "";
				m_Type = m_Value.GetType();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Re-parses text into the current Type without changing Type. Null or empty text leaves
		/// the value unchanged, except that string accepts an empty string and the nullable
		/// DateTime and TimeSpan types are cleared to null. Types not listed here, such as string[]
		/// or enums, ignore the call, and malformed text throws from the Parse calls.
		/// </summary>
		public void SetValue(string strValue)
		{
			if ((m_Type == typeof(Int64)) || (m_Type == typeof(Int32)))
			{
				if (!String.IsNullOrEmpty(strValue))
					m_Value = (m_Type == typeof(Int32)) ? (object)Int32.Parse(strValue) : Int64.Parse(strValue);
			}
			else if (m_Type == typeof(string))
			{
				if (strValue != null)
					m_Value = strValue;
			}
			else if (m_Type == typeof(bool))
			{
				if (!String.IsNullOrEmpty(strValue))
					m_Value = strValue.Equals("1");
			}
			else if (m_Type == typeof(double))
			{
				if (!String.IsNullOrEmpty(strValue))
				{
					// Same dot-to-culture-separator swap as the constructor.
					strValue = strValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					m_Value = double.Parse(strValue);
				}
			}
			else if (m_Type == typeof(XmlDocument))
			{
				if (!String.IsNullOrEmpty(strValue))
				{
					var doc = new XmlDocument();
					doc.LoadXml(strValue);
					m_Value = doc;
				}
			}
			else if (m_Type == typeof(DateTime?))
			{
				if (!String.IsNullOrEmpty(strValue))
				{
					var date = new DateTime?(DateTime.Parse(strValue));
					m_Value = date;
				}
				else
					m_Value = null;
			}
			else if (m_Type == typeof(DateTime))
			{
				if (!String.IsNullOrEmpty(strValue))
				{
					var date = DateTime.Parse(strValue);
					m_Value = date;
				}
			}
			else if (m_Type == typeof(TimeSpan?))
			{
				if (!String.IsNullOrEmpty(strValue))
				{
					var time = new TimeSpan?(TimeSpan.Parse(strValue));
					m_Value = time;
				}
				else
					m_Value = null;
			}
			else if (m_Type == typeof(TimeSpan))
			{
				if (!String.IsNullOrEmpty(strValue))
				{
					var time = TimeSpan.Parse(strValue);
					m_Value = time;
				}
			}
			else if (m_Type == typeof(Dictionary<string, string>))
			{
				if ((!String.IsNullOrEmpty(strValue)))
				{
					m_Value = XmlObjectSerializer.GetObjectFromXmlString<SerializableDictionary<string, string>>("<dictionary>" + strValue + "</dictionary>");
				}
			}
		}

		/// <summary>
		/// Linear search by exact, case-sensitive name; returns the first match, or null when none
		/// matches.
		/// </summary>
		public static ModuleConfigParam GetConfigParamByName(ICollection<ModuleConfigParam> colConfigParams, string strName)
		{
			foreach (ModuleConfigParam cfgPar in colConfigParams)
			{
				if (cfgPar.Name == strName)
					return cfgPar;
			}
			return null;
		}

		/// <summary>
		/// Checks source and target type pairs in order and returns the first conversion that
		/// applies, without changing Type or Value except in the string-to-enum case. Unmatched
		/// pairs throw ConfigParamTypeMismatchException, whose message names the source Type.
		/// </summary>
		public object ConvertPropertyType(Type targetType)
		{
			if ((Type == typeof(long?)) && (targetType == typeof(long)))
			{
				var val = Value as long?;
				// A null long? becomes 0.
				return (val != null && val.HasValue) ? val.Value : 0;
			}
			if ((Type == typeof(int?)) && (targetType == typeof(long)))
			{
				var val = Value as int?;
				return (val != null && val.HasValue) ? Convert.ToInt64(val.Value) : 0;
			}
			if ((Type == typeof(long)) && (targetType == typeof(long?)))
			{
				return Value as long?;
			}
			// A boxed int cannot be cast with "as long?", so it is converted explicitly.
			if ((Type == typeof(int)) && (targetType == typeof(long?)))
			{
				return Value == null ? (long?)null : Convert.ToInt64(Value);
			}
			if ((Type == typeof(int?)) && (targetType == typeof(int)))
			{
				var val = Value as int?;
				return (val != null && val.HasValue) ? val.Value : 0;
			}
			if ((Type == typeof(int)) && (targetType == typeof(int?)))
			{
				return Value as int?;
			}
			if ((Type == typeof(long)) && (targetType == typeof(int?)))
			{
				// Goes through text, so a long outside the int range, such as 3000000000, makes
				// Int32.Parse throw OverflowException; the long-to-int case below does the same.
				return Value == null ? (object)null : Int32.Parse(Value.ToString());
			}
			if ((Type == typeof(int)) && (targetType == typeof(long)))
				return Convert.ToInt64(Value);
			if ((Type == typeof(long)) && (targetType == typeof(int)))
				return Int32.Parse(Value.ToString());

			if (Type == typeof(long) || Type == typeof(int))
			{
				if (targetType.IsEnum)
					return Value == null ? Activator.CreateInstance(targetType) : Enum.ToObject(targetType, Value);
			}
			if (Type.IsEnum && targetType == typeof(long))
			{
				return Convert.ToInt64(Value);
			}
			if (Type.IsEnum && targetType == typeof(int))
			{
				// Unboxing to int succeeds only for an enum whose underlying type is int.
				return (int)Value;
			}
			if ((Type == typeof(string)) && targetType.IsEnum)
			{
				// The empty string goes through the Value setter without changing Type, and
				// Enum.Parse then throws on it. Enum.Parse accepts member names, case-sensitively,
				// or numeric text.
				if (Value == null)
					Value = "";
				return Enum.Parse(targetType, Value.ToString());
			}

			if (Type.IsEnum && (targetType == typeof(string)))
				return Value.ToString();

			if ((Type == typeof(string)) && (targetType == typeof(Guid)))
			{
				// Null or empty text gives Guid.Empty instead of a parse error.
				if (Value == null || Value.ToString().Length == 0)
					return Guid.Empty;
				return new Guid(Value.ToString());
			}
			else if ((Type == typeof(Guid)) && (targetType == typeof(string)))
			{
				return Value.ToString();
			}

			if ((Type == typeof(long)) || (Type == typeof(int)))
			{
				if (targetType == typeof(bool))
				{
					if (Value == null)
						return false;
					// Any non-zero number is true: 5 gives true, 0 gives false.
					return Convert.ToInt64(Value) != 0;
				}
			}
			if ((Type == typeof(bool)) && (targetType == typeof(int)))
			{
				return System.Convert.ToInt32((bool)Value);
			}
			if ((Type == typeof(bool)) && (targetType == typeof(long)))
			{
				return System.Convert.ToInt64((bool)Value);
			}

			if ((Type == typeof(long)) || (Type == typeof(int)))
			{
				if (targetType == typeof(byte))
				{
					if (Value == null)
						return 0;
					// Goes through text, so values above 255 or below 0 throw OverflowException.
					return Byte.Parse(Value.ToString());
				}
			}
			if ((Type == typeof(byte)) && (targetType == typeof(int)))
			{
				return System.Convert.ToInt32(Value.ToString());
			}
			if ((Type == typeof(byte)) && (targetType == typeof(long)))
			{
				return System.Convert.ToInt64(Value.ToString());
			}

			if ((Type == typeof(string)) && (targetType == typeof(char)))
			{
				if (Value == null)
					return ' ';
				// Char.Parse needs exactly one character; null gives a space.
				return Char.Parse(Value.ToString());
			}
			if ((Type == typeof(char)) && (targetType == typeof(string)))
			{
				return Value.ToString();

			}

			if ((Type == typeof(XmlDocument)) && (targetType == typeof(string)))
			{
				// Takes the root element's OuterXml, so an XML declaration in the document is not
				// included.
				return ((XmlDocument)Value).DocumentElement.OuterXml;
			}

			if ((Type == typeof(string)) && (targetType == typeof(XmlDocument)))
			{
				var doc = new XmlDocument();
				doc.LoadXml(Value.ToString());
				return doc;
			}

			if ((Type == typeof(String)) && (targetType == typeof(SecureString)))
			{
				return Converter.UnsaveStringToSecureString((String)Value);
			}

			if ((Type == typeof(string[])) && (targetType == typeof(string)))
			{
				if (Value == null)
					return string.Empty;
				// This join and the split below mirror the STRINGLIST format, so "A;B" becomes
				// {"A", "B"} and back.
				return string.Join(";", (string[])Value);
			}

			if ((Type == typeof(string)) && (targetType == typeof(string[])))
			{
				if (Value == null)
					return null;
				return ((string)Value).Split(';');
			}

			if ((Type == typeof(TimeSpan)) && (targetType == typeof(TimeSpan?)))
			{
				// The boxed value is returned as is, since boxing makes TimeSpan and TimeSpan?
				// look the same; the DateTime case below works alike.
				return Value;
			}

			if ((Type == typeof(TimeSpan?)) && (targetType == typeof(TimeSpan)))
			{
				// Null becomes TimeSpan.Zero; the DateTime case below uses DateTime.MinValue
				// instead.
				if (Value == null)
					return TimeSpan.Zero;
				return ((TimeSpan?)Value).Value;
			}

			if ((Type == typeof(DateTime)) && (targetType == typeof(DateTime?)))
			{
				return Value;
			}

			if ((Type == typeof(DateTime?)) && (targetType == typeof(DateTime)))
			{
				if (Value == null)
					return DateTime.MinValue;
				return ((DateTime?)Value).Value;
			}

			throw new ConfigParamTypeMismatchException(string.Format("The config param '{0}' could not be converted to the type '{1}'", Name, Type.ToString()), Name);
		}

		/// <summary>
		/// Formats for a target type name, matched case-insensitively after a null check. The
		/// special cases cover SecureString, PRICE, enums as INTEGER or FLAGS, and XML or
		/// KEYVALUELIST held as strings; everything else uses ToString().
		/// </summary>
		public String ToString(String strTargetType)
		{
			if (Value == null)
				return "";
			strTargetType = strTargetType.ToUpper();

			// SecureString values are handed to Converter.SecureStringToUnsaveString before any
			// other case is tried.
			if (Value != null && Value.GetType().Equals(typeof(SecureString)))
			{
				return Converter.SecureStringToUnsaveString((SecureString)Value);
			}
			if (strTargetType == "PRICE" && Type.IsValueType)
			{
				// Two decimals with '.' in any culture: 3.5 gives "3.50".
				return string.Format("{0:F2}", ((double)Value)).Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
			}
			if ((strTargetType == "INTEGER") || (strTargetType == "FLAGS"))
			{
				if (Type.IsEnum)
					return ((int)Value).ToString();
			}
			if ((strTargetType == "XML") || (strTargetType == "XSL"))
			{
				if (Type == typeof(string))
				{
					// Re-parsing normalises the text to the root element's OuterXml, dropping any
					// declaration; malformed text throws.
					var doc = new XmlDocument();
					doc.LoadXml(Value.ToString());
					return doc.DocumentElement.OuterXml;
				}
			}
			if ((strTargetType == "KEYVALUELIST")
				&& (Type == typeof(string)))
			{
				if (Type == typeof(string))
				{
					// InnerXml drops the root element, leaving the entry list in the form the
					// constructor wraps in <dictionary>.
					var doc = new XmlDocument();
					doc.LoadXml(Value.ToString());
					return doc.DocumentElement.InnerXml;
				}
			}
			return ToString();
		}

		/// <summary>
		/// Writes each Type in the text form the constructor parses: numbers with '.', booleans as
		/// "0" or "1", lists joined by ';', dates as "yyyy-MM-dd HH:mm:ss", and empty nullables as
		/// "". Types without a case fall back to Value.ToString().
		/// </summary>
		public override string ToString()
		{
			if (Value != null && Value.GetType().Equals(typeof(SecureString)))
			{
				return Converter.SecureStringToUnsaveString((SecureString)Value);
			}
			if ((Type == typeof(int?)) || (Type == typeof(long?)))
			{
				if (Value == null)
					return string.Empty;
				return Value.ToString();
			}
			if ((Type == typeof(long)) || (Type == typeof(int)))
			{
				return Value.ToString();
			}
			if (Type.IsEnum)
			{
				return ((int)Value).ToString();
			}
			if (Type == typeof(double))
			{
				// Default formatting, then the culture's separator replaced by '.', so 1.5 under a
				// culture writing "1,5" gives "1.5".
				return string.Format("{0}", ((double)Value)).Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, ".");
			}
			if (Type == typeof(DateTime))
			{
				return ((DateTime)Value).ToString("yyyy-MM-dd HH:mm:ss");
			}
			if (Type == typeof(DateTime?))
			{
				// Unboxing a null Value to DateTime? gives a nullable without a value, so null
				// yields "" here.
				if (((DateTime?)Value).HasValue)
					return ((DateTime?)Value).Value.ToString("yyyy-MM-dd HH:mm:ss");
				return "";
			}
			if (Type == typeof(TimeSpan))
			{
				return ((TimeSpan)Value).ToString();
			}
			if (Type == typeof(TimeSpan?))
			{
				if (((TimeSpan?)Value).HasValue)
					return ((TimeSpan?)Value).Value.ToString();
				return "";
			}
			if (Type == typeof(string))
			{
				if (Value == null)
					return "";
				return (string)Value;
			}
			if (Type == typeof(bool))
			{
				if (((bool)Value) == false)
					return "0";
				return "1";
			}
			if (Type == typeof(XmlDocument))
			{
				if (Value == null)
					return "";
				return ((XmlDocument)Value).DocumentElement.OuterXml;
			}

			if (Type == typeof(Dictionary<string, string>))
			{
				if (Value == null)
					return "";

				var doc = new XmlDocument();
				// Serialised through SerializableDictionary and stripped of its root element, the
				// reverse of the <dictionary> wrapping done on input.
				doc.LoadXml(XmlObjectSerializer.GetObjectXmlString(new SerializableDictionary<string,string>((Dictionary<string, string>)Value)));
				return doc.DocumentElement.InnerXml;
			}
			if (Type == typeof(string[]))
			{
				if (Value == null)
					return "";
				return string.Join(";", (string[])Value);
			}
			return Value.ToString();
		}

		#endregion
	}
}
