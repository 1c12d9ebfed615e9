/*
 * Three outcomes of a script signature check: not applicable, valid, invalid.
 */
using System.Security.Cryptography;

namespace Evtaria.Modules.ChannelHost.ChannelTypes.NodeJS
{
    public enum IntegrityStates
    {
        NotApplicable, Valid, Invalid
    }
}
