/*
 * Serializable key/value pair with an integer option. The object-taking constructor stores the
 * value's ToString text, or an empty string for null, and then defers to the string constructor.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Evtaria.WebService.EAClientAPI.Models
{
    [Serializable]
    [DataContract]
    public class KeyValue
    {
        [DataMember]
        [Required]
        public string Key { get; set; }

        [DataMember]
        [Required]
        public string Value { get; set; }

        [DataMember()]
        public int Option { get; set; }

        public KeyValue() { }

        public KeyValue(string strKey, object objValue, int nOption)
            : this(strKey, objValue != null ? objValue.ToString() : string.Empty, nOption) { }

        public KeyValue(string strKey, string strValue, int nOption)
        {
            Key = strKey;
            Value = strValue;
            Option = nOption;
        }
    }
}
