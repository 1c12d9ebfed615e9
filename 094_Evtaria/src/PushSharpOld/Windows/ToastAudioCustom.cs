using PushSharpOld;
using PushSharpOld.Windows;
using System;
using System.Xml.Linq;

namespace PushSharpOld.Windows
{
    /// <summary>
    /// Adds loop and silent options to the toast audio element and builds the audio XML node from
    /// them.
    /// </summary>
    public class ToastAudioCustom:ToastAudio
    {
        /// <summary>
        /// if set loops forever
        /// </summary>
        public bool Loop { get; set; }

        /// <summary>
        /// if set, device will be silent
        /// src should not be set in this case
        /// </summary>
        public bool Silent { get; set; }

        /// <summary>
        /// The src should be one of the following:
        /// ms-winsoundevent:Notification.Default 
        /// ms-winsoundevent:Notification.IM
        /// ms-winsoundevent:Notification.Mail 
        /// ms-winsoundevent:Notification.Reminder 
        /// ms-winsoundevent:Notification.SMS 
        /// </summary>
        public String Source { get; set; }
        public XElement GenerateXmlElement()
        {
            var audioEl = new XElement("audio");
            // Silent wins over the other settings: Loop and Source are ignored, and no src
            // attribute is written.
            if (Silent)
            {
                audioEl.Add(new XAttribute("silent", "true"));
            }
            else
            {
                if (Loop)
                {
                    audioEl.Add(new XAttribute("loop", "true"));
                }
                // When Source is null, LINQ to XML throws on a null attribute value, so a
                // non-silent sound needs a Source.
                audioEl.Add(new XAttribute("src", Source));
            }

            return audioEl;
        }
    }
    
}
