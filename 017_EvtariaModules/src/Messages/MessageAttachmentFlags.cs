using System;

namespace Evtaria.Modules.Messages
{
    /// <summary>
    /// The MessageAttachmentFlags enum provides flags for the MessageAttachment class.
    /// </summary>
    [Flags]
    public enum MessageAttachmentFlags
    {
        /// <summary>
        /// No flags.
        /// </summary>
        None = 0,

        /// <summary>
        /// If set, the attachment is the text alert.
        /// </summary>
        IsMessageBody = 1
    }
}
