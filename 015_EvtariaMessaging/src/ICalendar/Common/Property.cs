using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Text;

namespace Evtaria.Messaging.ICalendar.Common
{
	/// <summary>
	/// Represents a property inside the vCalendar standard.
	/// </summary>
	public class Property
	{
        public static Property Create(Type type, string strName)
        {
            if (type == typeof(Property))
                return new Property(strName);

            // Non-public parameterless constructors are allowed, because the base constructors are
            // protected.
            Property calProperty = Activator.CreateInstance(type, true) as Property;
            calProperty.Name = strName;
            return calProperty;
        }

        public static Property Create(string strName)
        {
            return new Property(strName);
        }

        protected Property() : this(null) { }

        protected Property(string strName)
        {
            Name = strName;
            ValueSerializerOptions = ValueSerializerOptions.EscapeSeparators;
            NameParameters = new ParameterList();
            ValueParameters = new ParameterList();
        }

		/// <summary>
		/// Gets or sets the name of the property. 
		/// Case sensitive.
		/// </summary>
		/// <value>The name.</value>
		internal string Name { get; set; }

		public ValueSerializerOptions ValueSerializerOptions { get; set; }
		/// <summary>
		/// Gets the raw property complete with name, parameters and values.
		/// </summary>
		public string RawProperty
		{
			get
			{
				return string.Format("{0}:{1}", this.NameAndParameters, this.ValueAndParameters);
			}
		}
		/// <summary>
		/// Gets or sets the parameters written after the semicolon on the left side of column.
		/// </summary>
		/// <value>The name parameters.</value>
		public ParameterList NameParameters { get; set; }
		/// <summary>
		/// Gets or sets the parameters written after the semicolon on the right side of the column
		/// </summary>
		/// <value>The value parameters.</value>
		public ParameterList ValueParameters { get; set; }
		/// <summary>
		/// Gets the raw representation of the left side of the column.
		/// </summary>
		public string NameAndParameters
		{
			get
			{
				List<string> lstValues = new List<string>();

				if (!string.IsNullOrEmpty(this.Name))
				{
					lstValues.Add(StringHelper.Escape(this.Name, new char[] { ';', ',' }));
				}

				if (NameParameters != null)
				{
					foreach (Parameter param in this.NameParameters)
					{
						param.ValueSerializerOptions = ValueSerializerOptions;
						lstValues.Add(param.ToString()); 
					}
				}

				return string.Join(";", lstValues.ToArray());
			}
		}
		/// <summary>
		/// Gets the raw representation of the right side of the column.
		/// </summary>
		public string ValueAndParameters
		{
			get
			{
				List<string> lstValues = new List<string>();
				string strValue = this.Value;

				if (!string.IsNullOrEmpty(strValue))
				{
					lstValues.Add(strValue);
				}

				if (ValueParameters != null)
				{
					foreach (Parameter param in this.ValueParameters)
					{
						param.ValueSerializerOptions = ValueSerializerOptions;
						lstValues.Add(param.ToString());
					}
				}

				return string.Join(";", lstValues.ToArray());
			}
		}
		/// <summary>
		/// Gets or sets several values of the property.
		/// </summary>
		public string[] Values { get; set; }
		/// <summary>
		/// Gets or sets a single value of the property.
		/// It's equivalent to accessing the Values[0] The value has to be ready for sending, i.e. escaped if needed.
		/// </summary>
		public string Value
		{
			get
			{
				if (Values != null)
				{
                    if (ValueSerializerOptions == ValueSerializerOptions.EscapeSeparators)
                    {
                        string[] aValues = new string[Values.Length];

                        for (int i = 0; i < Values.Length; i++)
                        {
                            aValues[i] = Values[i].StartsWith("\"") ? Values[i] : StringHelper.Escape(Values[i], new char[] { ';', ',' });
                        }

                        return string.Join(",", aValues);
                    }
                    else
                    {
                        return StringHelper.JoinAsQuotedString(Values, ',', '"', StringJoinQuoteOptions.QuoteItemIfNeeded);
                    }
				}

				return string.Empty;
			}
			set
			{
                // A null value clears the list instead of splitting, so Value then reads back as
                // an empty string.
                if (value == null)
                {
                    this.Values = new string[] { };
                    return;
                }

				this.Values = StringHelper.SplitQuotedString(value, new char[] { ',' }, new char[] { '"' }, -1, StringSplitOptions.RemoveEmptyEntries);

				for (int i = 0; i < Values.Length; i ++) 
				{ 
					Values[i] = StringHelper.Unescape(Values[i], new char[] { ';', ',' }); 
				}
			}
		}
		/// <summary>
		/// Sets the one or multiple values of the property.
		/// </summary>
		/// <param name="aValues">One or multiple values of the property.</param>
		public void SetValues(params string[] aValues)
		{
			Values = aValues;
		}

		/// <summary>
		/// Parses the specified raw value.
		/// </summary>
		/// <param name="strRawNode">The raw value.</param>
		public virtual void Parse(string strRawNode)
		{
			// Only the first ':' outside quotes separates name and value, so a quoted parameter
			// such as X;P="a:b":v keeps its colon.
			string[] aRawSides = StringHelper.SplitQuotedString(strRawNode, new char[] { ':' }, new char[] { '"' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string[] aRawParts = StringHelper.SplitQuotedString(aRawSides[0], new char[] { ';' }, new char[] { '"' }, -1, StringSplitOptions.RemoveEmptyEntries);
            Name = StringHelper.Unescape(aRawParts[0], new char[] { ';', ',' });
			NameParameters.Clear();

			for (int i = 1; i < aRawParts.Length; i ++) 
			{ 
				NameParameters.Add(new Parameter(aRawParts[i])); 
			}

			// -- Values are initialized here, because the value part may be missing
			Values = new string[] { };
			ValueParameters.Clear();

			if (aRawSides.Length > 1)
			{
				// aRawValueParts[0] is read below only when the array is not empty; a value side made
				// only of ';' leaves the array empty.
				string[] aRawValueParts = StringHelper.SplitQuotedString(aRawSides[1], new char[] { ';' }, new char[] { '"' }, -1, StringSplitOptions.RemoveEmptyEntries);
				if (aRawValueParts.Length == 0)
					return;

                // we need to detect if parameters are here, or not, meaning that we don't use standard quoted param format
                if (aRawValueParts[0].IndexOf('=') > 0 && aRawValueParts[0].Substring(0, aRawValueParts[0].IndexOf('=')).IndexOfAny(new char[] { '"', ';', ',' }) < 0)
                {
                    for (int i = 0; i < aRawValueParts.Length; i++)
                    {
                        ValueParameters.Add(new Parameter(aRawValueParts[i]));
                    }
                }
                else
                {
                    this.Value = aRawValueParts[0];

                    for (int i = 1; i < aRawValueParts.Length; i++)
                    {
                        ValueParameters.Add(new Parameter(aRawValueParts[i]));
                    }
                }
			}
		}
		/// <summary>
		/// Returns the raw representation of the property.
		/// </summary>
		/// <returns>The raw representation of the property.</returns>
		public override string ToString()
		{
			return RawProperty;
		}
		/// <summary>
		/// Returns the name of the specified raw node.
		/// </summary>
		/// <param name="strRawNode">The raw value.</param>
		/// <returns>The name of node.</returns>
		public static string GetName(string strRawNode)
		{
            // Repeats Parse's steps: the text before the first unquoted ':', then before the first
            // unquoted ';', with escaped ';' and ',' restored.
            return Evtaria.Common.Text.StringHelper.Unescape(StringHelper.SplitQuotedString(StringHelper.SplitQuotedString(strRawNode, new char[] { ':' }, new char[] { '"' }, 2, StringSplitOptions.RemoveEmptyEntries)[0], new char[] { ';' }, new char[] { '"' }, -1, StringSplitOptions.RemoveEmptyEntries)[0], 
                new char[] { ';', ',' });
		}
	}
	/// <summary>
	/// Represents a list of properties.
	/// Adds some simplification for calendar specialization.
	/// </summary>
	public class PropertyList : List<Property>
	{
		/// <summary>
		/// Gets the name of every properties contained in this list.
		/// </summary>
		/// <value>The name of every properties contained in this list.</value>
		public string Name { get; internal set; }
		/// <summary>
		/// Initializes a new instance of the PropertyList class.
		/// </summary>
		/// <param name="strName">The name of the property.</param>
		public PropertyList(string strName)
		{
			Name = strName;
		}
		/// <summary>
		/// Returns a string representation of the list of properties.
		/// </summary>
		/// <returns>The string representation.</returns>
		public override string ToString()
		{
			return Name + ": " + this.Count;
		}
	}
}
