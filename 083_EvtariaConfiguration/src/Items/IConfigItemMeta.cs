/*
 * Metadata types implement this to fill their own fields from an XML element.
 */
using System.Xml;

namespace Evtaria.Configuration.Items
{
	public interface IConfigItemMeta
	{
		/// <param name="xmlElementParam"></param>
		/// <returns></returns>
		bool Parse(XmlElement xmlElementParam);
	}
}
