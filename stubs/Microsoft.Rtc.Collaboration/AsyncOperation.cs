// Stands in for UCMA's asynchronous operation results (Microsoft.Rtc.Collaboration): a Begin call
// runs its work on the thread pool and then calls the callback; the End call rethrows the failure.
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Rtc.Collaboration
{
    internal static class AsyncOperation
    {
        internal static IAsyncResult Begin(Action work, AsyncCallback userCallback, object state)
        {
            var completion = new TaskCompletionSource<object>(state);
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    work();
                    completion.SetResult(null);
                }
                catch (Exception ex)
                {
                    completion.SetException(ex);
                }

                if (userCallback != null)
                {
                    userCallback(completion.Task);
                }
            });
            return completion.Task;
        }

        internal static void End(IAsyncResult result)
        {
            var task = result as Task;
            if (task == null)
            {
                throw new ArgumentException("The result does not belong to this operation.", "result");
            }

            try
            {
                task.Wait();
            }
            catch (AggregateException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }
    }
}
