namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
	using System;
	using System.Xml;
	using Evtaria.Common.Definitions;
	
	public class SupportedMediaType
	{
		#region properties

		public MediaType.MediaTypes MediaType { get; private set; }

		public string IconPath { get; private set; }
		#endregion

		#region interface

		public static SupportedMediaType Parse(XmlNode node)
		{
			// Fully qualified because inside this class the simple name MediaType denotes the
			// property.
			MediaType.MediaTypes mediaType = Evtaria.Common.Definitions.MediaType.MediaTypesFromString(node.SelectSingleNode("@name").Value);
			// Both attributes are required. A missing one makes SelectSingleNode return null, and
			// reading Value then throws.
			string iconPath = node.SelectSingleNode("@icon").Value;
			return new SupportedMediaType(mediaType, iconPath);
		}
		#endregion

		#region constructors

		/// <summary>
		/// Creates a new SupportedMediaType item
		/// </summary>
		/// <param name="mediaType">the media type</param>
		/// <param name="strIconPath">the path of the media type's icon</param>
		private SupportedMediaType(MediaType.MediaTypes mediaType, String strIconPath)
		{
			MediaType = mediaType;
			IconPath = strIconPath;
		}
		#endregion
	}
}
