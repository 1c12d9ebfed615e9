/*
 * Maps a policy transform XSL document onto typed properties and back. Each mapped property
 * carries an XmlPropertyAttribute whose XPath points into the stylesheet. XmlClassBase walks those
 * attributes by reflection: it reads every mapped node into its property when the document is set,
 * and writes every property back when ToString is called. Reads and writes handle only string,
 * int? and enum properties, so a mapped property of any other type is skipped. The held XML object
 * is shared state, so SetXml has to run before properties are read or ToString is used.
 */
using System;
using Evtaria.Xml;
using System.Reflection;
using Evtaria.Common.Definitions.EnterpriseAlert;
using static Evtaria.Xml.Meta.EnterpriseAlert;
using Evtaria.Xml.Xsl;
using Evtaria.Xml.UserMessages;

namespace Evtaria.Web.UI
{
	/// <summary>
	/// Typed view of a policy transform stylesheet: the int? and string properties come from named
	/// item values under mm_meta, and the enum properties come from xsl:attribute nodes in
	/// mm_header.
	/// </summary>
	public class PolicyTransformXsl : XmlClassBase
	{
		/// <summary>
		/// Int properties name no default, so a missing or non-numeric value reads as null and
		/// writes back as an empty string.
		/// </summary>
		[XmlProperty("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAResponseDelayUser\"]/value")]
		public int? AcknowledgementTimeout { get; set; }

		[XmlProperty("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastAckPercent\"]/value")]
		public int? BroadcastAckPercent { get; set; }

		[XmlProperty("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastAckTotalNumber\"]/value")]
		public int? BroadcastAckTotalNumber { get; set; }

		[XmlProperty("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastDelPercent\"]/value")]
		public int? BroadcastDeliveryPercent { get; set; }

		[XmlProperty("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastDelTotalNumber\"]/value")]
		public int? BroadcastDeliveryTotalNumber { get; set; }

		[XmlProperty("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EAAlertingTimes\"]/value")]
		public string AlertingTime { get; set; }

		[XmlProperty("xsl:stylesheet/xsl:template/mm_message/mm_meta/item[@name=\"EABroadcastOptions\"]/value", EABroadcastOptions.None, typeof(EABroadcastOptions))]
		public EABroadcastOptions BroadcastOptions { get; set; }

		[XmlProperty("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"service_to\"]")]
		public string ServiceTo { get; set; }

		[XmlProperty("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"usertype_to\"]", RecipientTypes.User, typeof(RecipientTypes))]
		public RecipientTypes WorkflowType { get; set; }

		[XmlProperty("xsl:stylesheet/xsl:template/mm_message/mm_header/xsl:attribute[@name=\"priority\"]", WorkflowActions.AutoCloseOnDelivery, typeof(WorkflowActions))]
		public WorkflowActions WorkflowAction { get; set; }

		#region Constructor Region

		public PolicyTransformXsl() : base(PolicyManager.NewTransformXslDocument()) { }

		public PolicyTransformXsl(string strTransformXsl) : base(new XslDocument(strTransformXsl)) { }

		public PolicyTransformXsl(XslDocument xsl) : base(xsl) { }

		#endregion
	}

	public class XmlPropertyAttribute : Attribute
	{
		public string XPath { get; private set; }

		public object DefaultValue { get; private set; }

		public Type EnumType { get; private set; }

		/// <summary>
		/// True only for XPaths ending in a predicate, which here are the mm_header xsl:attribute
		/// paths; the mm_meta paths end in /value and count as elements. It decides how SetXmlValue
		/// creates a node that does not exist yet.
		/// </summary>
		public bool IsXmlAttribute
		{
			get
			{
				return this.XPath.EndsWith("]");
			}
		}

		public XmlPropertyAttribute(string strXPath)
		{
			XPath = strXPath;
		}

		public XmlPropertyAttribute(string strXPath, object defaultValue)
		{
			XPath = strXPath;
			DefaultValue = defaultValue;
		}

		public XmlPropertyAttribute(string strXPath, object defaultValue, Type enumType)
		{
			XPath = strXPath;
			DefaultValue = defaultValue;
			EnumType = enumType;
		}
	}

	public abstract class XmlClassBase
	{
		public CXMLMessage Xml { get; protected set; }

		#region Constructor Region

		/// <summary>
		/// Leaves Xml null, so a derived class using this constructor has to call SetXml before
		/// ToString or any property read.
		/// </summary>
		public XmlClassBase() { }

		public XmlClassBase(CXMLMessage xml)
		{
			SetXml(xml);
		}

		#endregion

		/// <summary>
		/// Swallows every exception from the lookup and reports it as null, which GetInt then
		/// treats the same as an absent node.
		/// </summary>
		private string GetNodeValue(string strXPath)
		{
			try
			{
				return Xml.GetNodeValue(strXPath);
			}
			catch (Exception)
			{
				return null;
			}
		}

		private int? GetInt(string strXPath, int? iDefaultValue)
		{
			string strValue = GetNodeValue(strXPath);

			if (strValue == null)
				return iDefaultValue;

			int iRet;

			if (!int.TryParse(strValue, out iRet))
				return iDefaultValue;

			return iRet;
		}

		private string GetXmlStringValue(string strValue)
		{
			if (strValue == null) return string.Empty;
			return strValue.ToString();
		}

		private string GetXmlIntValue(int? iValue, int? iDefaultValue)
		{
			// Example: iValue 5 writes "5"; null with default 10 writes "10"; null with no default
			// writes an empty string.
			return (iValue.HasValue) ? iValue.ToString() : ((iDefaultValue.HasValue) ? iDefaultValue.Value.ToString() : string.Empty);
		}

		protected void SetXml(CXMLMessage xml)
		{
			// Xml has to be assigned before GetPropertiesFromXML, which reads every mapped XPath
			// from it.
			Xml = xml;
			GetPropertiesFromXML();
		}

		/// <summary>
		/// read properties annotated with XmlProperty
		/// </summary>
		protected void GetPropertiesFromXML()
		{
			var properties = this.GetType().GetProperties();

			foreach (var property in properties)
			{
				var att = property.GetCustomAttributes(typeof(XmlPropertyAttribute), false);

				if (att == null || att.Length <= 0)
					continue;

				var xmlProperty = att[0] as XmlPropertyAttribute;

				if (property.PropertyType == typeof(string))
				{
					// String and enum reads call Xml.GetNodeValue directly, so unlike int? reads
					// they do not fall back to a default when the lookup throws.
					property.SetValue(this, Xml.GetNodeValue(xmlProperty.XPath), null);
				}
				else if (property.PropertyType == typeof(int?))
				{
					property.SetValue(this, GetInt(xmlProperty.XPath, (int?)xmlProperty.DefaultValue), null);
				}
				else if (property.PropertyType.IsEnum)
				{
					string strValue = Xml.GetNodeValue(xmlProperty.XPath);
					property.SetValue(this, Evtaria.Common.Conversion.EnumHelper.ParseToEnum(xmlProperty.EnumType, strValue, true, xmlProperty.DefaultValue), null);

				}
			}
		}

		protected void SetXmlFromProperties()
		{
			var properties = this.GetType().GetProperties();

			foreach (var property in properties)
			{
				var att = property.GetCustomAttributes(typeof(XmlPropertyAttribute), false);

				if (att == null || att.Length <= 0)
					continue;

				var xmlProperty = att[0] as XmlPropertyAttribute;

				if (property.PropertyType == typeof(string))
				{
					var objValue = property.GetValue(this, null) as string;
					SetXmlValue(xmlProperty.XPath,GetXmlStringValue(objValue), xmlProperty.IsXmlAttribute);
				}
				else if (property.PropertyType == typeof(int?))
				{
					var objValue = property.GetValue(this, null) as int?;
					SetXmlValue(xmlProperty.XPath, GetXmlIntValue(objValue, (int?)xmlProperty.DefaultValue), xmlProperty.IsXmlAttribute);
				}
				else if (property.PropertyType.IsEnum)
				{
					// Enums are written as their numeric value rather than their name.
					var objValue = (int)property.GetValue(this, null);
					SetXmlValue(xmlProperty.XPath, objValue.ToString(), xmlProperty.IsXmlAttribute);
				}
			}
		}

		private void SetXmlValue(string strXPath, string strValue, bool bIsAttribute)
		{
			// An existing node is overwritten in place; otherwise the path is created, and for
			// attribute paths the value is added through AddRawXml after the node is built.
			if (Xml.HasNode(strXPath))
			{
				Xml.PutNode(strXPath, strValue);
			}
			else
			{
				if (bIsAttribute)
				{
					Xml.AddNodeRecursive(strXPath);
					Xml.AddRawXml(strXPath, strValue);
				}
				else
				{
					Xml.AddNodeRecursive(strXPath, strValue);
				}
			}
		}

		public override string ToString()
		{
			// Serializing first pushes every property into Xml, so ToString changes the held
			// document as a side effect.
			SetXmlFromProperties();
			return Xml.ToString();
		}
	}
}
