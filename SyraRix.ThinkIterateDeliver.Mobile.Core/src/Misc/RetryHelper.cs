using System;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public static class RetryHelper
    {
        /// <summary>
        /// Runs the operation up to <paramref name="times"/> times, waiting <paramref name="delay"/>
        /// after each failure of type TException; the last failure is rethrown. Other exceptions
        /// are not retried.
        /// </summary>
        public static async Task RetryOnExceptionAsync<TException>(int times, TimeSpan delay, Func<Task> operation)
            where TException : Exception
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    await operation();
                    return;
                }
                catch (TException ex) when (attempt < times)
                {
                    Logger.Log($"Attempt {attempt} of {times} failed: {ex.Message}");
                    await Task.Delay(delay);
                }
            }
        }
    }
}
