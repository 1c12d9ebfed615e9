using System.Collections.Generic;
using System.Linq;
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.IO;
using System.Text;

using Evtaria.Common.Text;
using System.Collections;

namespace Evtaria.Messaging.ICalendar.Common
{
	/// <summary>
	/// Represents a component inside the vCalendar standard.
	/// This can be used as base class for vCalendar or an Event. 
	/// </summary>
	public class Component
	{
		/// <summary>
		/// Gets or sets the serializer options.
		/// </summary>
		/// <value></value>
		public ValueSerializerOptions ValueSerializerOptions { get; set; }
		/// <summary>
		/// Gets or sets the new line used to delimit the different lines.
		/// </summary>
		/// <value>The new line used to delimit the different lines.</value>
		public string NewLine { get; set; }
		/// <summary>
		/// Gets or sets the character encoding used by the SerializeAndParseBytes() method.
		/// </summary>
		/// <value>The character encoding used by the SerializeAndParseBytes() method.</value>
		public Encoding TextEncoding { get; set; }
		/// <summary>
		/// Gets or sets the name of the node.
		/// </summary>
		/// <remarks>The name is the part after the initial BEGIN:</remarks>
		/// <value>The name of the node.</value>
		internal string Name { get; set; }
		/// <summary>
		/// Gets a read/write list of properties which are undefined from the one expected.
		/// </summary>
		/// <value>The list of non well defined properties.</value>
		public List<PropertyList> Properties { get; private set; }
		/// <summary>
		/// Gets a read/write list of components which are undefined from the one expected.
		/// </summary>
		/// <value>The list of non well defined components.</value>
		protected List<ComponentList> Components { get; private set; }
		/// <summary>
		/// Creates a specific type of component.
		/// </summary>
		/// <param name="type">The type of component to create.</param>
		/// <param name="strName">The name of the component.</param>
		/// <returns>The newly created component.</returns>
		public static Component Create(Type type, string strName)
		{
			if (type == typeof(Component))
				return new Component(strName);

			Component calComponent = Activator.CreateInstance(type, true) as Component;
			calComponent.Name = strName;
			return calComponent;
		}
		/// <summary>
		/// Creates a generic component.
		/// </summary>
		/// <param name="strName">The name of the component.</param>
		/// <returns>The newly created component.</returns>
		public static Component Create(string strName)
		{
			return new Component(strName);
		}
		/// <summary>
		/// Initializes a new instance of the Component class.
		/// </summary>
		/// <param name="strName">The name of the component.</param>
		protected Component(string strName)
		{
			Name = strName;
			TextEncoding = Encoding.UTF8;
			NewLine = "\r\n";
			ValueSerializerOptions = ValueSerializerOptions.EscapeSeparators;
			Properties = new List<PropertyList>();
			Components = new List<ComponentList>();
		}
		/// <summary>
		/// Parses a raw node.
		/// </summary>
		/// <param name="strRawNode">The raw node to parse, containing a BEGIN:RawNode and an END:RawNode.</param>
		public void Parse(string strRawNode)
		{
			if (string.IsNullOrEmpty(strRawNode))
				return;

			// The first separator found wins, checked in this order so "\r\n" is taken before its
			// parts "\n" or "\r".
			foreach (string strLineBreak in new string[] { "\r\n", "\n", "\r" })
			{
				if (strRawNode.IndexOf(strLineBreak) >= 0)
				{
					NewLine = strLineBreak;
					break;
				}
			}

			// Unfolding must run before the split so continuation lines rejoin their property line
			// first; the detected NewLine is used for both steps, so mixed line breaks are not
			// recognised.
			strRawNode = Unfold(strRawNode);
			// Empty entries are dropped, so blank lines never reach the line parser; the whole
			// array must begin with BEGIN: and end with END:, otherwise the inner Parse throws.
			string[] astrLines = strRawNode.Split(new string[] { NewLine }, StringSplitOptions.RemoveEmptyEntries);
			Parse(astrLines, 0, astrLines.Length - 1);
		}
		/// <summary>
		/// Parses an array of raw lines between a index corresponding to a BEGIN: line and another index of a corresponding END: line.
		/// </summary>
		/// <param name="astrLines">The array of full lines.</param>
		/// <param name="nStartIndex">The start index corresponding to an BEGIN: line.</param>
		/// <param name="nEndIndex">The end index corresponding to an END: line.</param>
		internal void Parse(string[] astrLines, int nStartIndex, int nEndIndex)
		{
			if (!astrLines[nStartIndex].StartsWith("BEGIN:", StringComparison.CurrentCultureIgnoreCase) ||
				!astrLines[nEndIndex].StartsWith("END:", StringComparison.CurrentCultureIgnoreCase))
			{
				throw new ArgumentException("strRawNode must start with BEGIN:<NodeName> and end with END:<NodeName>");
			}

			// The offsets 6 and 4 are the lengths of "BEGIN:" and "END:", which the check above
			// has already confirmed.
			string strStartComponentName = astrLines[nStartIndex].Substring(6).Trim();
			string strEndComponentName = astrLines[nEndIndex].Substring(4).Trim();

			// Names are compared case-sensitively here, although the BEGIN:/END: prefixes
			// themselves are matched ignoring case.
			if (string.IsNullOrEmpty(strStartComponentName) || strStartComponentName != strEndComponentName)
			{
				throw new ArgumentException("strRawNode must start with BEGIN:<NodeName> and end with END:<NodeName>");
			}

			Name = strStartComponentName;

			for (int nIndex = nStartIndex + 1; nIndex < nEndIndex; nIndex++)
			{
				if (astrLines[nIndex].StartsWith("BEGIN:", StringComparison.CurrentCultureIgnoreCase))
				{
					string strName = astrLines[nIndex].Substring(6).Trim();

					if (!string.IsNullOrEmpty(strName))
					{
						bool bFoundMatch = false;

						// The first END: line whose text starts with this name closes the block,
						// so a nested block of the same name closes at its own inner END: and an
						// END: for a longer name with the same prefix also matches.
						for (int nSubIndex = nIndex + 1; nSubIndex < nEndIndex; nSubIndex++)
						{
							if (astrLines[nSubIndex].StartsWith("END:" + strName, StringComparison.CurrentCultureIgnoreCase))
							{
								Component calComponent = null;
								// Finds the single public property whose ComponentAttribute name
								// equals the block name exactly; if two properties carry the same
								// name, SingleOrDefault throws.
								PropertyInfo pi = GetType().GetProperties().Where(p => p.GetCustomAttributes(typeof(ComponentAttribute), true).SingleOrDefault(a => (a as ComponentAttribute).Name == strName) != null).SingleOrDefault();

								if (pi != null)
								{
									// -- field must be of Component (and only one match) or a list of Component
									if (typeof(Component).IsAssignableFrom(pi.PropertyType))
									{
										// An existing single component is parsed again in place,
										// so a repeated block overwrites the earlier one instead
										// of adding a second.
										calComponent = pi.GetValue(this, null) as Component;

										if (calComponent == null)
										{
											calComponent = Create(pi.PropertyType, strName);
											calComponent.Parse(astrLines, nIndex, nSubIndex);
											pi.SetValue(this, calComponent, null); // -- save result in the field
										}
										else
										{
											calComponent.Parse(astrLines, nIndex, nSubIndex);
										}
									}
									else if (pi.PropertyType.IsGenericType && typeof(IList).IsAssignableFrom(pi.PropertyType))
									{
										Type type = pi.PropertyType.GetGenericArguments()[0];

										if (typeof(Component).IsAssignableFrom(type))
										{
											IList lstComponents = pi.GetValue(this, null) as IList;

											if (lstComponents == null)
											{
												lstComponents = Activator.CreateInstance(pi.PropertyType) as IList; // -- call constructor List<...>
												pi.SetValue(this, lstComponents, null); // -- save result in the field
											}

											calComponent = Create(type, strName);
											calComponent.Parse(astrLines, nIndex, nSubIndex);
											lstComponents.Add(calComponent);
										}
									}
								}

								// -- if matching field have not been found (nor a field), add it to the list of unknown components
								if (calComponent == null)
								{
									calComponent = Create(strName);
									calComponent.Parse(astrLines, nIndex, nSubIndex);
									GetComponentList(strName).Add(calComponent);
								}

								// Jumping to the END: index skips the nested block's lines so they
								// are not parsed a second time as this component's own properties.
								nIndex = nSubIndex;
								bFoundMatch = true;
								break;
							}
						} // -- END: {strName} not found

						if (!bFoundMatch)
						{
							throw new InvalidOperationException(string.Format("No matching END:{0} line found according to BEGIN:{0}.", strName));
						}
					}
				}
				else
				{
					Property calProperty = null;
					string strName = Property.GetName(astrLines[nIndex]);
					// Matching is exact against PropertyAttribute names, so a differently cased
					// property name in the text ends up in the untyped Properties list.
					PropertyInfo pi = GetType().GetProperties().Where(p => p.GetCustomAttributes(typeof(PropertyAttribute), true).SingleOrDefault(a => (a as PropertyAttribute).Name == strName) != null).SingleOrDefault();

					if (pi != null)
					{
						// -- field must be of Property (and only one match) or a list of Property
						if (typeof(Property).IsAssignableFrom(pi.PropertyType))
						{
							calProperty = pi.GetValue(this, null) as Property;

							if (calProperty == null)
							{
								calProperty = Property.Create(pi.PropertyType, strName);
								calProperty.Parse(astrLines[nIndex]);
								pi.SetValue(this, calProperty, null); // -- save result in the field
							}
							else
							{
								// Parsing again into an existing single property replaces its
								// values, so only the last occurrence of a repeated single
								// property is kept.
								calProperty.Parse(astrLines[nIndex]);
							}
						}
						else if (pi.PropertyType.IsGenericType && typeof(IList).IsAssignableFrom(pi.PropertyType))
						{
							Type type = pi.PropertyType.GetGenericArguments()[0];

							if (typeof(Property).IsAssignableFrom(type))
							{
								IList lstProperty = pi.GetValue(this, null) as IList;

								if (lstProperty == null)
								{
									lstProperty = Activator.CreateInstance(pi.PropertyType) as IList; // -- call constructor List<...>
									pi.SetValue(this, lstProperty, null); // -- save result in the field
								}

								calProperty = Property.Create(type, strName);
								calProperty.Parse(astrLines[nIndex]);
								lstProperty.Add(calProperty);
							}
						}
					}

					// -- if matching field have not been found (nor a field), add it to the list of unknown properties
					if (calProperty == null)
					{
						calProperty = Property.Create(strName);
						calProperty.Parse(astrLines[nIndex]);
						GetPropertyList(strName).Add(calProperty);
					}
				}
			}
		}
		/// <summary>
		/// Removes the end of line followed by a space.
		/// </summary>
		/// <param name="strHeaders">The string headers.</param>
		/// <returns>A string containing all lines such as each call is on one line.</returns>
		private string Unfold(string strHeaders)
		{
			string[] aRawLines = strHeaders.Split(new string[] { NewLine }, StringSplitOptions.RemoveEmptyEntries);
			StringBuilder sb = new StringBuilder();

			foreach (string strRawLine in aRawLines)
			{
				// A line starting with one space or tab continues the previous line; only that
				// first whitespace character is removed, so "DESC:ab" + NewLine + " cd" becomes
				// "DESC:abcd".
				if (strRawLine.StartsWith(" ") || strRawLine.StartsWith("\t"))
				{
					sb.Append(strRawLine.Substring(1));
				}
				else
				{
					// Every unfolded logical line is prefixed with NewLine, so the result starts
					// with a separator; the caller's split with RemoveEmptyEntries discards that
					// leading empty entry.
					sb.Append(NewLine);
					sb.Append(strRawLine);
				}
			}

			return sb.ToString();
		}
		/// <summary>
		/// Returns a string representation of the component.
		/// </summary>
		/// <returns>The string representation.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("BEGIN:");
			sb.Append(Name);
			sb.Append(NewLine);
			List<Property> lstProperties = new List<Property>();
			Type type = this.GetType();

			// Typed properties are written first in reflection order, then untyped ones, so the
			// output order can differ from the parsed text.
			foreach (PropertyInfo pi in type.GetProperties().Where(p => p.GetCustomAttributes(typeof(PropertyAttribute), true).SingleOrDefault() != null))
			{
				PropertyAttribute attr = pi.GetCustomAttributes(typeof(PropertyAttribute), true).SingleOrDefault() as PropertyAttribute;

				if (typeof(Property).IsAssignableFrom(pi.PropertyType))
				{
					Property calProperty = pi.GetValue(this, null) as Property;

					if (calProperty != null)
					{
						// The attribute's name is written, not the parsed one, and an empty value
						// is replaced by the attribute's default before writing.
						calProperty.Name = attr.Name;

						if (string.IsNullOrEmpty(calProperty.Value))
						{
							calProperty.Value = attr.DefaultValue;
						}

						lstProperties.Add(calProperty);
					}
					else if (!string.IsNullOrEmpty(attr.DefaultValue))
					{
						calProperty = Property.Create(pi.PropertyType, attr.Name);
						calProperty.Value = attr.DefaultValue;
						lstProperties.Add(calProperty);
					}
				}
				else if (pi.PropertyType.IsGenericType && typeof(IList).IsAssignableFrom(pi.PropertyType))
				{
					Type type2 = pi.PropertyType.GetGenericArguments()[0];

					if (typeof(Property).IsAssignableFrom(type2))
					{
						IList lstProperty = pi.GetValue(this, null) as IList;

						if (lstProperty != null)
						{
							foreach (Property calProperty in lstProperty)
							{
								calProperty.Name = attr.Name;

								if (string.IsNullOrEmpty(calProperty.Value))
								{
									calProperty.Value = attr.DefaultValue;
								}

								lstProperties.Add(calProperty);
							}
						}
						else if (!string.IsNullOrEmpty(attr.DefaultValue))
						{
							Property calProperty = Property.Create(type2, attr.Name);
							calProperty.Value = attr.DefaultValue;
							lstProperties.Add(calProperty);
						}
					}
				}
			}

			foreach (PropertyList lstProperty in Properties)
			{
				// Untyped lists whose name matches an already collected typed property are
				// skipped, so no property name is written twice.
				if (!lstProperties.Exists(p => p.Name == lstProperty.Name))
				{ 
					lstProperties.AddRange(lstProperty); 
				}
			}

			foreach (Property calProperty in lstProperties)
			{
				calProperty.ValueSerializerOptions = this.ValueSerializerOptions;
				string strProperty = calProperty.ToString();
				int nLineLength = 0;

				foreach (char c in strProperty)
				{
					// Length is counted in encoded bytes, so a multi-byte UTF-8 character advances
					// the count by more than one.
					nLineLength += TextEncoding.GetByteCount(c.ToString());

					// When the count passes 75 the line is folded with NewLine plus a tab, and the
					// count restarts at 2 to cover the tab and the character being appended.
					if (nLineLength > 75)
					{
						sb.Append(NewLine);
						sb.Append('\t');
						nLineLength = 2;
					}

					sb.Append(c);
				}

				sb.Append(NewLine);
			}

			List<Component> lstComponents = new List<Component>();

			foreach (PropertyInfo pi in type.GetProperties().Where(p => p.GetCustomAttributes(typeof(ComponentAttribute), true).SingleOrDefault() != null))
			{
				if (typeof(Component).IsAssignableFrom(pi.PropertyType))
				{
					Component calComponent = pi.GetValue(this, null) as Component;

					if (calComponent != null)
					{
						calComponent.Name = (pi.GetCustomAttributes(typeof(ComponentAttribute), true).SingleOrDefault() as ComponentAttribute).Name;
						// Children take this component's NewLine so the whole output uses one
						// separator.
						calComponent.NewLine = NewLine;
						lstComponents.Add(calComponent);
					}
				}
				else if (pi.PropertyType.IsGenericType && typeof(IList).IsAssignableFrom(pi.PropertyType))
				{
					Type type2 = pi.PropertyType.GetGenericArguments()[0];

					if (typeof(Component).IsAssignableFrom(type2))
					{
						IList lstSubComponents = pi.GetValue(this, null) as IList;

						if (lstSubComponents != null)
						{
							foreach (Component calComponent in lstSubComponents)
							{
								calComponent.Name = (pi.GetCustomAttributes(typeof(ComponentAttribute), true).SingleOrDefault() as ComponentAttribute).Name;
								calComponent.NewLine = NewLine;
								lstComponents.Add(calComponent);
							}
						}
					}
				}
			}

			foreach (ComponentList calComponent in Components)
			{
				if (!lstComponents.Exists(c => c.Name == calComponent.Name))
				{ 
					lstComponents.AddRange(calComponent); 
				}
			}

			foreach (Component cal in lstComponents)
			{
				cal.ValueSerializerOptions = this.ValueSerializerOptions;
				sb.Append(cal.ToString());
			}

			sb.Append("END:");
			sb.Append(Name);
			sb.Append(NewLine);
			return sb.ToString();
		}
		/// <summary>
		/// Gets the name of the component for the specified name.
		/// </summary>
		/// <param name="strName">The name.</param>
		/// <returns>The first component matching the name if any, otherwise a new instance.</returns>
		protected ComponentList GetComponentList(string strName)
		{
			// Names are compared ignoring case; SingleOrDefault throws if two lists share a name,
			// which this method itself never creates.
			ComponentList lstComponent = Components.Where(node => node.Name.Equals(strName, StringComparison.CurrentCultureIgnoreCase)).SingleOrDefault();

			if (lstComponent == null)
			{
				lstComponent = new ComponentList(strName);
				Components.Add(lstComponent);
			}

			return lstComponent;
		}
		/// <summary>
		/// Gets the name of the property for the specified name.
		/// </summary>
		/// <param name="strName">The name.</param>
		/// <returns>The first property matching the name if any, otherwise a new instance.</returns>
		protected PropertyList GetPropertyList(string strName)
		{
			PropertyList lstProperty = Properties.Where(node => node.Name.Equals(strName, StringComparison.CurrentCultureIgnoreCase)).SingleOrDefault();

			if (lstProperty == null)
			{
				lstProperty = new PropertyList(strName);
				Properties.Add(lstProperty);
			}

			return lstProperty;
		}
	}
	/// <summary>
	/// Represents a list of similar components from the same type.
	/// </summary>
	public class ComponentList : List<Component>
	{
		/// <summary>
		/// Gets the name of every components contained in this list.
		/// </summary>
		/// <value>The name of every components contained in this list.</value>
		public string Name { get; internal set; }
		/// <summary>
		/// Initializes a new instance of the ComponentList class.
		/// </summary>
		/// <param name="strName">The name of the component.</param>
		public ComponentList(string strName)
		{
			Name = strName;
		}
		/// <summary>
		/// Returns a string representation of the list of components.
		/// </summary>
		/// <returns>The string representation.</returns>
		public override string ToString()
		{
			return Name + ": " + this.Count;
		}
	}
}
