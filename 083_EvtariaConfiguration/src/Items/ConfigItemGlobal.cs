/*
 * Adds a current value to a parameter and keeps it next to the value it was loaded with, so
 * Modified can report edits; it also holds a free-form settings dictionary.
 */
using System;
using System.Collections.Generic;

namespace Evtaria.Configuration.Items
{
    [Serializable]
    public partial class ConfigItemGlobal : ConfigItemBase, IConfigItemMeta, IConfigItemGlobal
    {
        /// <summary>
        /// Serialization skips this dictionary and field initializers do not run on
        /// deserialization, so Settings can be null on a deserialized copy.
        /// </summary>
        [NonSerialized]
        protected Dictionary<string, object> m_settings = new Dictionary<string, object>();

        public object Parent { get; set; }
        public object AssociatedObject { get; set; }


        public bool Modified
        {
            get { return Value != OriginalValue; }
        }

        public bool TrimValue { get; set; }

        /// <summary>
        /// Returns the current ConfigParam value.
        /// </summary>
        public string Value
        {
            get; set;
        }

        public string OriginalValue { get; private set; }

        public Dictionary<string, object> Settings
        {
            get
            {
                return m_settings;
            }
        }

        /// <summary>
        /// Sets both values together, which makes Modified false until Value changes again.
        /// </summary>
        public void SetInitialValue(string strValue)
        {
            Value = strValue;
            OriginalValue = strValue;
        }
    }
}
