/*
 * Runs an asynchronous delegate to completion from synchronous code. It installs an
 * ExclusiveSynchronizationContext on the calling thread, posts a wrapper around the delegate to
 * it, runs its message loop, and then restores the previous context.
 */
using System;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.AsyncHelpers
{
    public static class AsyncHelpers
    {
        public static void RunSync(Func<Task> task)
        {
            var oldContext = System.Threading.SynchronizationContext.Current;
            var synch = new ExclusiveSynchronizationContext();
            System.Threading.SynchronizationContext.SetSynchronizationContext(synch);
            // The wrapper always calls EndMessageLoop in finally, so the loop is told to stop on
            // success and on failure. A failure is stored in InnerException before it is rethrown.
            synch.Post(async _ =>
            {
                try
                {
                    await task();
                }
                catch (Exception e)
                {
                    synch.InnerException = e;
                    throw;
                }
                finally
                {
                    synch.EndMessageLoop();
                }
            }, null);
            // Entered only after the wrapper has been posted. The old context is restored once
            // this returns.
            synch.BeginMessageLoop();

            System.Threading.SynchronizationContext.SetSynchronizationContext(oldContext);
        }

        public static T RunSync<T>(Func<Task<T>> task)
        {
            var oldContext = System.Threading.SynchronizationContext.Current;
            var synch = new ExclusiveSynchronizationContext();
            System.Threading.SynchronizationContext.SetSynchronizationContext(synch);
            // Assigned inside the posted lambda and returned after the loop. It stays default(T)
            // if the delegate throws.
            T ret = default(T);
            synch.Post(async _ =>
            {
                try
                {
                    ret = await task();
                }
                catch (Exception e)
                {
                    synch.InnerException = e;
                    throw;
                }
                finally
                {
                    synch.EndMessageLoop();
                }
            }, null);
            synch.BeginMessageLoop();
            System.Threading.SynchronizationContext.SetSynchronizationContext(oldContext);
            return ret;
        }
    }
}
