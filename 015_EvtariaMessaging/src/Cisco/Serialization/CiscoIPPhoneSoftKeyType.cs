namespace Evtaria.Messaging.Cisco.Serialization {
    using System.Xml.Serialization;

    // The soft key items of a menu. No code fills them, so the type has no members yet.
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CiscoIPPhoneSoftKeyType {
    }
}
