/*
 * Holds one policy address: an optional address type, the address text, and a composed flag with
 * prefix, parameter and suffix parts.
 */
using System.Xml.Serialization;
using System.Web.UI;

namespace Evtaria.Web.UI
{
    public class PolicyAddress
    {
        public PolicyAddressTypes? AddressType { get; set; }
        public string Address { get; set; }
        public bool IsComposed { get; set; }
        public string Prefix { get; set; }
        public string Parameter { get; set; }
        public string Suffix { get; set; }
    }
}
