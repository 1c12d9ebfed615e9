/*
 * Describes one action parameter a client can fill in. FromRemoteActionParameter builds it from a
 * stored remote action parameter by copying its fields and turning the semicolon-separated value
 * string into an array.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Evtaria.DataAccess.EA.Database;
using Evtaria.Models.RemoteActions;

namespace Evtaria.WebService.EAClientAPI.Models.RemoteActions.Legacy
{
    [Serializable]
    [DataContract]
    public class ExecutableActionParameter
    {
        [DataMember]
        public int ID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public RemoteParameterTypes Type { get; set; }

        [DataMember]
        public string DisplayName { get; set; }

        [DataMember]
        public string DefaultValue { get; set; }

        /// <summary>
        /// The stored Values string split on ';'.
        /// </summary>
        [DataMember]
        public string[] Values { get; set; }

        /// <summary>
        /// Copied from the stored parameter; ExecutableAction only exposes parameters where this is
        /// false.
        /// </summary>
        [DataMember]
        public bool IsDefinite { get; set; }

        [DataMember]
        public bool IsRequired { get; set; }

        [DataMember]
        public RemoteParameterOptions Options { get; set; }

        /// <summary>
        /// Creates the executable action parameter object from a remote action parameter object.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <returns></returns>
        internal static ExecutableActionParameter FromRemoteActionParameter(Evtaria.DataAccess.EA.Database.RemoteActionParameter param)
        {
            ExecutableActionParameter parameter = new ExecutableActionParameter();

            parameter.ID = param.ID;
            parameter.Name = param.Name;
            parameter.DisplayName = param.DisplayName;
            parameter.DefaultValue = param.DefaultValue;
            // For example "a;;b;" gives ["a", "b"], and null gives an empty array, so this factory
            // never leaves Values null.
            parameter.Values = param.Values != null ? param.Values.Split (new char [] { ';' }, StringSplitOptions.RemoveEmptyEntries) : new string [] { };
            parameter.IsDefinite = param.IsDefinite;
            parameter.IsRequired = param.IsRequired;
            parameter.Options = param.ParameterOptions;

            return parameter;
        }
    }
}
