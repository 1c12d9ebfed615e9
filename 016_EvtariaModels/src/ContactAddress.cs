/*
 * Serializable data-contract record of one contact point, with validation attributes on each of
 * its four strings.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;


namespace Evtaria.Models
{
    [DataContract, Serializable]
    public class ContactAddress
    {
        /// <summary>
        /// Only MediaType is marked Required; every string here is capped at 255 characters.
        /// </summary>
        [DataMember, Required, StringLength(255)]
        public string MediaType { get; set; }
        [DataMember, StringLength(255)]
        public string Site { get; set; }
        [DataMember, StringLength(255)]
        public string Device { get; set; }
        [DataMember, StringLength(255)]
        public string Address { get; set; }
    }
}
