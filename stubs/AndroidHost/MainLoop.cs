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

        // Async void handlers (and async commands) running on this loop: the app is busy until they end.
        int operations;
        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        // Runs posted work until no handler is running and nothing has arrived for quietMs, or until maxMs. A handler that
        // awaits what no work will bring soon (a screen's result, given when that screen closes) holds it only for waitMs of quiet.
        public void RunUntilIdle(int quietMs = 300, int maxMs = 30000, int waitMs = 3000)
        {
            var started = Environment.TickCount64;
            var quietSince = started;
            while (Environment.TickCount64 - started < maxMs)
            {
                if (work.TryTake(out var action, quietMs)) { Run(action); quietSince = Environment.TickCount64; }
                else if (Volatile.Read(ref operations) <= 0 || Environment.TickCount64 - quietSince >= waitMs) return;
            }
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.Error.WriteLine($"[host] {e.GetType().Name}: {e.Message}"); if (Environment.GetEnvironmentVariable("TID_HOST_TRACE") != null) Console.Error.WriteLine(e.StackTrace); }
        }
    }
}
