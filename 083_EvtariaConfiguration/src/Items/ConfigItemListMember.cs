using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

using Evtaria.Xml;
using Evtaria.Common.Definitions;
using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Configuration.Items
{
	/// <summary>
	/// Represents an item in a list with more than one entry.
	/// </summary>
	[Serializable]
	public class ConfigItemListMember : IConfigItemListMember
	{
		/// <summary>
		/// This class is used to store all values.
		/// </summary>
		[Serializable]
		public class ListMemberValue
		{
			/// <summary>
			/// The value as string.
			/// </summary>
			private string m_strValue = "";

			/// <summary>
			/// All attributes and the associated values.
			/// </summary>
			private NameValueCollection m_colAttributes = new NameValueCollection();

			/// <summary>
			/// The node inside the XML document containing the value.
			/// </summary>
			[NonSerialized]
			private XmlNode m_valueNode;

			/// <summary>
			/// Gets the string value of the member.
			/// </summary>
			public virtual string Value
			{
				get { return m_strValue; }
				set { m_strValue = value; }
			}

			/// <summary>
			/// Gets the attributes associated to the value.
			/// </summary>
			public NameValueCollection Attributes
			{
				get { return m_colAttributes; }
			}

			/// <summary>
			/// Gets the XmlElementValue containing the value.
			/// </summary>
			public XmlNode ValueNode
			{
				get { return m_valueNode; }
				set { m_valueNode = value; }
			}
		}

		/// <summary>
		/// This class is used to store all values which are not from simple type but from ConfigItemList.
		/// </summary>
		[Serializable]
		public class ListMemberValueSubList : ListMemberValue
		{
			public override string Value
			{
				get
				{
					throw new InvalidOperationException("Value cannot be set or get");
				}
				set
				{
					throw new InvalidOperationException("Value cannot be set or get");
				}
			}

			/// <summary>
			/// The sublist.
			/// </summary>
			public ConfigItemList SubList
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Xml element of the XML node representing the list item (might be null).
		/// </summary>
		[NonSerialized]
		protected XmlElement m_xmlElementParam = null;

		/// <summary>
		/// The list this member belongs to; its ListDescriptor supplies the parameter types used
		/// when sublists are created on demand.
		/// </summary>
		protected ConfigItemList m_ConfigItemList = null;

		/// <summary>
		/// Parameter name to value; a name appears at most once, and Parse keeps only the first
		/// param element of a given name.
		/// </summary>
		protected Dictionary<string, ListMemberValue> m_dictListMemberValues = null;

		/// <summary>
		/// The member ID.
		/// </summary>
		protected Int32 m_nID = 0;

		/// <summary>
		/// Standard ctor.
		/// </summary>
		/// <param name="configItemList"></param>
		public ConfigItemListMember(ConfigItemList configItemList)
			: this(configItemList, false)
		{
		}

		/// <summary>
		/// Internal standard ctor.
		/// </summary>
		/// <param name="configItemList"></param>
		/// <param name="bIsSubList"></param>
		internal ConfigItemListMember(ConfigItemList configItemList, bool bIsSubList)
		{
			if (configItemList == null)
			{
				throw new ArgumentNullException("configItemList must not be null");
			}

			m_ConfigItemList = configItemList;
			m_dictListMemberValues = new Dictionary<string, ListMemberValue>();
			Modified = false;
			IsSubList = bIsSubList;
			// A fresh GUID is assigned so that a member that has never been written still gets a
			// guid attribute in UpdateXmlElement; Parse replaces it when the element carries one.
			ServiceId = Guid.NewGuid();
		}

		public XmlElement XmlElementParam
		{
			get
			{
				return m_xmlElementParam;
			}
		}

		public ConfigItemList ConfigItemList
		{
			get
			{
				return m_ConfigItemList;
			}
		}

		public Dictionary<string, ListMemberValue> MemberValues
		{
			get
			{
				return m_dictListMemberValues;
			}
		}

		/// <param name="strName"></param>
		/// <returns></returns>
		public string GetValue(string strName)
		{
			// Returns null for an unknown name rather than throwing. For a sublist entry the Value
			// getter throws InvalidOperationException, so callers must know the parameter type.
			if (!m_dictListMemberValues.ContainsKey(strName))
			{
				return null;
			}

			return m_dictListMemberValues[strName].Value;
		}

		/// <summary>
		///  IMPORTANT DUMMY FOR WEB INTERFACE
		/// </summary>
		/// <param name="strParamName"></param>
		/// <param name="xmlDescriptor"></param>
		public void CreateParamValueConfigItemSubList(string strParamName, XmlElement xmlDescriptor)
		{
		}

		/// <param name="strName"></param>
		/// <returns></returns>
		public ConfigItemList GetValueAsConfigItemList(string strName)
		{
			// An unknown name is looked up in the list descriptor; the indexer is used directly,
			// so a name missing there is not guarded here.
			if (!m_dictListMemberValues.ContainsKey(strName))
			{
				// check if the parameters exists and if it is a ConfigItemList
				ConfigItemBase configItemBase = m_ConfigItemList.ListDescriptor[strName];
				if (configItemBase.ValueType == ConfigItemBase.ValueTypes.List)
				{
					// create the list only on demand
					ListMemberValueSubList listMemberValueSubList = new ListMemberValueSubList();
					// The new sublist is parsed with no data element, only its descriptor, so it
					// starts empty, and it is stored so later calls return the same instance.
					listMemberValueSubList.SubList = new ConfigItemList(true);
					listMemberValueSubList.SubList.Parse(null, configItemBase.XmlElementParam);
					m_dictListMemberValues[strName] = listMemberValueSubList;
					return listMemberValueSubList.SubList;
				}

				return null;
			}

			// create the list only on demand
			if (m_dictListMemberValues[strName] is ListMemberValueSubList)
			{
				return (m_dictListMemberValues[strName] as ListMemberValueSubList).SubList;
			}

			return null;
		}

		/// <param name="strName"></param>
		/// <returns></returns>
		public NameValueCollection GetValueAttributes(string strName)
		{
			if (!m_dictListMemberValues.ContainsKey(strName))
			{
				return null;
			}

			return m_dictListMemberValues[strName].Attributes;
		}

		/// <summary>
		/// Gets a list of all keys contained in this list member.
		/// </summary>
		public string[] AllKeys
		{
			get
			{
				string[] arrayAllKeys = new string[m_dictListMemberValues.Keys.Count];
				m_dictListMemberValues.Keys.CopyTo(arrayAllKeys, 0);
				return arrayAllKeys;
			}
		}

		public bool Modified
		{
			get;
			private set;
		}


		public bool IsSubList
		{
			get;
			private set;
		}

		/// <param name="strName"></param>
		/// <param name="strValue"></param>
		/// <returns></returns>
		public bool SetValue(string strName, string strValue)
		{
			// Adds the name if missing and marks the member modified even when the new value
			// equals the old one, so the next UpdateXmlElement writes operation="modify".
			if (!m_dictListMemberValues.ContainsKey(strName))
			{
				m_dictListMemberValues.Add(strName, new ListMemberValue());
			}

			m_dictListMemberValues[strName].Value = strValue;
			Modified = true;

			return true;
		}

		/// <summary>
		/// Gets the member ID.
		/// </summary>
		public Int32 ID
		{
			get { return m_nID; }
			set { m_nID = value; }
		}

		/// <summary>
		/// Gets the service ID.
		/// </summary>
		public Guid ServiceId
		{
			get;
			set;
		}

		/// <summary>
		/// For components this attribute is uses internally which processing hint
		/// (single, all .....) this component can have. It has no meaning for routing and channels.
		/// </summary>
		public MessageProcessingType? MessageProcessing
		{
			get;
			set;
		}

		/// <summary>
		/// Parses the given XmlElement, which contains all members of this entry.
		/// </summary>
		/// <param name="xmlElementListMember"></param>
		/// <param name="dictListDescriptor"></param>
		/// <returns></returns>
		public virtual bool Parse(XmlElement xmlElementListMember, Dictionary<string, ConfigItemBase> dictListDescriptor)
		{
			m_xmlElementParam = xmlElementListMember;
			Modified = false;
			// Prefixing "0" makes a missing or empty id attribute parse as 0 instead of failing;
			// for example "" gives "0" and "12" gives "012", which is 12. A non-numeric id still
			// throws FormatException.
			m_nID = Convert.ToInt32("0" + xmlElementListMember.GetAttribute("id"));
			string strServiceId = xmlElementListMember.GetAttribute("guid");
			if (!string.IsNullOrEmpty(strServiceId))
			{
				// The Guid constructor throws on a malformed value; only a missing or empty
				// attribute keeps the previously generated ServiceId.
				ServiceId = new Guid(strServiceId);
			}
			MessageProcessing = null;
			XmlAttribute xmlAttrMessageProcessing =
					this.m_xmlElementParam.Attributes["messageProcessing"];
			string strMessageProcessing = null;

			if (xmlAttrMessageProcessing != null)
			{
				strMessageProcessing = xmlAttrMessageProcessing.Value;
			}

			if (strMessageProcessing != null)
			{
				try
				{
					// Parsing ignores case; an unknown value leaves MessageProcessing null instead
					// of failing the whole parse.
					MessageProcessing =
						(MessageProcessingType)Enum.Parse(typeof(MessageProcessingType), strMessageProcessing, true);
				}
				catch (Exception)
				{
					MessageProcessing = null;
				}
			}

			XmlNodeList listAllParams = xmlElementListMember.SelectNodes("param");

			foreach (XmlNode xmlNodeParam in listAllParams)
			{
				if (xmlNodeParam != null && xmlNodeParam is XmlElement)
				{
					XmlElement xmlElementParam = xmlNodeParam as XmlElement;
					string strName = xmlElementParam.GetAttribute("name");
					XmlNode xmlNodeValue = xmlElementParam.SelectSingleNode("value");

					// FIRST Create for each existing parameter a member value object, then check attributes

					ListMemberValue listMemberValue = new ListMemberValue();
					// A param without a value element still gets an entry with an empty string and
					// no ValueNode, which makes UpdateXmlElement skip it.
					listMemberValue.Value = "";
					if (xmlNodeValue != null)
					{
						ConfigItemBase configItem = dictListDescriptor.ContainsKey(strName) ? dictListDescriptor[strName] : null;
						if ((configItem != null) && (configItem.ValueType == ConfigItemBase.ValueTypes.List))
						{
							// create the list only on demand
							listMemberValue = new ListMemberValueSubList()
							{
								SubList = new ConfigItemList(true)
							};
							(listMemberValue as ListMemberValueSubList).SubList.Parse(xmlElementParam, configItem.XmlElementParam);
						}
						else if (((configItem != null) && (configItem.ValueType == ConfigItemBase.ValueTypes.XML))
						     ||
						     ((configItem == null) && (XmlHelper.GetChildElements(xmlNodeValue).Count > 0)))
						{
							// xml processing mode, get complete inner xml
							listMemberValue.Value = ConfigItemBase.TrimXmlElementValue(xmlNodeValue.InnerXml);
						}
						else
						{
							// standard text processing
							listMemberValue.Value = ConfigItemBase.TrimXmlElementValue(xmlNodeValue.InnerText);
						}

						// Records the source node, which marks this value as already present in
						// the document when writing back.
						listMemberValue.ValueNode = xmlNodeValue;
					}

					// SECOND , check attributes...
					foreach (XmlAttribute xmlAttribute in xmlElementParam.Attributes)
					{
						// Every attribute except name is copied, so UpdateXmlElement can write the
						// same attributes back onto the param element.
						if (xmlAttribute.Name != "name")
						{
							listMemberValue.Attributes.Add(xmlAttribute.Name, xmlAttribute.Value);
						}
					}

					if (!m_dictListMemberValues.ContainsKey(strName))
					{
						m_dictListMemberValues.Add(strName, listMemberValue);
					}
				}
			}


			return true;
		}

		/// <param name="xmlElementListMember"></param>
		/// <param name="dictListDescriptor"></param>
		/// <returns></returns>
		public bool UpdateXmlElement(XmlElement xmlElementListMember, Dictionary<string, ConfigItemBase> dictListDescriptor)
		{
			// Returns false without touching the element when the id does not match, using the
			// same "0" prefix rule as Parse.
			if (m_nID != Convert.ToInt32("0" + xmlElementListMember.GetAttribute("id")))
			{
				return false;
			}

			XmlAttribute xmlAttributeGuid = xmlElementListMember.Attributes["guid"];
			if (xmlAttributeGuid == null)
			{
				xmlAttributeGuid = xmlElementListMember.OwnerDocument.CreateAttribute("guid");
				xmlElementListMember.Attributes.Append(xmlAttributeGuid);
			}

			// The GUID is always written in lower-case hyphenated "D" form, for example
			// 3f2504e0-4f89-11d3-9a0c-0305e82c3301.
			xmlAttributeGuid.Value = this.ServiceId.ToString("D").ToLower();

			// Captured before new params are inserted, so newly created elements are neither
			// visited by the update loop below nor shift the indices used for placement.
			XmlNodeList listAllParams = xmlElementListMember.SelectNodes("param");

			// Now check all values which have no node and create it.
			foreach (string strValueKey in m_dictListMemberValues.Keys)
			{
				ListMemberValue listMemberValue = m_dictListMemberValues[strValueKey];
				if (listMemberValue.ValueNode == null && dictListDescriptor.ContainsKey(strValueKey) && !(listMemberValue is ListMemberValueSubList) && listMemberValue.Value != null)
				{
					// Position of the key in the descriptor's enumeration order; a new param is
					// placed after the existing param at that same position, for example key third
					// in the descriptor goes after the third existing param.
					int nIndex = 0;
					foreach (string str in dictListDescriptor.Keys)
					{
						if (str == strValueKey)
						{
							break;
						}

						nIndex++;
					}

					// nIndex equals Count only when the key was not found; ContainsKey above
					// already rules that out.
					if (nIndex != dictListDescriptor.Count)
					{
						XmlElement xmlElementParam = xmlElementListMember.OwnerDocument.CreateElement("param");

						XmlAttribute xmlAttrName = xmlElementListMember.OwnerDocument.CreateAttribute("name");
						xmlAttrName.Value = strValueKey;
						xmlElementParam.Attributes.Append(xmlAttrName);

						XmlElement xmlElementValue = xmlElementListMember.OwnerDocument.CreateElement("value");

						xmlElementValue.InnerText = listMemberValue.Value;
						xmlElementParam.AppendChild(xmlElementValue);

						// A new param whose descriptor index is at or beyond the number of
						// existing params is appended to the end of the element.
						if (nIndex < listAllParams.Count)
						{
							xmlElementListMember.InsertAfter(xmlElementParam, listAllParams[nIndex]);
						}
						else
						{
							xmlElementListMember.AppendChild(xmlElementParam);
						}

						listMemberValue.ValueNode = xmlElementValue;
					}
				}
			}

			// param and modify it
			foreach (XmlNode xmlNodeParam in listAllParams)
			{
				if (xmlNodeParam != null && xmlNodeParam is XmlElement)
				{
					XmlElement xmlElementParam = xmlNodeParam as XmlElement;
					string strName = xmlElementParam.GetAttribute("name");
					XmlNode xmlNodeValue = xmlElementParam.SelectSingleNode("value");
					if (xmlNodeValue != null && m_dictListMemberValues.ContainsKey(strName) && dictListDescriptor.ContainsKey(strName))
					{
						if (dictListDescriptor[strName].ValueType == ConfigItemBase.ValueTypes.List)
						{
							// we have a sublist here so ask the sublist to update it's values
							GetValueAsConfigItemList(strName).UpdateXmlElement(xmlElementParam);
						}
						else
						{
							string valueToSet = GetValue(strName);
							if (valueToSet == null)
							{
								valueToSet = "";
							}

							// Only the parameter named Name, in any case, is trimmed before
							// writing.
							if (strName.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
							{
								// remove all whitespaces on the beginning and end...
								valueToSet = valueToSet.Trim();
							}

							if ((dictListDescriptor[strName].ValueType == ConfigItemBase.ValueTypes.XML) && valueToSet.Length > 0)
							{
								try
								{
									// An XML-typed value that is not well-formed aborts the update
									// with false, leaving params processed earlier already
									// changed.
									xmlNodeValue.InnerXml = valueToSet;
								}
								catch (XmlException)
								{
									return false;
								}
							}
							else
							{
								xmlNodeValue.InnerText = valueToSet;
							}
						}

						// update all attributes
						NameValueCollection colAttributes = GetValueAttributes(strName);
						if (colAttributes != null)
						{
							foreach (string strExistingAttribute in colAttributes.AllKeys)
							{
								// Setting an attribute that already exists on the element replaces
								// its value, so re-writing the parsed attributes does not
								// duplicate them.
								if (strExistingAttribute != "name")
								{
									XmlAttribute xmlAttribute = xmlElementListMember.OwnerDocument.CreateAttribute(strExistingAttribute);
									xmlAttribute.Value = colAttributes[strExistingAttribute];
									xmlElementParam.Attributes.Append(xmlAttribute);
								}
							}
						}
					}
				}
			}

			// Sublist members never get the operation marker; only top-level members that were
			// changed through SetValue do.
			if (!this.IsSubList)
			{
				if (Modified)
				{
					XmlAttribute xmlAttributeModify = xmlElementListMember.Attributes["operation"];
					if (xmlAttributeModify == null)
					{
						xmlAttributeModify =
							xmlElementListMember.OwnerDocument.CreateAttribute("operation");
						xmlElementListMember.Attributes.Append(xmlAttributeModify);
					}

					xmlAttributeModify.Value = "modify";
				}
			}

			return true;
		}
	}
}
