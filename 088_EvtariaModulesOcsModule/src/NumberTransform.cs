/*
 * Holds one named regular-expression pattern and its replacement text, each marked as a
 * configuration parameter.
 */
namespace Evtaria.Modules.OcsModule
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
