/*
 * Data contract for one attachment: content as a string, names, encoding, type and size, plus
 * existence and validity flags. IsValid is internal, so only code in this assembly sets it
 * directly.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.WebService.EAClientAPI.Models.Attachments
{
    [Serializable]
    [DataContract]
    public class Attachment
    {
        [DataMember]
        public string FileData { get; set; }

        [DataMember]
        public bool FileExists { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string OriginalFilename { get; set; }

        [DataMember]
        public string AttachmentEncoding { get; set; }

        [DataMember]
        public AttachmentType Type { get; set; }

        [DataMember]
        public long Size { get; set; }

        [DataMember]
        internal bool IsValid { get; set; }
    }
}
