using System;
using System.Linq;
using System.Xml;
using Evtaria.Common.Conversion;
using Evtaria.Common.Definitions;
using Evtaria.Configuration.Items;

namespace Evtaria.Configuration.Components
{
	/// <summary>
	/// This class represents the module element in the ConnMon configuration.
	/// </summary>
	public class ComponentInformation : IConfigItemMeta
    {
		[Flags]
		public enum ComponentLocations
		{
			Undefined = 0,
			Internal = 1,
			Dll = 2,
			External = 4,
			MessageQueues = 8,
			DevicePortal = 16,
		}

		/// <summary>
		/// Gets or sets the name of the component (section in the configuration).
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the name of the module.
		/// </summary>
		public string ModuleName { get; set; }

		/// <summary>
		///	Gets or sets the category (use an bitvalue from ModuleCategories).
		///	Notifications, Events, Alert Routing and channels are types of
		///	modules. ComponentCategories are parts of components (event sources,
		///	global parts like a clock). 
		/// </summary>
		public ModuleCategories ModuleCategory { get; set; }

		/// <summary>
		/// Gets or sets the display name of the module. This is the displayed name being presented in configuration
		/// interfaces.
		/// </summary>
		public string DisplayName { get; set; }

		/// <summary>
		/// Gets or sets the module path. Only valid for external modules.
		/// </summary>
		public string ModulePath { get; set; }

		/// <summary>
		/// Gets the full address of the module which can differ based on the module location. 
		/// External modules link to their path web address.
		/// </summary>
		public string ModuleAddress
		{
			get
			{
				if (ComponentLocation == ComponentLocations.External)
				{
					// External modules use their path as a prefix, for example path "/ext" and
					// module "mod" give "/ext/mod"; every other location gives "/mod".
					return this.ModulePath + "/" + this.ModuleName;
				}
				return "/" + this.ModuleName;
			}
		}

		/// <summary>
		/// Gets or sets the MediaType (use bitvalue from sMediaTypes).
		/// This value is only valid for channel components to determine
		/// the type of notification they support.
		/// </summary>
		public MediaType.MediaTypes MediaType { get; set; }

		/// <summary>
		/// Gets or sets a value indicating if the component should be loaded by the framework.
		/// </summary>
		public bool LoadComponent { get; set; }

		/// <summary>
		/// Gets or sets a value indicating if the component is properly licensed.
		/// </summary>
		public bool Licensed { get; set; }

		/// <summary>
		/// Gets or sets a value indicating if this component requires additional
		/// access rights.
		/// </summary>
		public bool AccessRightsRequired { get; set; }

		/// <summary>
		/// Gets or sets the file version of the component. The version is evaluated if
		/// another version of the component is already installed.
		/// </summary>
		public string FileVersion { get; set; }

		/// <summary>
		/// Reference to it's own configuration (ConfigurationFile) if the Component
		/// is loaded via it's Config Option (configpath tag).
		/// (relative path).
		/// </summary>
		public string ConfigPath { get; set; }

		/// <summary>
		/// Gets or sets the description of the component which should be similar to the one given in
		/// the license key. It will be presented in the configuration interfaces.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets a value indicating in which interfaces this module is allowed to be located.
		///
		/// Dll - if the module is allowed to be embedded into Evtarias executables.
		///
		///	External - if the module will be loaded from a dll which was
		///	external of the build process.
		/// </summary>
		public ComponentLocations ComponentLocation { get; set; }

		/// <summary>
		/// Gets or sets which IConfigItemMeta implementation (parameters) exists in this component.
		/// Defines how this component is shown in the interfaces.
		/// </summary>
		public WebShowFormat.ShowFormats ShowFormat { get; set; }

		/// <summary>
		/// Converts the given location to string value.
		/// </summary>
		/// <param name="location"></param>
		/// <returns></returns>
		public static string LocationToString(ComponentLocations location)
		{
			if (location == ComponentLocations.Undefined)
			{
				return "";
			}
			// Combined flags become a semicolon list, for example Internal | Dll gives
			// "internal;dll"; Undefined gives an empty string.
			return location.ToString().Replace(", ", ";").ToLower();
		}

		/// <summary>
		/// Gets the media type as string.
		/// </summary>
		public string MediaTypeAsString
		{
			get { return Evtaria.Common.Definitions.MediaType.MediaTypesToString(this.MediaType); }
		}

		/// <summary>
		/// Gets a string representation of the location.
		/// </summary>
		public string LocationAsString
		{
			get { return ComponentInformation.LocationToString(this.ComponentLocation); }
		}

		/// <summary>
		/// Gets the parameter value from the given node.
		/// </summary>
		/// <param name="xmlElementListMember"></param>
		/// <param name="strParamName"></param>
		/// <returns></returns>
		protected string GetParamValue(XmlElement xmlElementListMember, string strParamName)
		{
			// The name is inserted into the XPath unescaped, so a name containing a double quote
			// produces an invalid expression.
			string strXPath = String.Format("param[@name=\"{0}\"]/value", strParamName);

			XmlNode xmlNode = null;

			xmlNode = xmlElementListMember.SelectSingleNode(strXPath);

			if (xmlNode != null)
			{
				return ConfigItemBase.TrimXmlElementValue(xmlNode.InnerText);
			}
			
			// A missing parameter yields an empty string, never null, so the comparisons below
			// need no null checks.
			return "";
		}

		/// <param name="xmlElementListMember"></param>
		/// <returns></returns>
		public virtual bool Parse(XmlElement xmlElementListMember)
		{
			this.Name = GetParamValue(xmlElementListMember, "Name");

			// Parse ModuleName (MUST BE OPTIONAL) -> Component.XML file may contain old information
			this.ModuleName = GetParamValue(xmlElementListMember, "ModuleName");

			if (string.IsNullOrEmpty(this.ModuleName))
			{
				// Older component entries without ModuleName fall back to the component Name.
				this.ModuleName = Name;
			}
			
			this.DisplayName = GetParamValue(xmlElementListMember, "DisplayName");

			this.ModulePath = GetParamValue(xmlElementListMember, "Path");
			

			string strMediaType = GetParamValue(xmlElementListMember, "MediaType");
			this.MediaType = Evtaria.Common.Definitions.MediaType.MediaTypesFromString(strMediaType);


			string strModuleCategory = GetParamValue(xmlElementListMember, "Category");
			this.ModuleCategory = (ModuleCategories)EnumHelper.ParseToEnum(typeof(ModuleCategories), strModuleCategory, true, default(ModuleCategories));

			string strComponentLocation = GetParamValue(xmlElementListMember, "Location");
			this.ComponentLocation = (ComponentLocations)EnumHelper.ParseToEnum(typeof(ComponentLocations), strComponentLocation, true, ComponentLocations.Undefined);

			// Only the exact text "1" counts as true; "true" or "yes" give false.
			this.LoadComponent = GetParamValue(xmlElementListMember, "LoadComponent") == "1";
			this.Licensed = GetParamValue(xmlElementListMember, "Licensed") == "1";
			this.AccessRightsRequired = GetParamValue(xmlElementListMember, "AccessRightsRequired") == "1";
			this.FileVersion = GetParamValue(xmlElementListMember, "FileVersion");
			this.ConfigPath = GetParamValue(xmlElementListMember, "ConfigFile");
			this.Description = GetParamValue(xmlElementListMember, "Description");

			string strShowParam = GetParamValue(xmlElementListMember, "ShowParam");
			// A missing or unparsable ShowParam defaults to Normal, so the component stays
			// visible.
			this.ShowFormat = (WebShowFormat.ShowFormats)EnumHelper.ParseToEnum(typeof(WebShowFormat.ShowFormats), strShowParam, WebShowFormat.ShowFormats.Normal);

			return true;
		}

		public override string ToString()
		{
			return string.Format("{0} - Loaded: {1}, Licensed: {2}, Media Types: {3}", this.Name, this.LoadComponent, 
				this.Licensed, this.MediaTypeAsString);
		}
	}		
	
}
