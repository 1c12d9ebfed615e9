/*
 * Contract for authentication providers: produce a header value, refresh credentials, apply them
 * to an HttpClient, and state an attempt cap.
 */
using System.Threading.Tasks;

namespace Evtaria.Net.Authentication
{
    public interface IAuthenticationProvider
    {
        int MaxAuthenticationAttempts { get; }

        Task<string> GetAuthorizationHeader();

        Task<bool> RefreshAuthenticationResources();

        Task<bool> SetAuthorization(System.Net.Http.HttpClient client);
    }

}
