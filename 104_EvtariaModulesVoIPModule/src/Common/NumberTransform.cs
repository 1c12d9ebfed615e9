/*
 * Named configuration rule holding a regular expression and its replacement, used to rewrite
 * numbers.
 */
namespace Evtaria.Modules.VoIPModule.Common
{
    public class NumberTransform
    {
        [ConfigurationParam]
        public string Name { get; set; }
        [ConfigurationParam]
        public string RegEx { get; set; }
        [ConfigurationParam]
        public string Replacement { get; set; }
    }
}
