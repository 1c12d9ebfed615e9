using System;
using System.Collections.Generic;
using System.Linq;
using Evtaria.Common.Text;

namespace Evtaria.Messaging.ICalendar.Common
{
	/// <summary>
	/// Represents a parameter attached to a occurrence of a type of information.
	/// </summary>
	public class Parameter
	{
		/// <summary>
		/// Initializes a new instance of the Parameter class.
		/// </summary>
		public Parameter()
		{
			Name = string.Empty;
			Values = null;
		}
		/// <summary>
		/// Initializes a new instance of the Parameter class applying the specified raw value.
		/// </summary>
		/// <param name="strRaw">A string containing the raw value.</param>
		public Parameter(string strRaw)
		{
			Parse(strRaw);
		}

		public ValueSerializerOptions ValueSerializerOptions { get; set; }
		/// <summary>
		/// Gets or sets the name of the parameter.
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// Gets or sets several values of the parameter.
		/// </summary>
		public string[] Values { get; set; }
		/// <summary>
		/// Gets or sets the value of the parameter.
		/// </summary>
		public string Value
		{ 
			get
			{
                if (Values != null)
				{
					// With EscapeSeparators, a value already starting with a quote is written
					// unchanged, and every other value has ';' and ',' escaped.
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
				// Splitting on commas outside quotes drops empty items, so "a,,b" yields two
				// values; the value must not be null.
				Values = StringHelper.SplitQuotedString(value, new char[] { ',' }, new char[] { '"' }, -1, StringSplitOptions.RemoveEmptyEntries);

				for (int i = 0; i < Values.Length; i ++) 
				{ 
					Values[i] = StringHelper.Unescape(Values[i], new char[] { ';', ',' }); 
				}
			} 
		}
		/// <summary>
		/// Initializes the current parameter with the specified raw value.
		/// </summary>
		/// <param name="strRawNode">A string containing the raw value.</param>
		public virtual void Parse(string strRawNode)
		{
			// Splits only at the first '=' outside quotes, so '=' inside the value is kept, as in
			// X=a=b.
			string[] aParam = StringHelper.SplitQuotedString(strRawNode, new char[] { '=' }, new char[] { '"' }, 2, StringSplitOptions.RemoveEmptyEntries);

            // aParam[0] would throw for an empty or all-separator raw string, since removing empty
            // entries leaves no elements.
            Name = StringHelper.Unescape(aParam[0], new char[] { ';', ',' });

			if (aParam.Length > 1)
			{
				Value = aParam[1];
			}
		}
		/// <summary>
		/// Returns a string representation of the parameter.
		/// </summary>
		/// <returns>The string representation.</returns>
		public override string ToString()
		{
			return string.Format("{0}={1}", Name, Value);
		}
	}
	/// <summary>
	/// Represents a list of parameters.
	/// Adds some simplification for calendar specialization.
	/// </summary>
	public class ParameterList : List<Parameter>
	{
		/// <summary>
		/// Gets one or multiple values of the parameter with the specified name if any,
		/// otherwise returns null.
		/// </summary>
		/// <param name="strParamName">The name of the parameter.</param>
		/// <returns>One or multiple values if found, otherwise null.</returns>
		public string[] GetValues(string strParamName)
		{
			// Name lookup ignores case; SingleOrDefault throws if the list holds two parameters
			// with the same name.
			Parameter param = this.SingleOrDefault(p => p.Name.Equals(strParamName, StringComparison.CurrentCultureIgnoreCase));
			return param != null ? (param).Values : null;
		}
		/// <summary>
		/// Sets one or multiple values of the parameter with the specified name 
		/// by creating it if needed.
		/// </summary>
		/// <param name="strParamName">The name of the parameter.</param>
		/// <param name="aValues">One or multiple values os the parameter.</param>
		public void SetValues(string strParamName, string[] aValues)
		{
			Parameter param = this.SingleOrDefault(p => p.Name.Equals(strParamName, StringComparison.CurrentCultureIgnoreCase));

			if (param != null)
			{
				param.Values = aValues;
			}
			else if (aValues != null && aValues.Length > 0)
			{
				// This constructor parses its argument as raw "name=value" text, so a plain name
				// gives that Name and leaves Values unset until the next line assigns them.
				param = new Parameter(strParamName);
				param.Values = aValues;
				this.Add(param);
			}
		}
		/// <summary>
		/// Gets the single value of the parameter with the specified name if it exists,
		/// otherwise returns null.
		/// </summary>
		/// <param name="strParamName">The name of the parameter.</param>
		/// <returns>The value if the parameter has been found, otherwise null.</returns>
		public string GetValue(string strParamName)
		{
			Parameter param = this.SingleOrDefault(p => p.Name.Equals(strParamName, StringComparison.CurrentCultureIgnoreCase));
			return param != null ? param.Value : null;
		}
		/// <summary>
		/// sets the single value of the parameter with the specified name if it exists.
		/// otherwise creates it if the value is not null or empty.
		/// If the value is null or empty, and the parameter doesn't exists, then no action is done;
		/// if it exists then it is removed.
		/// </summary>
		/// <param name="strParamName">The name of the parameter.</param>
		/// <param name="strValue">The value to set.</param>
		public void SetValue(string strParamName, string strValue)
		{
			Parameter param = this.SingleOrDefault(p => p.Name.Equals(strParamName, StringComparison.CurrentCultureIgnoreCase));

			if (param != null)
			{
				if (string.IsNullOrEmpty(strValue))
				{
					this.Remove(param);
				}
				else
				{
					param.Value = strValue;
				}
			}
			else if (!string.IsNullOrEmpty(strValue))
			{
				param = new Parameter(strParamName);
				param.Value = strValue;
				this.Add(param);
			}
		}

        public int? GetIntValue(string strParamName)
        {
            Parameter param = this.SingleOrDefault(p => p.Name.Equals(strParamName, StringComparison.CurrentCultureIgnoreCase));

            int nValue;

            if (param != null && Int32.TryParse(param.Value, out nValue))
            {
                return nValue;
            }

            return null;
        }

        public void SetValue(string strParamName, int? nValue)
        {
            Parameter param = this.SingleOrDefault(p => p.Name.Equals(strParamName, StringComparison.CurrentCultureIgnoreCase));

            if (param != null)
            {
                // Setting null on an existing parameter removes it, since the Value setter splits the
                // string it is given.
                if (nValue.HasValue)
                {
                    param.Value = nValue.Value.ToString();
                }
                else
                {
                    this.Remove(param);
                }
            }
            else if (nValue.HasValue)
            {
                param = new Parameter(strParamName);
                param.Value = nValue.Value.ToString();
                this.Add(param);
            }
        }
	}
}
