/*
 * Describes one optgroup of a drop-down: a label, its own item collection, extra attributes and
 * inline CSS styles. The drop-down list calls RenderBeginTag, writes the group's options, then
 * calls RenderEndTag. The begin tag folds the styles into a style attribute just before it writes
 * the attributes.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Evtaria.Web.UI.Controls.WebDropDownList
{
	public sealed class ListItemGroup : System.Web.UI.IParserAccessor, System.Web.UI.IAttributeAccessor
	{
		private const string TAG_NAME = "optgroup";
		private const string ATTRIBUTE_LABEL_NAME = "label";

		private ListItemCollection m_colListItems;
		private Dictionary<string, string> m_dictCssStyles;
		private System.Web.UI.AttributeCollection m_colAttributes;
		private string m_strText;
		private string m_strCssClass;

		public ListItemCollection Items
		{
			get
			{
				return m_colListItems;
			}
		}
		public void AddStyle(string strStyle, string strValue)
		{
			// Dictionary.Add throws ArgumentException when the same style name is added twice.
			m_dictCssStyles.Add(strStyle, strValue);
		}
		public System.Web.UI.AttributeCollection Attributes
		{
			get
			{
				return m_colAttributes;
			}
		}
		
		public string Text
		{
			get
			{
				return m_strText;
			}
			set
			{
				m_strText = value;
			}
		}

		public string CssClass
		{
			get
			{
				return m_strCssClass;
			}
			set
			{
				m_strCssClass = value;
			}
		}

		public ListItemGroup(string strText)
		{
			m_colListItems = new ListItemCollection();
			// Attributes live in a StateBag owned by this group alone.
			m_colAttributes = new System.Web.UI.AttributeCollection(new StateBag());
			m_dictCssStyles = new Dictionary<string, string>();
			m_strCssClass = "";
			m_strText = strText;
		}

		public ListItemGroup()
			: this("")
		{

		}

		public void RenderBeginTag(HtmlTextWriter writer)
		{
			writer.WriteBeginTag(TAG_NAME);
				// The label is written HTML-encoded.
				writer.WriteAttribute(ATTRIBUTE_LABEL_NAME, m_strText, true);
				AddCssStyleToAttributes();
				m_colAttributes.Render(writer);
			writer.Write(HtmlTextWriter.TagRightChar);
			writer.WriteLine();
		}

		public void RenderEndTag(HtmlTextWriter writer)
		{
			writer.WriteEndTag(TAG_NAME);
			writer.WriteLine();
		}

		private void AddCssStyleToAttributes()
		{
			string strStyle = "";
			foreach (string strPair in m_dictCssStyles.Keys)
			{
				// Example: the styles color=red and font-weight=bold give
				// "color:red;font-weight:bold;".
				strStyle += strPair + ":" + m_dictCssStyles[strPair] + ";";
			}
			// With no styles, no style attribute is added, which leaves any style set through
			// Attributes in place.
			if (strStyle != string.Empty)
			{
				m_colAttributes.Add("style", strStyle);
			}
		}

		#region IAttributeAccessor Members

		string System.Web.UI.IAttributeAccessor.GetAttribute(string key)
		{
			return m_colAttributes[key];
		}

		void System.Web.UI.IAttributeAccessor.SetAttribute(string key, string value)
		{
			m_colAttributes[key] = value;
		}

		#endregion


		#region IParserAccessor Members

		void System.Web.UI.IParserAccessor.AddParsedSubObject(object obj)
		{
			// Markup content nested inside a group is rejected with an exception.
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion
	}
}
