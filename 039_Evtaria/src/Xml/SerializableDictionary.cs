/*
 * A Dictionary that writes and reads itself as XML through IXmlSerializable, one item element per
 * entry. WriteXml emits each key and value either as a child element holding XmlSerializer output
 * for its type or, when the matching flag is set, as an attribute of the item in XmlConvert text.
 * ReadXml walks the same layout back and calls Add per item. Node names and flags are shared by
 * both sides, so a reader must be configured like the writer that produced the XML.
 */
namespace Evtaria.Xml {
	using System;
	using System.Collections.Generic;
	using System.Xml;
	using System.Xml.Serialization;

	[XmlRoot("dictionary")]
	public class SerializableDictionary<TKey, TValue>
		: Dictionary<TKey, TValue>, IXmlSerializable {
		public string ItemNodeName { get; set; }
		
		public string KeyNodeName { get; set; }
		
		public string ValueNodeName { get; set; }
		
		public bool SerializeKeyAsXmlAttribute { get; set; }
		
		public bool SerializeValueAsXmlAttribute { get; set; }
		
		/// <summary>
		/// These defaults give items shaped like
		/// &lt;Item&gt;&lt;Key&gt;…&lt;/Key&gt;&lt;Value&gt;…&lt;/Value&gt;&lt;/Item&gt;.
		/// XmlSerializer builds instances through this constructor before calling ReadXml, so these
		/// defaults apply there unless changed.
		/// </summary>
		public SerializableDictionary() {
			ItemNodeName = "Item";
			KeyNodeName = "Key";
			ValueNodeName = "Value";
			SerializeKeyAsXmlAttribute = false;
			SerializeValueAsXmlAttribute = false;
		}
		
		/// <summary>
		/// Copies every entry with Add after setting the same defaults as the parameterless
		/// constructor.
		/// </summary>
		public SerializableDictionary(IDictionary<TKey, TValue> dict) {
			ItemNodeName = "Item";
			KeyNodeName = "Key";
			ValueNodeName = "Value";
			SerializeKeyAsXmlAttribute = false;
			SerializeValueAsXmlAttribute = false;
			
			foreach (var key in dict.Keys)
				Add(key, dict[key]);
		}
		
		#region IXmlSerializable Members
		
		public System.Xml.Schema.XmlSchema GetSchema() {
			return null;
		}
		
		public void ReadXml(System.Xml.XmlReader reader) {
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
			// Emptiness must be captured before Read moves past the dictionary's start element;
			// <dictionary/> has no end element to consume, so the method returns.
			bool wasEmpty = reader.IsEmptyElement;
			
			reader.Read();
			
			if (wasEmpty)
				return;
			
			while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
			  // Attributes are read while the reader still sits on the item's start element. With
			  // both flags set an item is written as <Item Key="1" Value="2"/>, which has no end
			  // element, so itemWasEmpty guards the later ReadEndElement.
			  bool itemWasEmpty = reader.IsEmptyElement;
			  string keyAttribute = reader[KeyNodeName];
			  string valueAttribute = reader[ValueNodeName];

			  reader.ReadStartElement(ItemNodeName);

			  TKey key = default(TKey);
			  TValue value = default(TValue);

			  if (SerializeKeyAsXmlAttribute)
			  {
			  	// A missing attribute passes null here; for a string key type it comes back as
			  	// null.
			  	key = (TKey)FromString<TKey>(keyAttribute);
			  }
			  else
			  {
				reader.ReadStartElement(KeyNodeName);
				key = (TKey)keySerializer.Deserialize(reader);
				reader.ReadEndElement();
			  }

			  if (SerializeValueAsXmlAttribute)
			  {
			  	value = (TValue)FromString<TValue>(valueAttribute);
			  }
			  else
			  {
				reader.ReadStartElement(ValueNodeName);
				value = (TValue)valueSerializer.Deserialize(reader);
				reader.ReadEndElement();
			  }
			  
			  // Dictionary.Add throws if the XML holds the same key twice.
			  this.Add(key, value);
			  if (!itemWasEmpty)
			  	reader.ReadEndElement();
			  // Skips whitespace between items so the loop test sees the next item or the closing
			  // tag.
			  reader.MoveToContent();
			}
			// Consumes the dictionary's end element so the caller's reader continues after it.
			reader.ReadEndElement();
			
		}
		
		public void WriteXml(System.Xml.XmlWriter writer) {
			XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
			XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
			
			foreach (TKey key in this.Keys) {
				writer.WriteStartElement(ItemNodeName);

				if (SerializeKeyAsXmlAttribute)
				{
					// Attribute text is written in the XmlConvert form that FromString parses.
					writer.WriteAttributeString(KeyNodeName, ToXmlString(key));
				}
				else
				{
					writer.WriteStartElement(KeyNodeName);
				  keySerializer.Serialize(writer, key);
				  writer.WriteEndElement();
				}

				var value = this[key];
				if (SerializeValueAsXmlAttribute)
				{
					// A null value writes no attribute at all, which reads back as null for string
					// values.
					if (value != null)
						writer.WriteAttributeString(ValueNodeName, ToXmlString(value));
				}
				else
				{
					writer.WriteStartElement(ValueNodeName);
					valueSerializer.Serialize(writer, value);
					writer.WriteEndElement();
				}
				
				writer.WriteEndElement();
			}
		}
		
		#endregion
		
		/// <summary>
		/// Bool, floating, decimal and DateTime use XmlConvert forms; other types use
		/// invariant-culture Convert.ToString, so 1234 becomes "1234" with no group separator.
		/// </summary>
		private static string ToXmlString(object value)
		{
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Boolean: return XmlConvert.ToString((bool)value);
				case TypeCode.Single: return XmlConvert.ToString((float)value);
				case TypeCode.Double: return XmlConvert.ToString((double)value);
				case TypeCode.Decimal: return XmlConvert.ToString((decimal)value);
				case TypeCode.DateTime: return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.RoundtripKind);
			}
			return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Chooses the parser from T's type code, so the text must fit T. Types other than the
		/// listed primitives, String and Guid throw.
		/// </summary>
		private object FromString<T>(string strValue)
		{
			System.Type type = typeof(T);

			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean: return XmlConvert.ToBoolean(strValue);
				case TypeCode.Char: return XmlConvert.ToChar(strValue);
				case TypeCode.SByte: return XmlConvert.ToSByte(strValue);
				case TypeCode.Byte: return XmlConvert.ToByte(strValue);
				case TypeCode.Int16: return XmlConvert.ToInt16(strValue);
				case TypeCode.UInt16: return XmlConvert.ToUInt16(strValue);
				case TypeCode.Int32: return XmlConvert.ToInt32(strValue);
				case TypeCode.UInt32: return XmlConvert.ToUInt32(strValue);
				case TypeCode.Int64: return XmlConvert.ToInt64(strValue);
				case TypeCode.UInt64: return XmlConvert.ToUInt64(strValue);
				case TypeCode.Single: return XmlConvert.ToSingle(strValue);
				case TypeCode.Double: return XmlConvert.ToDouble(strValue);
				case TypeCode.Decimal: return XmlConvert.ToDecimal(strValue);
				case TypeCode.DateTime: return XmlConvert.ToDateTime(strValue, XmlDateTimeSerializationMode.Local);
				case TypeCode.String: return strValue;
			}
			if (type == typeof(System.Guid))
			{
				return XmlConvert.ToGuid(strValue);
			}
			else
			{
				throw new System.InvalidOperationException("XmlUnxpectedType");
			}
		}
	}
}
