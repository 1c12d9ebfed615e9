using System.Xml;

namespace Evtaria.Configuration.Items
{
	/// <summary>
	/// Implements an object representing global configuration information.
	/// </summary>
	public interface IConfigItemGlobal
	{
		/// <summary>
		/// Returns the value of a configuration entry
		/// </summary>
		string Value
		{
			// Returns the value of a configuration entry; implementations decide how it maps to
			// the XML.
			get;
			set;
		}

		/// <summary>
		/// Updates XML configuration information.
		/// </summary>
		/// <param name="xmlElementParam"></param>
		/// <returns></returns>
		bool UpdateXmlElement(XmlElement xmlElementParam);

		/// <summary>
		/// Parses XML configuration information.
		/// </summary>
		/// <param name="xmlElementParam"></param>
		/// <returns></returns>
		bool Parse(XmlElement xmlElementParam);
	}
}
