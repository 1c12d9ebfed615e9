/*
 * Holds one alert recipient for XML serialization as a recipient element whose values are all
 * attributes, and converts it to and from an XML string through XmlObjectSerializer. Each
 * constructor fills in one kind of recipient: a typed recipient by ID or by name, a custom
 * address, or a user with an address.
 */
using System;
using System.Xml.Serialization;

namespace Evtaria.Xml
{
	[Serializable]
	[XmlRoot("recipient")]
	public class XmlRecipient
	{
		/// <summary>
		/// The enum is not written itself; RecipientTypeInt carries it as the type attribute.
		/// </summary>
		[XmlIgnore] 
		public Meta.EnterpriseAlert.EADestinationTypes RecipientType { get; set; }

		[XmlAttribute("type")]
		public int RecipientTypeInt
		{
			get { return (int) RecipientType; }
			// The cast does not check the value, so an integer with no matching member is kept as
			// it is.
			set { RecipientType = (Meta.EnterpriseAlert.EADestinationTypes) value; }
		}

		[XmlAttribute("id")]
		public int ID { get; set; }

		[XmlAttribute("name")]
		public string Name { get; set; }

		[XmlAttribute("address")]
		public string Address { get; set; }

		[XmlAttribute("channel")]
		public string Channel { get; set; }

		public XmlRecipient(Meta.EnterpriseAlert.EADestinationTypes type, int nID)
			: this(type, nID, null)
		{ }

		public XmlRecipient(Meta.EnterpriseAlert.EADestinationTypes type, int nID, string strChannel)
		{
			if (type == Meta.EnterpriseAlert.EADestinationTypes.Unknown)
				throw new ArgumentException("type must not be Unknown", "type");
			RecipientType = type;
			ID = nID;
			Channel = strChannel;
		}

		public XmlRecipient(Meta.EnterpriseAlert.EADestinationTypes type, string strName)
			: this(type, strName, null)
		{ }

		public XmlRecipient(Meta.EnterpriseAlert.EADestinationTypes type, string strName, string strChannel)
		{
			if (type == Meta.EnterpriseAlert.EADestinationTypes.Unknown)
				throw new ArgumentException("type must not be Unknown", "type");

			RecipientType = type;
			Name = strName;
			Channel = strChannel;
		}

		/// <summary>
		/// Unknown marks a custom-address recipient; the typed constructors reject Unknown, so it
		/// is set only here.
		/// </summary>
		public XmlRecipient(string strCustomAddress, string strChannel)
		{
			RecipientType = Meta.EnterpriseAlert.EADestinationTypes.Unknown;
			Address = strCustomAddress;
			Channel = strChannel;
		}

		public XmlRecipient(int nUserID, string strAddress, string strChannel)
		{
			RecipientType = Meta.EnterpriseAlert.EADestinationTypes.User;
			ID = nUserID;
			Address = strAddress;
			Channel = strChannel;
		}

		/// <summary>
		/// XmlSerializer requires a public parameterless constructor for this type.
		/// </summary>
		public XmlRecipient()
		{ }

		public string ToXml()
		{
			// Writes the element without the xsi and xsd namespace declarations and without the
			// XML declaration.
			return XmlObjectSerializer.GetObjectXmlString(this, XmlObjectSerializer.NamespacesToOmmitDefaultNSAttributes, true);
		}
		public static XmlRecipient FromXml(string strXml)
		{
			return XmlObjectSerializer.GetObjectFromXmlString<XmlRecipient>(strXml);
		}
	}
}
