/*
 * Serializable data-contract record of a callout, where the options travel as the raw integer
 * Options and are read back as the typed CalloutOptions value.
 */
using System;
using System.Runtime.Serialization;
using Evtaria.Common.Conversion;

namespace Evtaria.Models.Callouts
{
    [DataContract, Serializable]
    public class Callout
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int EventProviderId { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Name { get; set; }
 
        [DataMember]
        public string MessageText { get; set; }

        [DataMember]
        public int Options { get; set; }

        /// <summary>
        /// This property carries no DataMember attribute, so serialization leaves it out. It has no
        /// setter and is rebuilt from Options on every read, so set Options to change it.
        /// </summary>
        public CalloutOptions CalloutOptions
        {
            get { return EnumHelper.ParseToEnum(Options, CalloutOptions.None); }
        }

        [DataMember]
        public int? OwnerID { get; set; }
       
    }
}
