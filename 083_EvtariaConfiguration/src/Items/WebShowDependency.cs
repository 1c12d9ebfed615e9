using System;
using System.Xml;

namespace Evtaria.Configuration.Items
{
	[Serializable]
	public class WebShowDependency
	{
		[Serializable]
		[Flags]
		public enum Dependencies
		{
			ParameterValue
		}

		public WebShowDependency()
		{}

		/// <summary>
		/// Parses the given XmlElement for dependencies in the WebShow section of the configuration descriptor.
		/// </summary>
		/// <param name="xmlElementDependency"></param>
		/// <returns></returns>
		public static WebShowDependency Parse(XmlElement xmlElementDependency)
		{
			XmlAttribute xmlAttributeType = xmlElementDependency.Attributes["type"];
			if (xmlAttributeType == null)
			{
				// Both a missing type attribute and an unknown type value throw, so one bad
				// dependency fails the whole webshow parse.
				throw new Exception("dependency element doesn't contain type attribute.");
			}

			if (xmlAttributeType.Value == WebShowDependency.Dependencies.ParameterValue.ToString())
			{
				// create a new WebShowDependencyParamValue and return it.
				string strParamName = xmlElementDependency.SelectSingleNode("param").InnerText;

				// some we have an empty value
				string strParamValue = "";
				XmlNode xmlNodeValue = xmlElementDependency.SelectSingleNode("value");

				if (xmlNodeValue != null)
				{
					strParamValue = xmlNodeValue.InnerText;
				}

				return new WebShowDependencyParamValue(strParamName, strParamValue);
			}

			throw new NotImplementedException(string.Format("The dependeny of type {0} is not supported by this version of ConfigurationControl.", xmlAttributeType.Value));
		}

		/// <summary>
		/// Checks if the given array of WebShowDependecies, contains an element of the given type.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="arrayDependencies"></param>
		/// <returns></returns>
		public static bool ContainsDependencyArrayType(Type type, WebShowDependency[] arrayDependencies)
		{
			foreach (WebShowDependency webShowDependency in arrayDependencies)
			{
				// Compares exact runtime types, so subclasses of the given type do not match.
				if (webShowDependency.GetType() == type)
				{
					return true;
				}
			}
			return false;
		}
	}
}
