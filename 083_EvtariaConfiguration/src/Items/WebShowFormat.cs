using System;
using System.Collections.Generic;
using System.Xml;

namespace Evtaria.Configuration.Items
{
	/// <summary>
	/// This class defines how the element should be shown/formated in the web interface.
	/// </summary>
	[Serializable]
	public class WebShowFormat
	{
		/// <summary>
		/// Specifies the format and visibility of a property in a property browser.
		/// </summary>
		/// <filterpriority>1</filterpriority>
		[Flags]
		public enum ShowFormats
		{
			/// <summary>
			///  Specifies that the property is unvisible in a pages
			/// </summary>
			Unvisible = 0,

			/// <summary>
			///  Specifies that the property is visible in a pages (default)
			/// </summary>
			Normal = 1,

			/// <summary>
			/// Specifies that the property should be displayed as readonly. It's always visible.
			/// </summary>
			ReadOnly = 2,

			/// <summary>
			/// Specifies that the property should be displayed as password. It's always visible.
			/// </summary>
			Password = 4,

			/// <summary>
			/// Specifies that the property should be displayed on the summary page. It's always visible.
			/// </summary>
			ShowOnSummaryPage = 8,

			/// <summary>
			/// Specifies that only in a list this element are additional values (other) allowed
			/// </summary>
			AllowOtherValue = 16,

			/// <summary>
			/// Specifies that only in a mandatory value.
			/// </summary>
			Mandatory = 32,

			/// <summary>
			/// Specifies that a property or parameter value is read-only after an element has been created.
			/// </summary>
			ReadOnlyOnModify = 64,

			/// <summary>
			/// When viewing a configuration in Evtaria Web administration, this attribute suppresses a replacement of
			/// '\n' to '<br>'. Thus a value with new lines will be looking bad, but this attribute should never be used
			/// and will disappear.
			/// </summary>
			SuppressValueInfoFormatting = 128,

			/// <summary>
			/// Specifies that a property is supposed to be rendered using slider controls in Evtaria Web adminstration.
			/// </summary>
			Slider = 256,

			/// <summary>
			/// Specifies that an item inside a list is rendered using a radio button control in Evtaria Web Administration.
			/// Items are rendered using a html-option element.
			/// </summary>
			SubListItemRadioButton = 512,

			/// <summary>
			/// Specifies that the value is set by the server and is always displayed as readonly.
			/// </summary>
			ServerConfigurable = 1024,

			/// <summary>
			/// Specifies that an integer property holds a telephone number, which is not checked to be digits only.
			/// </summary>
			Telephone = 2048,

			/// <summary>
			/// Specifies that a text property is edited in a text area, where '"' and '&' are allowed.
			/// </summary>
			TextArea = 4096,

			/// <summary>
			/// Specifies that a property takes only the values of its list; a value missing from the list is kept as an item.
			/// </summary>
			OnlyValuesFromListAreAllowed = 8192,

			/// <summary>
			/// Specifies that the entries of a list are stored as shown ("value - info" is not split).
			/// </summary>
			ShowAll = 16384,
			AfterInsert = 0x8000,
			Always = 0x10000,
			Create = 0x20000,
			Edit = 0x40000,
			Export = 0x80000,
			ExtraData = 0x100000,
			InChoose = 0x200000,
			InSelect = 0x400000,
			Preferences = 0x8000000,
			ShowInHex = 0x10000000,
			View = 0x20000000,
		}

		/// <summary>
		/// The visibility of the element.
		/// </summary>
		protected ShowFormats m_Visibility = ShowFormats.Unvisible;

		/// <summary>
		/// Gets the visibility of the element.
		/// </summary>
		public ShowFormats Visibility
		{
			get { return m_Visibility; }
		}

		/// <summary>
		/// Gets the dependencies of this element. Meaning depending on what they are
		/// the element is then visible or not.
		/// Although the method parses a dependency_calc element, this property always returns the first set of dependencies
		/// in a dependency group.
		/// </summary>
		public WebShowDependency[] WebShowDependencies
		{
			get
			{
				// Returns an empty array rather than null when there are no groups, so callers can
				// enumerate without a check.
				if (this.WebShowDependencyGroups == null || (this.WebShowDependencyGroups != null && this.WebShowDependencyGroups.Count == 0))
				{
					return new WebShowDependency[0];
				}

				// Only the first group is returned. Parse appends loose dependency elements after
				// all dependencies_and groups, so when both are present this is the first and
				// group, not the loose set.
				return this.WebShowDependencyGroups[0];
			}
		}

		/// <summary>
		/// Gets a list of group of webshow dependencies. This property was introduced to support
		/// complex dependency configurations as introduced in SysLogForwarder version 9.2.
		/// </summary>
		public List<WebShowDependency[]> WebShowDependencyGroups
		{
			get;
			set;
		}

		public WebShowFormat(WebShowFormat.ShowFormats visibility, List<WebShowDependency[]> listDependencyGroups)
		{
			this.m_Visibility = visibility;
			this.WebShowDependencyGroups = listDependencyGroups;
		}

		/// <summary>
		/// Parses the XmlElement representing the webshow element.
		/// </summary>
		/// <param name="xmlElementWebShow"></param>
		/// <returns></returns>
		public static WebShowFormat Parse(XmlElement xmlElementWebShow)
		{
			// check the visibility attribute and parse it
			XmlAttribute xAttrVis = xmlElementWebShow.Attributes["visibility"];
			if (xAttrVis == null)
			{
				throw new Exception("webshow element doesn't contain visibility attribute.");
			}

			// Enum.Parse is case-sensitive here and accepts comma-separated flags such as
			// "ReadOnly, Password" or a number; an unknown name throws.
			WebShowFormat.ShowFormats showFormat = (WebShowFormat.ShowFormats) Enum.Parse(typeof (WebShowFormat.ShowFormats),
			                                                                            xAttrVis.Value);

			// iterate over all child nodes.
			List<WebShowDependency[]> listWebShowDependencyGroups = new List<WebShowDependency[]>();
			List<WebShowDependency> listWebShowDependencies = new List<WebShowDependency>();

			foreach (XmlNode node in xmlElementWebShow.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element)
				{
					if (node.Name != null && node.Name.Equals("dependencies_and"))
					{
						List<WebShowDependency> listDependenciesInGroup = new List<WebShowDependency>();
						foreach (XmlNode dependency in node.ChildNodes)
						{
							if (dependency.NodeType == XmlNodeType.Element && dependency.Name == "dependency")
							{
								listDependenciesInGroup.Add(WebShowDependency.Parse(dependency as XmlElement));
							}
						}

						// An and-group containing no dependency elements is dropped rather than
						// kept as an empty group.
						if (listDependenciesInGroup.Count > 0)
						{
							listWebShowDependencyGroups.Add(listDependenciesInGroup.ToArray());
						}
					}
					else
					{
						if (node.Name == "dependency")
						{
							listWebShowDependencies.Add(WebShowDependency.Parse(node as XmlElement));
						}
					}
				}
			}

			if (listWebShowDependencies.Count > 0)
			{
				// All dependency elements placed directly under webshow form one extra group,
				// added last.
				listWebShowDependencyGroups.Add(listWebShowDependencies.ToArray());
			}

			return new WebShowFormat(showFormat, listWebShowDependencyGroups);
		}
	}
}
