using System.Collections.Generic;
using System.Linq;
using Evtaria.Common;

namespace Evtaria.Modules.ADSynchronizer.Models
{
    /// <summary>
    /// Configuration form of a text-rewrite rule. It is converted to and from the directory model
    /// one field at a time, so adding a field means updating both converters.
    /// </summary>
    public class RegExRule
    {
        /// <summary>
        /// Gets or sets the name of the rule.
        /// </summary>
        /// <value>The name of the rule.</value>
        [ConfigurationParam]
        public string RuleName { get; set; }
        /// <summary>
        /// Gets or sets the regular expression.
        /// </summary>
        /// <value>The regular expression.</value>
        [ConfigurationParam]
        public string RegularExpression { get; set; }
        /// <summary>
        /// Gets or sets the replacement.
        /// </summary>
        /// <value>The replacement.</value>
        [ConfigurationParam]
        public string Replacement { get; set; }

        /// <summary>
        /// Converts <see cref="Evtaria.Models.ActiveDirectory.RegExRule"/> objects to the array of <see cref="RegExRule"/>.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <returns></returns>
        public static RegExRule[] ToRegExRules(IEnumerable<Evtaria.Models.ActiveDirectory.RegExRule> rules)
        {
            // Unlike the Credentials converters, a null input returns null here, so callers must
            // check for null.
            if (rules == null)
            {
                return null;
            }
            var result = new List<RegExRule>();

            // Null elements are not skipped; a null rule in the input throws a
            // NullReferenceException.
            foreach (var rule in rules)
            {
                result.Add(new RegExRule()
                {
                    RegularExpression = rule.RegularExpression,
                    Replacement = rule.Replacement,
                    RuleName = rule.RuleName
                });
            }
            return result.ToArray();
        }

        /// <summary>
        /// Converts RegExRule array to the array of <see cref="Evtaria.Models.ActiveDirectory.RegExRule"/>.
        /// </summary>
        /// <param name="rules">The rules.</param>
        /// <returns></returns>
        public static List<Evtaria.Models.ActiveDirectory.RegExRule> ToActiveDirectoryRegExRules(RegExRule[] rules)
        {
            // A null input returns null to mirror ToRegExRules, so a null rule set survives a
            // round trip as null.
            if (rules == null)
            {
                return null;
            }
            var result = new List<Evtaria.Models.ActiveDirectory.RegExRule>();

            // Null elements are not filtered and throw when their properties are read. Rule order
            // is preserved, which matters if the rules are applied in sequence.
            foreach (var rule in rules)
            {
                result.Add(new Evtaria.Models.ActiveDirectory.RegExRule()
                {
                    RegularExpression = rule.RegularExpression,
                    Replacement = rule.Replacement,
                    RuleName = rule.RuleName
                });
            }
            return result;
        }
    }
}
