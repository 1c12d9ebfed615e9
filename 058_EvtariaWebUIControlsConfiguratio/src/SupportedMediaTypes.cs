/*
 * Builds a static lookup from each media type to its parsed entry, read from the
 * config/mediaTypes/mediaType elements of an XML document; each Parse call replaces the whole map.
 */
namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
	using System.Collections.Generic;
	using System.Xml;
	using Configuration = Evtaria.Configuration;
	using Evtaria.Common.Definitions;

	/// <summary>
	/// Caches all supported media types.
	/// </summary>
	public class SupportedMediaTypes
	{
		#region private instances

		/// <summary>
		/// Null until Parse has run, so Types returns null before then.
		/// </summary>
		private static Dictionary<MediaType.MediaTypes, SupportedMediaType> m_supportedMediaTypes;
		
		#region properties

		public static Dictionary<MediaType.MediaTypes, SupportedMediaType> Types
		{
			get { return SupportedMediaTypes.m_supportedMediaTypes; }
		}
		#endregion
		#endregion

		#region interface

		/// <summary>
		/// Parses the MediaTypes out of the given XML file.
		/// </summary>
		/// <param name="doc">The document.</param>
		public static void Parse(XmlDocument doc)
		{
			m_supportedMediaTypes = new Dictionary<MediaType.MediaTypes, SupportedMediaType>();
			XmlNodeList nodeList = doc.SelectNodes("config/mediaTypes/mediaType");
			if (nodeList == null)
			{
				return;
			}
			foreach (XmlNode node in nodeList)
			{
				SupportedMediaType supportedType = SupportedMediaType.Parse(node);
				// Add throws if two elements name the same media type, which leaves the map only
				// partly filled.
				m_supportedMediaTypes.Add(supportedType.MediaType, supportedType);
			}
		}
		#endregion
	}
}
