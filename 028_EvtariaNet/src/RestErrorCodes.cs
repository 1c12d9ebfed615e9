/*
 * Numbers REST error codes starting at 1, so no member has the value 0.
 */
namespace Evtaria.Net
{
    public enum RestErrorCodes
    {
        Timeout=1
    }
}
