/*
 * Serializable device record with an optional ID and a required address, each limited to 255
 * characters by data-annotation validation.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Evtaria.WebService.EAClientAPI.Models
{
    [Serializable]
    [DataContract]
    public class Device
    {
        #region Properties

        [DataMember]
        [StringLength(255)]
        public string DeviceID { get; set; }
        [DataMember]
        [Required]
        [StringLength(255)]
        public string DeviceAddress { get; set; }
        #endregion Properties
    }
}
