/*
 * Runs a delegate on the thread pool through Task.Run and blocks the caller until it finishes or,
 * in the timeout overloads, until the timeout passes. A timeout does not stop the task, which
 * keeps running. Exceptions from the delegate surface as AggregateException from Wait or Result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evtaria.Common.Helper
{
    public static class AsyncHelper
    {
        public static bool RunAsyncAndWait<T>(TimeSpan timeout, Func<T> func, out T result, CancellationToken cancellationToken = default)
        {
            var task = Task.Run(func, cancellationToken);
            if (task.Wait(timeout))
            {
                result = task.Result;
                return true;
            }
            result = default;
            return false;
        }

        public static bool RunAsyncAndWait(Action action, TimeSpan timeout, CancellationToken cancellationToken = default)
        {
            return Task.Run(action, cancellationToken).Wait(timeout);
        }

        public static T RunAsyncAndWait<T>(Func<Task<T>> func, CancellationToken cancellationToken = default)
        {
            // Task.Run unwraps the returned Task<T>, so Result waits for the asynchronous work
            // itself and not just for its start.
            return Task.Run(func, cancellationToken).Result;
        }

        public static void RunAsyncAndWait(Action action, CancellationToken cancellationToken = default)
        {
            Task.Run(action, cancellationToken).Wait();
        }
    }
}
