/*
 * Records the thread that registered a request and that request's cancellation token, so identical
 * requests waiting on it can tell whether it is still running and can collect its Response.
 */
using System.Threading;

namespace Evtaria.WebService.EAClientAPI.Mobile.Caching
{
    public class ApiRequestSynchInfo
    {
        public Thread RequestThread { get; }
        public CancellationToken CancellationToken { get; }
        public ApiResponseInfo Response { get; set; }

        public bool IsAlive => this.RequestThread?.IsAlive ?? false;
        public int ManagedThreadId => this.RequestThread?.ManagedThreadId ?? 0;
        public bool IsCancellationRequested => this.CancellationToken.IsCancellationRequested;

        public ApiRequestSynchInfo(CancellationToken cancellationToken)
        {
            // Captures the thread running the constructor, so IsAlive and ManagedThreadId describe
            // the registering request's thread.
            this.RequestThread = Thread.CurrentThread;
            this.CancellationToken = cancellationToken;
        }
    }
}
