using System;

namespace Evtaria.Modules
{
	/// <summary>
	/// AttributeClass for the custom attribute 'ConfigurationMemberID'
	/// </summary>
	/// <remarks>
	/// Can be used on an int-field (or an int-property) in a class that also has a [ConfigurationObject] atttribute
	/// This field is used by the configuration db loader to store the primary key of the object.
	/// </remarks>
	public class ConfigurationMemberID : Attribute
	{
	}
}
