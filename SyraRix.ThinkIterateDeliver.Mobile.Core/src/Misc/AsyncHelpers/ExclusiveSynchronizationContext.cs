/*
 * A single-thread synchronization context for AsyncHelpers.RunSync: posted callbacks are queued
 * and run one by one on the thread that runs BeginMessageLoop, until EndMessageLoop is posted.
 * An exception stored in InnerException is rethrown when the loop ends.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc.AsyncHelpers
{
    public class ExclusiveSynchronizationContext : SynchronizationContext
    {
        private readonly BlockingCollection<Tuple<SendOrPostCallback, object>> _items =
            new BlockingCollection<Tuple<SendOrPostCallback, object>>();
        private bool _done;

        public Exception InnerException { get; set; }

        public override void Send(SendOrPostCallback d, object state)
        {
            throw new NotSupportedException("We cannot send to our same thread");
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _items.Add(Tuple.Create(d, state));
        }

        public void EndMessageLoop()
        {
            Post(_ => _done = true, null);
        }

        public void BeginMessageLoop()
        {
            while (!_done)
            {
                var item = _items.Take();
                item.Item1(item.Item2);
                if (InnerException != null)
                {
                    ExceptionDispatchInfo.Capture(InnerException).Throw();
                }
            }
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
