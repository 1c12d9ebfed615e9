/*
 * Maps a regular expression to a VoiceXML file; the loaded VoiceXml text is not a configuration
 * parameter.
 */
namespace Evtaria.Modules.VoIPModule.Common
{
    public class VoiceXmlMapping
    {
        [ConfigurationParam]
        public string RegEx { get; set; }
        [ConfigurationParam]
        public string VoiceXmlFile { get; set; }
        public string VoiceXml { get; set; }
    }
}
