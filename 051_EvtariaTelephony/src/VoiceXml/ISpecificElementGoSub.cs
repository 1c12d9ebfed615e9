/*
 * Implementers expose a read-only To string; nothing shown here reads it.
 */
namespace Evtaria.Telephony.VoiceXml
{
    public interface ISpecificElementGoSub
    {
        string To { get; }
    }
}
