using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.OMS
{
    /// <summary>
    /// A result text tagged with an optional culture code.
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class StatusDescription
    {
        /// <summary>
        /// Looks like "en-us". Can be null, then there is no culture relation for that text.
        /// </summary>
        [DataMember()]
        public string CultureCode { get; set; }

        [DataMember()]
        public string Description { get; set; }
    }
}
