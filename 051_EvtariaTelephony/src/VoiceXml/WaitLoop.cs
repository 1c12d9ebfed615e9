using System;
using System.Xml;
using System.Collections.Specialized;
using Evtaria.Common.Conversion;

namespace Evtaria.Telephony.VoiceXml
{
    /// <summary>
    /// Represents a wait loop, i.e. the definition of an audio announcement that will be played on user request.
    /// </summary>
    public class WaitLoop
    {
        /// <summary>
        /// The wait loop supports two formats, "Text" to play text, and "Audio" to play audio.
        /// </summary>
        public enum Formats
        {
            /// <summary>
            /// Text format.
            /// </summary>
            Text,

            /// <summary>
            /// Audio format.
            /// </summary>
            Audio
        }

        /// <summary>
        /// Construct a wait loop object.
        /// </summary>
        public WaitLoop()
        { }

        /// <summary>
        /// Defines the loop ID.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Specifies the autostart value, i.e. the wait loop will be started automatically.
        /// </summary>
        public bool AutoStart { get; set; }

        /// <summary>
        /// Defines how long the wait loop will pause before it will playback the next wait announcement.
        /// </summary>
        public int Break { get; set; }

        /// <summary>
        /// Specifies the wait loop formats, i.e. wether it will be a text or an audio file.
        /// </summary>
        public Formats Format { get; set; }

        /// <summary>
        /// Value of the wait loop. Can be a text message or a filename.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Defaults are reset first, so the parse can run again on the same object: no break, text
        /// format, autostart on.
        /// </summary>
        public void Parse(XmlNode node, ref NameValueCollection variableScope)
        {
            // To make sure and be compliant with the api documentation:
            this.Break = 0;
            this.Format = Formats.Text;
            this.AutoStart = true;

            if (node.Attributes["id"] != null)
            {
                this.ID = node.Attributes["id"].Value;
            }

            if (node.Attributes["autostart"] != null)
            {
                // Only "true" (in any case) or "1" counts as on. Any other value turns autostart
                // off.
                this.AutoStart = node.Attributes["autostart"].Value.Equals("true", StringComparison.CurrentCultureIgnoreCase)
                    || node.Attributes["autostart"].Value.Equals("1");
            }

            if (node.Attributes["break"] != null)
            {
                int nBreak;
                // Break is a whole number, e.g. break="500". Negative numbers are accepted as they
                // are.
                if (Int32.TryParse(node.Attributes["break"].Value, out nBreak))
                {
                    this.Break = nBreak;
                }
                else
                {
                    throw new VoiceXmlParseException("WaitLoop element has invalid break attribute value specified. E.g. to break for 500ms write break=\"500\".");
                }
            }

            if (node.Attributes["format"] != null)
            {
                Formats format;
                // Format names are matched without regard to case. Anything else fails the parse
                // instead of falling back to a default.
                if (EnumHelper.TryParseToEnum<Formats>(node.Attributes["format"].Value, out format, true))
                {
                    this.Format = format;
                }
                else
                {
                    throw new VoiceXmlParseException("WaitLoop element has invalid format attribute value specified. Use either \"Text\" or \"Audio\".");
                }
            }

            // get value from inner xml
            this.Value = node.InnerText;
        }
    }
    
}
