using System;

namespace Evtaria.Web.WebRequestHandler
{

    /// <summary>
    /// Class that contains the signature of a provider license.
    /// </summary>
    [Serializable]
    public class ProviderLicenseSignature
    {
        /// <summary>
        /// All three values are plain strings; nothing here checks or parses the timestamp.
        /// </summary>
        public string LicenseName { get; set; }
        public string Signature { get; set; }
        public string Timestamp { get; set; }
    }
}
