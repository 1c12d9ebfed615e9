/*
 * Serializable parameter of a remote action. Its IsDefinite and IsRequired properties are views
 * over single bits of the Options flags value rather than stored fields.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.RemoteActions
{
    [Serializable]
    [KnownType(typeof(RemoteActionParameterDefinition))]
    [DataContract]
    public class RemoteActionParameter : IRemoteActionParameter
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public IRemoteActionParameterDefinition Definition { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string DefaultValue { get; set; }

        [DataMember]
        public string[] Values { get; set; }

        [DataMember]
        public RemoteParameterOptions Options { get; set; }

        /// <summary>
        /// Has no DataMember attribute of its own, because its state travels inside Options;
        /// setting it before serializing keeps the bit.
        /// </summary>
        public bool IsDefinite
        {
            get
            {
                return (Options & RemoteParameterOptions.Definite) == RemoteParameterOptions.Definite;
            }
            set
            {
                // True ORs the bit in and false clears it with AND NOT, leaving every other bit
                // untouched; e.g. Options = Required, then IsDefinite = true gives Required |
                // Definite.
                if (value == true)
                    Options |= RemoteParameterOptions.Definite;
                else
                    Options &= ~RemoteParameterOptions.Definite;
            }
        }

        public bool IsRequired
        {
            get
            {
                return (Options & RemoteParameterOptions.Required) == RemoteParameterOptions.Required;
            }
            set
            {
                if (value == true)
                    Options |= RemoteParameterOptions.Required;
                else
                    Options &= ~RemoteParameterOptions.Required;
            }
        }
    }
}
