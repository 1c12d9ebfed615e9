/*
 * Serializable callout definition. Its flags are stored as a raw int in Options and exposed as a
 * typed enum through the CalloutOptions property, which is not serialized.
 */
using Evtaria.Common.Conversion;
using System;
using System.Runtime.Serialization;


namespace Evtaria.Models.Callouts
{
    [Serializable]
    [DataContract]
    public class CalloutInfo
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
        /// Not a DataMember and has no backing field. Each read recomputes it from Options through
        /// EnumHelper.ParseToEnum, passing CalloutOptions.None as the default argument.
        /// </summary>
        public CalloutOptions CalloutOptions
        {
            get { return EnumHelper.ParseToEnum(Options, CalloutOptions.None); }
        }

        [DataMember]
        public int? OwnerID { get; set; }
    }
}
