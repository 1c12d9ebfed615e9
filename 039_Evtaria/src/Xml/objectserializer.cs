/*
 * Converts objects to and from XML with XmlSerializer, in strings or in files. One string overload
 * takes an XmlObjectSerializerSettings and writes through an XmlWriter into a memory stream, so
 * its encoding and writer options apply; the other string overloads write through a StringWriter.
 * When the XML declaration is to be dropped, both paths reparse the output into an XmlDocument and
 * return only the root element's markup. NamespacesToOmmitDefaultNSAttributes supplies an empty
 * prefix mapping that keeps the serializer from adding its default namespace declarations.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Evtaria.Xml
{
	public class XmlObjectSerializerSettings
	{
		/// <summary>
		/// Xml declaration is always printed. For some object
		/// deserialization, it does not loads this info, so
		/// this ensures the round trip works with these objects.
		/// </summary>
		public bool OmmitXMLDeclaration { get; set; }
		public bool OmmitDefaultNSAttributes { get; set; }
		public XmlSerializerNamespaces Namespaces { get; set; }
		public XmlWriterSettings XmlWriterSettings { get; set; }
		/// <summary>
		/// The value is stored on XmlWriterSettings, so replacing that object also replaces the
		/// encoding.
		/// </summary>
		public Encoding Encoding
		{
			get
			{
				return XmlWriterSettings.Encoding;
			}
			set
			{
				XmlWriterSettings.Encoding = value;
			}
		}

		public XmlObjectSerializerSettings()
		{
			XmlWriterSettings = new XmlWriterSettings();
		}

	}

	public static class XmlObjectSerializer
	{
		public static string GetObjectXmlString(object obj, XmlObjectSerializerSettings settings)
		{
			XmlWriterSettings xws = settings.XmlWriterSettings;
			XmlSerializerNamespaces namespaces = settings.Namespaces;
			// This flag wins over any Namespaces value.
			if (settings.OmmitDefaultNSAttributes)
				      namespaces = NamespacesToOmmitDefaultNSAttributes;

			// see also http://www.codeproject.com/KB/XML/customizing_xml_ser_pt3.aspx#heading0009
			// and http://www.codeproject.com/KB/XML/customizing_xml_ser_pt2.aspx#heading0008
			XmlSerializer xms = new XmlSerializer(obj.GetType());

			using (MemoryStream ms = new MemoryStream())
			{
				using (XmlWriter writer = XmlWriter.Create(ms, xws))
				{
					if (namespaces != null)
						xms.Serialize(writer, obj, namespaces);
					else
						xms.Serialize(writer, obj);

					// The bytes are decoded with the same encoding the writer used to produce
					// them.
					string xmlString = writer.Settings.Encoding.GetString(ms.ToArray());
					if (settings.OmmitXMLDeclaration)
					{
						// This approach tests good.
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.LoadXml(xmlString);
						// OuterXml of the root leaves out the declaration and anything else
						// outside the root element.
						return xmlDocument.DocumentElement.OuterXml;
					}
					// Otherwise leave xml declaration
					return xmlString;
				}
			}
		}

		public static T GetObjectFromXmlString<T>(string xmlString)
		{
			// Reading the string through a text reader keeps its characters as they are, whatever
			// encoding the declaration names.
			return (T)GetObjectFromXmlString(xmlString, typeof(T));
		}


		public static T GetObjectFromXmlString<T>(string xmlString, Encoding encoding)
		{

			XmlSerializer xms = new XmlSerializer(typeof(T));
			// The encoding only turns the string into bytes; the XML reader then takes its
			// encoding from those bytes and any declaration, not from this argument.
			using (MemoryStream ms = new MemoryStream(encoding.GetBytes(xmlString)))
			{
				return (T)xms.Deserialize(ms);
			}
		}

		public static XmlSerializerNamespaces NamespacesToOmmitDefaultNSAttributes
		{
			get
			{
				// A new instance is built on each read, so changes made by one caller never reach
				// other callers.
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				ns.Add("", "");
				return ns;
			}
		}


		public static object GetObjectFromXmlString(string xmlString, Type objectType)
		{
			using (var reader = new StringReader(xmlString))
			{
				XmlSerializer xms = new XmlSerializer(objectType);
				return xms.Deserialize(reader);
			}
		}

		public static object GetObjectFromXmlFile(string xmlFilename, Type objectType)
		{
			// FileMode.Open fails if the file does not exist.
			using (FileStream fs = new FileStream(xmlFilename, FileMode.Open, FileAccess.Read))
			{
				XmlSerializer xms = new XmlSerializer(objectType);
				return xms.Deserialize(fs);
			}
		}


		public static string GetObjectXmlString(object obj)
		{
			return GetObjectXmlString(obj, false);
		}

		public static string GetObjectXmlString(object obj, bool bOmmitXMLDeclaration)
		{
			return GetObjectXmlString(obj, null, bOmmitXMLDeclaration);
		}

		public static string GetObjectXmlString(object obj, XmlSerializerNamespaces namespaces)
		{
			return GetObjectXmlString(obj, namespaces, false);
		}

		public static string GetObjectXmlString(object obj, XmlSerializerNamespaces namespaces, bool bOmmitXMLDeclaration)
		{
			// StringWriter reports UTF-16, so a kept declaration names utf-16.
			using (StringWriter sw = new StringWriter())
			{
				XmlSerializer xms = new XmlSerializer(obj.GetType());
				if (namespaces != null)
					xms.Serialize(sw, obj, namespaces);
				else
					xms.Serialize(sw, obj);

				if (bOmmitXMLDeclaration)
				{
					// This approach tests good.
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.LoadXml(sw.ToString());
					return xmlDocument.DocumentElement.OuterXml;
				}
				return sw.ToString();
			}
		}

		public static void WriteObjectToXmlFile(string xmlFilename, object obj)
		{
			// FileMode.Create replaces the contents of an existing file.
			using (FileStream fs = new FileStream(xmlFilename, FileMode.Create))
			{
				XmlSerializer xms = new XmlSerializer(obj.GetType());
				xms.Serialize(fs, obj);
			}
		}
	}
}
