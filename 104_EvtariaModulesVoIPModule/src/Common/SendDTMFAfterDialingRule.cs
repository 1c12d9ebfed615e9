/*
 * Named configuration rule whose regular expression selects the numbers that get a DTMF sequence
 * after dialing.
 */
namespace Evtaria.Modules.VoIPModule.Common
{
    public class SendDTMFAfterDialingRule
    {
        [ConfigurationParam]
        public string Name { get; set; }
        [ConfigurationParam]
        public string RegEx { get; set; }
        [ConfigurationParam]
        public string DTMFSequence { get; set; }
    }
}
