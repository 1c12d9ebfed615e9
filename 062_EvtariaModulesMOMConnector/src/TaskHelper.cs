using System;
using System.Threading.Tasks;

namespace Evtaria.Modules.MOMConnector
{
    /// <summary>
    /// Waits for SDK calls that may hang when the server does not answer.
    /// </summary>
    public static class TaskHelper
    {
        /// <summary>
        /// A task that ends as the given task ends, or fails with a TimeoutException once
        /// nMilliseconds have passed first.
        /// </summary>
        public static Task TimeoutAfter(Task task, int nMilliseconds)
        {
            return Task.WhenAny(task, Task.Delay(nMilliseconds)).ContinueWith(first =>
            {
                if (first.Result != task)
                    throw new TimeoutException(string.Format("The operation did not end within {0} ms.", nMilliseconds));
                task.Wait();
            });
        }
    }
}
