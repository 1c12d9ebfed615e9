/*
 * Lists the authentication modes a caller can choose, including None.
 */
using System.Net.Http;

namespace Evtaria.Net.Authentication
{
    public enum AuthenticationModes
    {
        None,
        Adfs,
        Aad,
        IdentityServer
    }
}
