/*
 * Describes one form field for the web UI: a name and value plus a label, tooltip, control type
 * name, control options and an optional dependent field. Setting Value also copies it into
 * Options, keeping the two in step. The show format falls back to ShowInHex until it is set
 * explicitly.
 */
using static Evtaria.Configuration.Items.WebShowFormat;
using System;

namespace Evtaria.Web.UI.Modules
{
    [Serializable]
    public class Field : FieldNameValue
    {
        /// <summary>
        /// Nullable so that "never set" can be told apart from an explicit value; the getter maps
        /// null to ShowInHex.
        /// </summary>
        private ShowFormats? m_showFormat;

        public override string Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // Options is written before the base value. If Options is null, as after the
                // parameterless constructor, the setter throws before base.Value changes.
                Options.Value = value;
                base.Value = value;
            }
        }
        /// <summary>
        /// Excluded from JavaScript serialization.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        public bool NonTransmittable { get; set; }
        public string Label { get; set; }
        public string Tooltip { get; set; }
        public string Control { get; set; }
        public ControlOptions Options { get; set; }
        public string DependentField { get; set; }
        public ShowFormats ShowFormat
        {
            get
            {
                if (!m_showFormat.HasValue)
                {
                    return Evtaria.Configuration.Items.WebShowFormat.ShowFormats.ShowInHex;
                }
                    
                return m_showFormat.Value;
            }
            set
            {
                m_showFormat = value;
            }
        }
        
        public FieldShowFormat[] ShowFormats { get; set; }

        public Field()
        {

        }
        /// <summary>
        /// Control is taken from options.TypeName, so options must not be null. Value is not set
        /// here.
        /// </summary>
        public Field(string strName, string strLabel, ControlOptions options)
        {
            Name = strName;
            Control = options.TypeName;
            Label = strLabel;
            Options = options;
        }
        public override string ToString()
        {
            // A null Value is printed as the text "null", e.g. "port - null (TextBox)".
            return string.Format("{0} - {1} ({2})", Name, Value == null ? "null" : Value, Control);
        }
    }
}
