using System.Xml;
using System.Collections.Generic;

namespace Evtaria.Configuration.Items
{
	/// <summary>
	/// Implements an interface for a configuration item list member.
	/// </summary>
	public interface IConfigItemListMember
	{
		/// <param name="xmlElementParam"></param>
		/// <param name="listDescriptor"></param>
		/// <returns></returns>
		bool UpdateXmlElement(XmlElement xmlElementParam, Dictionary<string, ConfigItemBase> listDescriptor);

		/// <param name="xmlElementParam"></param>
		/// <param name="listDescriptor"></param>
		/// <returns></returns>
		bool Parse(XmlElement xmlElementParam, Dictionary<string, ConfigItemBase> listDescriptor);
	}
}
