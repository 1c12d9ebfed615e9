/*
 * Holds the parameter name and value of a ParameterValue dependency, built by
 * WebShowDependency.Parse; neither can change after construction.
 */
using System;

namespace Evtaria.Configuration.Items
{
	[Serializable]
	public class WebShowDependencyParamValue : WebShowDependency
	{
		/// <summary>
		/// Parse passes an empty value when the dependency element has no value child.
		/// </summary>
		public WebShowDependencyParamValue(string strDependOnParamName, string strDependOnParamValue)
		{
			m_strDependOnParamName = strDependOnParamName;
			m_strDependOnParamValue = strDependOnParamValue;
		}

		public string DependOnParamName
		{
			get { return m_strDependOnParamName; }
		}

		public string DependOnParamValue
		{
			get { return m_strDependOnParamValue; }
		}

		private string m_strDependOnParamName = "";
		private string m_strDependOnParamValue = "";
	}
}
