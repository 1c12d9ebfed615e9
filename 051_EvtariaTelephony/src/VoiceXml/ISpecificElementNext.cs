/*
 * Interpret starts at the Next value of the first element implementing this.
 */
namespace Evtaria.Telephony.VoiceXml
{
    public interface ISpecificElementNext
    {
        string Next { get; }
    }
}
