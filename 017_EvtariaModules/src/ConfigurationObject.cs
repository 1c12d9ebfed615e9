using System;

namespace Evtaria.Modules
{
	/// <summary>
	/// AttributeClass for the custom attribute 'ConfigurationObject'
	/// </summary>
	/// <remarks>
	/// Can be used on a class that contains [ConfigurationParam]-Fields or [ConfigurationRefList] lists
	/// </remarks>
	public class ConfigurationObject : Attribute
	{
	}
}
