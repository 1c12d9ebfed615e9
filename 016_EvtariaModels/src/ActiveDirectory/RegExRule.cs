/*
 * Holds a named regular expression and its replacement text as plain strings; nothing here
 * compiles or checks the pattern.
 */
using System;
using System.Runtime.Serialization;

namespace Evtaria.Models.ActiveDirectory
{
    [Serializable()]
	[DataContract]
    public class RegExRule
    {
        [DataMember()]
        public string RuleName { get; set; }
        [DataMember()]
        public string RegularExpression { get; set; }
        [DataMember()]
        public string Replacement { get; set; }
    }
}
