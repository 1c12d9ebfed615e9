using System.Xml;

namespace Evtaria.Configuration.Items
{
	/// <summary>
	/// Implements a configuration item list.
	/// </summary>
	public interface IConfigItemList
	{
		/// <param name="xmlElementParam"></param>
		/// <returns></returns>
		bool UpdateXmlElement(XmlElement xmlElementParam);

		/// <param name="xmlElementParam"></param>
		/// <returns></returns>
		bool Parse(XmlElement xmlElementParam);
	}
}
