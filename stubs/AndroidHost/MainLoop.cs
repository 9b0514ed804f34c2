// Stand-in for the device's main (UI) thread: one loop on which the app's callbacks and awaits run, pumped until the app is idle.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace AndroidHost
{
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly int threadId = Environment.CurrentManagedThreadId;

        public bool IsMainThread => Environment.CurrentManagedThreadId == threadId;

        public override void Post(SendOrPostCallback d, object state) => work.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread) d(state);
            else { using var done = new ManualResetEventSlim(); work.Add(() => { try { d(state); } finally { done.Set(); } }); done.Wait(); }
        }

        public void Post(Action action) => work.Add(action);

        // Runs posted work until nothing has arrived for quietMs (the app's network calls answer on loopback), or until maxMs.
        public void RunUntilIdle(int quietMs = 400, int maxMs = 20000)
        {
            var started = Environment.TickCount64;
            while (Environment.TickCount64 - started < maxMs)
            {
                if (!work.TryTake(out var action, quietMs)) return;
                Run(action);
            }
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.Error.WriteLine($"[host] {e.GetType().Name}: {e.Message}"); if (Environment.GetEnvironmentVariable("TID_HOST_TRACE") != null) Console.Error.WriteLine(e.StackTrace); }
        }
    }
}
