/*
 * Turns an event's slot dictionary into typed XML event parameters, added after the ones the
 * EaEvent base class supplies. AddParameterValues runs the base step first, then walks DictParams
 * and picks a text form from the runtime type of each value. Dates are converted to UTC, strings
 * pass as they are, Guids are written unless empty, and numbers become text. Web-service array
 * wrappers become a bracketed list of quoted items. Null values and values of unlisted types add
 * nothing, and an exception on one entry drops only that entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Evtaria.Common;
using Evtaria.Xml;
using Evtaria.Modules.BMCBPPMConnector.ImpactManagerWS;

namespace Evtaria.Modules.BMCBPPMConnector.Models
{
	using Evtaria.Modules.BMCBPPMConnector.Events;

	/// <summary>
	/// Event whose parameters come from a free-form dictionary. EventId is overridden as a plain
	/// settable property.
	/// </summary>
	public class QueryItemEa : EaEvent
	{
		public override string EventId { get; set; }

		public Dictionary<string, object> DictParams { get; set; }

		protected override void AddParameterValues(XmlEventParameterCollection parameters)
		{
			// Base parameters are added before any dictionary entry.
			base.AddParameterValues(parameters);

			foreach (KeyValuePair<string, object> p in this.DictParams)
			{
				// Each entry has its own try, so an exception on one entry drops only that entry,
				// and the loop continues with the next.
				try
				{
					// A key present with a null value adds no parameter.
					if (p.Value == null)
						continue;

					// The runtime type picks the branch. A value of any type not tested here, such
					// as bool or decimal, matches no branch and adds nothing.
					Type valueType = p.Value.GetType();
					if (valueType == typeof(DateTime) || valueType == typeof(DateTime?))
					{
						// A DateTime whose Kind is Local or Unspecified is shifted from the
						// machine's local offset to UTC; one whose Kind is Utc is kept as it is.
						parameters.SetParamIfHasValue<DateTime>(p.Key, 
							((DateTime?)p.Value).Value.ToUniversalTime(), 
							XmlEventParameterTypes.DateTime);
					}

					// This is a separate if rather than else-if, but a DateTime matches none of
					// the tests below, so it is still written only once.
					if (valueType == typeof(string))
					{
						parameters.SetParamIfNotEmpty(p.Key, (string)p.Value);
					}
					else if (valueType == typeof(Guid) || valueType == typeof(Guid?))
					{
						Guid? g = (Guid?)p.Value;
						// Guid.Empty is not written.
						if (g.Value != Guid.Empty)
						{
							parameters.SetParamIfNotEmpty(p.Key, g.Value.ToString());
						}
					}
					else if (valueType == typeof(float) || valueType == typeof(float?))
					{
						float? f = (float?)p.Value;
						// Invariant culture keeps the decimal point, so 2.5f is sent as "2.5"
						// whatever the machine's locale.
						parameters.SetParamIfNotEmpty(p.Key, f.Value.ToString(CultureInfo.InvariantCulture));
					}
					else if (valueType == typeof(double) || valueType == typeof(double?))
					{
						double? f = (double?)p.Value;
						parameters.SetParamIfNotEmpty(p.Key, f.Value.ToString(CultureInfo.InvariantCulture));
					}
					else if (valueType == typeof(int) || valueType == typeof(int?) || 
						valueType == typeof(long) || valueType == typeof(long?))
					{
						// Integers use plain ToString, so 42L becomes "42".
						string strValue = p.Value.ToString();
						parameters.SetParamIfNotEmpty(p.Key, strValue);
					}
					else if (valueType == typeof(ArrayOf_String)) 
					{
						// A wrapper whose element array is null adds nothing.
						if (((ArrayOf_String)p.Value).string_element != null)
						{
							// Each item is wrapped in single quotes and followed by a comma, so
							// the items "a" and "b" give ['a','b'].
							string content = "[";

							foreach (var item in ((ArrayOf_String)p.Value).string_element)
							{
								content += "'";
								content += item;
								content += "',";
							}

							// The trailing comma is removed only when at least one item was
							// appended. With no items the content is just "[", and it becomes
							// "[]".
							if (content.Length > 1)
								content = content.Remove(content.Length - 1, 1);
							content += "]";
							parameters.SetParamIfNotEmpty(p.Key, content);
						}
					}
					else if (valueType == typeof(ArrayOf_Byte)) 
					{
						// Same bracketed form as the string list, with bytes written as decimal
						// numbers: 7 and 255 give ['7','255'].
						if (((ArrayOf_Byte)p.Value).byte_element != null)
						{
							string content = "[";

							foreach (var item in ((ArrayOf_Byte)p.Value).byte_element)
							{
								content += "'";
								content += item.ToString();
								content += "',";
							}

							if (content.Length > 1)
								content = content.Remove(content.Length - 1, 1);
							content += "]";
							parameters.SetParamIfNotEmpty(p.Key, content);
						}
					}
					else if (valueType == typeof(ArrayOf_Double)) 
					{
						if (((ArrayOf_Double)p.Value).double_element != null)
						{
							string content = "[";

							foreach (var item in ((ArrayOf_Double)p.Value).double_element)
							{
								content += "'";
								// Invariant culture writes 0.5 as '0.5' on any locale.
								content += item.ToString(CultureInfo.InvariantCulture);
								content += "',";
							}

							if (content.Length > 1)
								content = content.Remove(content.Length - 1, 1);
							content += "]";
							parameters.SetParamIfNotEmpty(p.Key, content);
						}
					}
					else if (valueType == typeof(ArrayOf_Float)) 
					{
						if (((ArrayOf_Float)p.Value).float_element != null)
						{
							string content = "[";

							foreach (var item in ((ArrayOf_Float)p.Value).float_element)
							{
								content += "'";
								content += item.ToString(CultureInfo.InvariantCulture);
								content += "',";
							}

							if (content.Length > 1)
								content = content.Remove(content.Length - 1, 1);
							content += "]";
							parameters.SetParamIfNotEmpty(p.Key, content);
						}
					}
					else if (valueType == typeof(ArrayOf_Int)) 
					{
						if (((ArrayOf_Int)p.Value).int_element != null)
						{
							string content = "[";

							foreach (var item in ((ArrayOf_Int)p.Value).int_element)
							{
								content += "'";
								content += item.ToString();
								content += "',";
							}

							if (content.Length > 1)
								content = content.Remove(content.Length - 1, 1);
							content += "]";
							parameters.SetParamIfNotEmpty(p.Key, content);
						}
					}
					else if (valueType == typeof(ArrayOf_Long)) 
					{
						if (((ArrayOf_Long)p.Value).long_element != null)
						{
							string content = "[";

							foreach (var item in ((ArrayOf_Long)p.Value).long_element)
							{
								content += "'";
								content += item.ToString();
								content += "',";
							}

							if (content.Length > 1)
								content = content.Remove(content.Length - 1, 1);
							content += "]";
							parameters.SetParamIfNotEmpty(p.Key, content);
						}
					}
					else if (valueType == typeof(ArrayOf_Short)) 
					{
						// Shorts follow the same pattern as the other integer arrays: 3 and -1
						// give ['3','-1'].
						if (((ArrayOf_Short)p.Value).short_element != null)
						{
							string content = "[";

							foreach (var item in ((ArrayOf_Short)p.Value).short_element)
							{
								content += "'";
								content += item.ToString();
								content += "',";
							}

							if (content.Length > 1)
								content = content.Remove(content.Length - 1, 1);
							content += "]";
							parameters.SetParamIfNotEmpty(p.Key, content);
						}
					}
				}
				catch
				{
				}
			}
		}
	}
}
