/*
 * Builds the startup script for a page: a JavaScript array of show-format flags, then one
 * value-changed request per config item, registered as a single script block.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Evtaria.Web.UI.Controls;
using System.Web.Script.Serialization;
using Evtaria.Web.Helper;
using Evtaria.Common;
using Evtaria.Configuration;

namespace Evtaria.Web.UI.Controls.ConfigurationControl
{
	public class ConfigItemClientManager
	{
		public static string GetJSMethod_ConfigItemValueChanged(string strSenderNodeId, string strConfigItemName)
		{
			return WebIOHelper.GetInstance().GetCompiledRequestUrl("OnConfigItemValueChanged", new object[] { strSenderNodeId, strConfigItemName }, false);
		}

		/// <summary>Include config name for need or no need of data conversion.</summary>
		/// <param name="page">The page object.</param>
		public static void IncludeStartupShowFormatScript(System.Web.UI.Page page, Dictionary<string, bool> dictWebShowFormats, Dictionary<string, string> dictConfigItemsUIElements)
		{
			string jsNewLine = string.Format("var m_WebShowFormats = {0};", WebIOHelper.GetInstance().GetJSArray(dictWebShowFormats));

			foreach (string strConfigName in dictConfigItemsUIElements.Keys)
			{
				// The key is the config name and the value is the sender UI element id; snippets
				// are appended directly, with no separator.
				string methodSubscribe = GetJSMethod_ConfigItemValueChanged(dictConfigItemsUIElements[strConfigName], strConfigName);
				jsNewLine += methodSubscribe;
			}

			// The key is the script's hash, so identical script text is registered only once per
			// page; true makes ASP.NET add the script tags.
			page.ClientScript.RegisterStartupScript(jsNewLine.GetType(), jsNewLine.GetHashCode().ToString(), jsNewLine, true);
		}

		# region Inner Types

		[Flags]
		public enum UIElementClientActions
		{
			None = 0,
			PublishConfigValue = 1
		}

		#endregion Inner Types
	}
}
