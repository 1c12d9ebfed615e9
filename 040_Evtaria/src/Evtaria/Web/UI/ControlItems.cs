using System;
using System.Collections.Generic;
using Evtaria.Configuration.Items;

namespace Evtaria.Web.UI
{
    /// <summary>
    /// Defines options for control with which an user can interact (input control).
    /// </summary>
    [Serializable]
    public abstract class ControlOptions
    {
        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <value>Type of the control.</value>
        public abstract ControlTypes Type { get; }

        /// <summary>
        /// Holds custom data for this object.
        /// </summary>
        /// <value>The tag.</value>
        [System.Web.Script.Serialization.ScriptIgnore]
        public object Tag { get; set; }

        /// <summary>
        /// Gets the name of the control type.
        /// </summary>
        /// <value>The name of the type.</value>
        public string TypeName
        {
            // Derived from the class name with every "Options" removed; for example,
            // ControlTextBoxOptions gives "ControlTextBox".
            get
            {
                string strTypeName = GetType().Name;
                strTypeName = strTypeName.Replace("Options", "");
                return strTypeName;
            }
        }

        /// <summary>
        /// Gets or sets the type of the value.
        /// </summary>
        /// <value>The type of the value.</value>
        public ConfigItemBase.ValueTypes ValueType { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            // Never returns null; a null value reads as an empty string.
            get
            {
                if (m_strValue == null) return "";
                return m_strValue;
            }
            set { m_strValue = value; }
        }
        private string m_strValue;

        /// <summary>
        /// Gets or sets the 'Disabled' flag.
        /// </summary>
        /// <value>@disabled flag.</value>
        public bool Disabled { get; set; }

        /// <summary>
        /// Gets or sets the style sheet class.
        /// </summary>
        /// <value>Class of this control in the style sheet.</value>
        public string CssClass { get; set; }
    }

    /// <summary>
    /// Defines options for textbox control (input control).
    /// </summary>
    [Serializable]
    public class ControlTextBoxOptions : ControlOptions
    {
        /// <summary>
        /// Gets or sets a value indicating whether input text can be seen.
        /// </summary>
        /// <value><c>true</c> if this instance is password; otherwise, <c>false</c>.</value>
        public bool IsPassword { get; set; }

        /// <summary>
        /// Gets or sets the maximum length of the of a control in characters.
        /// </summary>
        /// <value>The length of the max.</value>
        public int? MaxLength { get; set; }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        public long? MinValue { get; set; }
        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        public long? MaxValue { get; set; }

        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <value>Control type.</value>
        public override ControlTypes Type
        {
            // Text boxes count as input controls.
            get { return ControlTypes.Input; }
        }
    }

    /// <summary>
    /// Defines options for drop down control (input control).
    /// </summary>
    [Serializable]
    public class ControlDropDownOptions : ControlOptions
    {
        /// <summary>
        /// Gets or sets values that can be entered (selected).
        /// </summary>
        /// <value>Selectable values.</value>
        public List<ListValue> Values
        {
            get { return m_listValues; }
            set { m_listValues = value; }
        }
        /// <summary>
        /// Starts as an empty list, but the setter accepts null.
        /// </summary>
        private List<ListValue> m_listValues = new List<ListValue>();

        /// <summary>
        /// Gets or sets a value indicating whether control is editable.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is editable; otherwise, <c>false</c>.
        /// </value>
        public bool IsEditable { get; set; }

        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <value>Control type.</value>
        public override ControlTypes Type
        {
            get { return ControlTypes.Input; }
        }

        /// <summary>
        /// Gets or sets the watermark text.
        /// </summary>
        /// <value>The watermark text.</value>
        public string WatermarkText { get; set; }

        /// <summary>
        /// Gets or sets the watermark text needed when no values are available.
        /// </summary>
        /// <value>The no values watermark text.</value>
        public string NoValuesWatermarkText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [multi select].
        /// </summary>
        /// <value><c>true</c> if [multi select]; otherwise, <c>false</c>.</value>
        public bool MultiSelect { get; set; }
    }

    /// <summary>
    /// Defines options for checkbox control (input control).
    /// </summary>
    [Serializable]
    public class ControlCheckBoxOptions : ControlOptions
    {
        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        /// <value>The label.</value>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the label which is displayed instead of the actual one when the checkbox is unchecked.
        /// </summary>
        /// <value>The label which is displayed instead of the actual one when the checkbox is unchecked.</value>
        public string UncheckedLabel { get; set; }

        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        /// <value>The tooltip.</value>
        public string Tooltip { get; set; }

        /// <summary>
        /// Gets or sets the radio button group.
        /// </summary>
        /// <value>The radio button group.</value>
        public string RadioButtonGroup { get; set; }

        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <value>Control type.</value>
        public override ControlTypes Type
        {
            get { return ControlTypes.Input; }
        }
    }

    /// <summary>
    /// Defines options for sliderbox control (input control).
    /// </summary>
    [Serializable]
    public class ControlSliderBoolOptions : ControlCheckBoxOptions
    {   
    }

    /// <summary>
    /// Defines options for sliderbox control (input control).
    /// </summary>
    [Serializable]
    public class ControlSliderBooleanOptions : ControlCheckBoxOptions
    {
    }

    /// <summary>
    /// Defines options for label control (informative)
    /// </summary>
    [Serializable]
    public class ControlLabelOptions : ControlOptions
    {
        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <value>Control type.</value>
        public override ControlTypes Type
        {
            // Labels are informative, not input.
            get { return ControlTypes.None; }
        }
    }

    /// <summary>
    /// Defines options for link control (informative).
    /// </summary>
    [Serializable]
    public class ControlLinkOptions : ControlOptions
    {
        /// <summary>
        /// Gets or sets the target URL.
        /// </summary>
        /// <value>Target URL.</value>
        public string HRef { get; set; }

        /// <summary>
        /// Gets or sets link text displayed to the user.
        /// </summary>
        /// <value>The text.</value>
        public string Text { get; set; }

        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <value>Control type.</value>
        public override ControlTypes Type
        {
            // Links are informative, not input.
            get { return ControlTypes.None; }
        }
    }

    /// <summary>
    /// Defines options for hidden input control.
    /// </summary>
    [Serializable]
    public class ControlInputOptions : ControlOptions
    {
        /// <summary>
        /// Gets or sets the default value of input control.
        /// </summary>
        /// <value>The default value.</value>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <value>Control type.</value>
        public override ControlTypes Type
        {
            // Reported as input although described as hidden.
            get { return ControlTypes.Input; }
        }
    }

    /// <summary>
    /// Defines options for a table row.
    /// </summary>
    [Serializable]
    public class ControlTableRowOptions
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the values.
        /// </summary>
        /// <value>The values.</value>
        public List<string> Values
        {
            get { return m_listValues; }
            set { m_listValues = value; }
        }
        /// <summary>
        /// Starts as an empty list; the setter can replace it with null.
        /// </summary>
        private List<string> m_listValues = new List<string>();
    }

    /// <summary>
    /// Defines options for column in table (info+input).
    /// </summary>
    [Serializable]
    public class ControlTableColumnOptions : ControlOptions
    {
        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public int? Width { get; set; }

        /// <summary>
        /// Gets or sets the input control options.
        /// </summary>
        /// <value>The input control options.</value>
        public ControlOptions InputControlOptions { get; set; }

        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <value>Control type.</value>
        public override ControlTypes Type
        {
            // Columns themselves are not input; InputControlOptions carries any editor.
            get { return ControlTypes.None; }
        }

        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        /// <value>The tooltip.</value>
        public string Tooltip { get; set; }
    }

    /// <summary>
    /// Defines options for file upload control.
    /// </summary>
    [Serializable]
    public class ControlFileUploadOptions : ControlOptions
    {
        /// <summary>
        /// Gets or sets URL of an page that handles file uploading.
        /// </summary>
        /// <value>File upload URL.</value>
        public string UploadHandler { get; set; }

        /// <summary>
        /// Gets or sets text for file input controt (brosweb button).
        /// </summary>
        /// <value>The text.</value>
        public string BrowseText { get; set; }

        /// <summary>
        /// Gets or sets control watermark.
        /// </summary>
        /// <value>The watermark.</value>
        public string Watermark { get; set; }

        /// <summary>        
        /// Gets or sets name of the function that will be called immediately after uploaded.
        /// </summary>
        /// <value>Uploaded callback.</value>
        public string OnuploadedHandler { get; set; }

        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <value>Control type.</value>
        public override ControlTypes Type
        {
            // Reported as non-input, so it does not count as an input control.
            get { return ControlTypes.None; }
        }

        /// <summary>
        /// Gets or sets the request timeout.
        /// </summary>
        /// <value>The request timeout.</value>
        public Int32 RequestTimeout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [instant upload].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [instant upload]; otherwise, <c>false</c>.
        /// </value>
        public bool InstantUpload { get; set; }
    }

    /// <summary>
    /// Defines options for api key generator control.
    /// </summary>
    [Serializable]
    public class ControlApiKeyGeneratorOptions : ControlOptions
    {
        /// <summary>
        /// Gets or sets text for generate button.
        /// </summary>
        /// <value>The generate button text.</value>
        public string GenerateButtonText { get; set; }

        /// <summary>
        /// Gets or sets text for copy button.
        /// </summary>
        /// <value>The copy button text.</value>
        public string CopyButtonText { get; set; }

        /// <summary>
        /// Gets or sets control watermark.
        /// </summary>
        /// <value>The watermark.</value>
        public string Watermark { get; set; }

        /// <summary>
        /// Gets or sets the length of the key.
        /// </summary>
        /// <value>The length of the key.</value>
        public int KeyLength { get; set; }

        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <value>Control type.</value>
        public override ControlTypes Type
        {
            // Reported as non-input even though it produces a key.
            get { return ControlTypes.None; }
        }
    }

    /// <summary>
    /// Defines options for Table control.
    /// </summary>
    [Serializable]
    public class ControlTableOptions : ControlOptions
    {
        /// <summary>
        /// Gets or sets the list.
        /// </summary>
        /// <value>The list.</value>
        public List<ControlTableColumnOptions> Columns
        {
            get { return m_listColumns; }
            set { m_listColumns = value; }
        }
        private List<ControlTableColumnOptions> m_listColumns = new List<ControlTableColumnOptions>();

        /// <summary>
        /// Gets or sets the no items text.
        /// </summary>
        /// <value>The no items text.</value>
        public string NoItemsText { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [rows required].
        /// </summary>
        /// <value><c>true</c> if [rows required]; otherwise, <c>false</c>.</value>
        public bool RowsRequired { get; set; }

        /// <summary>
        /// Gets or sets the actions.
        /// </summary>
        /// <value>The actions.</value>
        public ControlTableOptionsActions Actions { get; set; }

        /// <summary>
        /// Gets or sets the type of the add.
        /// </summary>
        /// <value>The type of the add.</value>
        public ControlTableAddTypes AddType { get; set; }

        /// <summary>
        /// Gets or sets the add control watermark text.
        /// </summary>
        /// <value>The add control watermark text.</value>
        public string AddControlWatermarkText { get; set; }

        /// <summary>
        /// Gets or sets the add control no values watermark text.
        /// </summary>
        /// <value>The add control no values watermark text.</value>
        public string AddControlNoValuesWatermarkText { get; set; }

        /// <summary>
        /// Gets the control type.
        /// </summary>
        /// <value>Control type.</value>
        public override ControlTypes Type
        {
            // Unlike the column type, the table as a whole is reported as input.
            get { return ControlTypes.Input; }
        }

        /// <summary>
        /// Gets or sets the add values.
        /// </summary>
        /// <value>The add values.</value>
        public List<ListValue> AddValues { get; set; }
    }
}
