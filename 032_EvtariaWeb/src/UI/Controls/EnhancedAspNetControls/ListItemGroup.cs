/*
 * Models an HTML optgroup that WebControlDropDownList writes around its grouped options. It holds
 * a label, a ListItemCollection, free attributes and a dictionary of CSS styles. RenderBeginTag
 * writes the opening tag with an encoded label and the attributes, folding the styles into a style
 * attribute, and RenderEndTag closes it. The caller writes the options between the two calls.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;

namespace Evtaria.Web.UI.Controls.EnhancedAspNetControls
{
    /// <summary>
    /// IAttributeAccessor reads and writes the same AttributeCollection that the Attributes
    /// property exposes.
    /// </summary>
    public sealed class ListItemGroup : IParserAccessor, IAttributeAccessor
    {
        private const String TAG_NAME = "optgroup";
        private const String ATTRIBUTE_LABEL_NAME = "label";

        private ListItemCollection m_colListItems;
        private Dictionary<string, string> m_dictCssStyles;
        private AttributeCollection m_colAttributes;

        private String m_strText;
        private String m_strCssClass;

        public ListItemCollection Items
        {
            get { return m_colListItems; }
        }

        public void AddStyle(string strStyle, string strValue)
        {
            // Dictionary.Add rejects an existing key, so adding the same style name twice throws.
            m_dictCssStyles.Add(strStyle, strValue);
        }

        public AttributeCollection Attributes
        {
            get { return m_colAttributes; }
        }

        public string Text
        {
            set { m_strText = value; }
            get { return m_strText; }
        }

        public string CssClass
        {
            set { m_strCssClass = value; }
            get { return m_strCssClass; }
        }

        public ListItemGroup(string strText)
        {
            m_colListItems = new ListItemCollection();
            // The collection is backed by its own new StateBag, so these attributes belong only to
            // this group and to no control's state.
            m_colAttributes = new AttributeCollection(new StateBag());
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
            // The label is HTML-encoded (the third argument), so characters such as & or quotes in
            // the group name are escaped inside the attribute.
            writer.WriteAttribute(ATTRIBUTE_LABEL_NAME, m_strText, true);

            // Styles are merged just before rendering, and Add replaces an existing key, so a
            // second render overwrites the style attribute instead of duplicating it; a style set
            // directly through Attributes is replaced whenever the dictionary has entries.
            AddCssStyleToAttributes();           
            m_colAttributes.Render(writer);

            // WriteBeginTag leaves the start tag open for attributes, so '>' is written here.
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
            foreach (string strKey in m_dictCssStyles.Keys)
            {
                // Builds 'name:value;' pairs in dictionary enumeration order; color=red then
                // width=10px gives 'color:red;width:10px;'.
                strStyle += strKey + ":" + m_dictCssStyles[strKey] + ";";
            }
            // With no styles nothing is added, so no empty style attribute is written.
            if (strStyle != string.Empty)
            {
                m_colAttributes.Add("style", strStyle);
            }
        }

        #region IAttributeAccessor Members

        string IAttributeAccessor.GetAttribute(string key)
        {
            return m_colAttributes[key];
        }

        void IAttributeAccessor.SetAttribute(string key, string value)
        {
            // Setting a key that already exists replaces its value.
            m_colAttributes[key] = value;
        }


        #endregion

        #region IParserAccessor Members

        void IParserAccessor.AddParsedSubObject(object obj)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
