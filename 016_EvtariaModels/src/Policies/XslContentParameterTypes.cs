/*
 * Kinds of substring operation for a content parameter: None = 0, then 1 to 4 by position.
 */
using System.Runtime.Serialization;

namespace Evtaria.Models.Policies
{
    public enum XslContentParameterTypes
    {
        [EnumMember]
        None = 0,

        [EnumMember]
        SubstringBefore,

        [EnumMember]
        SubstringAfter,

        [EnumMember]
        Substring,

        [EnumMember]
        SubstringBetween,
    }
}
