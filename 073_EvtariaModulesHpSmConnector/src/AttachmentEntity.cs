/*
 * Serializable data holder for one attachment's fields: link, content id, action, name, type,
 * length, charset and attachment type, with a flag beside the length; it has no behaviour.
 */
using System;

namespace Evtaria.Modules.HpSmConnector
{
    [Serializable]
    public class AttachmentEntity
    {
        public string Href { get; set; }
        public string ContentId { get; set; }
        public string Action { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int Len { get; set; }
        public bool LenFieldSpecified { get; set; }
        public string Charset { get; set; }
        public string AttachmentType { get; set; }
    }
}
