/*
 * Holds the parts of one displayed cell: label, text, tooltips and image URL, plus a visibility
 * flag and placeholder text for hidden content. GetFieldPart returns one part chosen by a
 * DataboundTypes value and never returns null. Implicit conversions map a string to and from the
 * Text part, and ToString picks the text or the placeholder.
 */
using System;

using Evtaria.Common.Definitions.EnterpriseAlert;

namespace Evtaria.Web.UI
{
    public class DataboundField
    {
        public DataboundFieldStates State
        {
            get { return m_databoundState; }
            set { this.m_databoundState = value; }
        }

        private DataboundFieldStates m_databoundState;

        public string Label { get; set; }
        public string TextTooltip { get; set; }
        public string Text { get; set; }
        public string ImageUrl { get; set; }
        public string ImageTooltip { get; set; }
        /// <summary>
        /// Text which is placed in the field when there is no content, but for whatever reason there has to be a field here anyway.
        /// </summary>
        public string ContentNoneText { get; set; }
        /// <summary>
        /// Defaults to true; when false, ToString shows ContentNoneText instead of Text.
        /// </summary>
        public bool IsContentVisible
        {
            get { return m_bContentVisible; }
            set { m_bContentVisible = value; }
        }

        /// <summary>
        /// Defaults to true; it is not read anywhere in this class.
        /// </summary>
        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }

        public bool ImageAvailable
        {
            get
            {
                return !String.IsNullOrEmpty(this.ImageUrl);
            }
        }

        bool m_bContentVisible = true;
        bool m_bVisible = true;

        public DataboundField()
        {
        }

        public DataboundField(string strText)
        {
            this.Text = strText;
        }

        /// <summary>
        /// None and any unlisted value leave the content null, and a null part is returned as
        /// String.Empty, so callers always get a non-null string.
        /// </summary>
        public string GetFieldPart(DataboundTypes databoundType)
        {
            string strContent = null;

            switch (databoundType)
            {
                case DataboundTypes.None:
                    break;
                case DataboundTypes.Label:
                    strContent = Label;
                    break;
                case DataboundTypes.Text:
                    strContent = Text;
                    break;
                case DataboundTypes.TextTooltip:
                    strContent = TextTooltip;
                    break;
                case DataboundTypes.ImageUrl:
                    strContent = ImageUrl;
                    break;
                case DataboundTypes.ImageTooltip:
                    strContent = ImageTooltip;
                    break;
                default:
                    break;
            }

            if (strContent == null)
            {
                return String.Empty;
            }

            return strContent;
        }


        /// <summary>
        /// Creates a field whose only value is Text; both visibility flags keep their true
        /// defaults.
        /// </summary>
        public static implicit operator DataboundField(string strValue)
        {
            return new DataboundField(strValue);
        }

        /// <summary>
        /// Returns only Text, which can be null, and ignores every other part.
        /// </summary>
        public static implicit operator string(DataboundField dataBoundField)
        {
            return dataBoundField.Text;
        }



        /// <summary>
        /// Visible content with non-empty Text returns Text, and hidden content returns the
        /// placeholder when one is set; note that visible content never falls back to the
        /// placeholder.
        /// </summary>
        public override string ToString()
        {
            // Checks for content visibility and returns the content.
            if (this.IsContentVisible)
            {
                if (!String.IsNullOrEmpty(this.Text))
                {
                    return Text;
                }
            }
            else
            {
                // Content is hidden, so show the placeholder text if there is one.
                if (!String.IsNullOrEmpty(this.ContentNoneText))
                {
                    return this.ContentNoneText;
                }
            }
            // In the remaining cases Object.ToString gives the type name,
            // "Evtaria.Web.UI.DataboundField".
            return base.ToString();
        }
    }
}
