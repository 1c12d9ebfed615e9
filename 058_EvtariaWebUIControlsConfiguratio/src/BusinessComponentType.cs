/*
 * Reads a component type's name and icon path from the name and icon attributes of an XML node.
 * The private constructor makes Parse the only way to create one.
 */
using System.Xml;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
	public class BusinessComponentType
	{
		public string Name
		{
			get;
			private set;
		}

		public string IconPath
		{
			get;
			private set;
		}

		public static BusinessComponentType Parse(XmlNode node)
		{
			string strName = node.SelectSingleNode("@name").Value;
			string strIconPath = node.SelectSingleNode("@icon").Value;

			return new BusinessComponentType(strName, strIconPath);
		}

		private BusinessComponentType(string strName, string strIconPath)
		{
			this.Name = strName;
			this.IconPath = strIconPath;
		}
	}
}
