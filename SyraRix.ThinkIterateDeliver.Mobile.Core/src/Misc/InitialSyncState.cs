/*
 * Counts the completed operations of a sync run and reports progress and the outcome through
 * events. A caller sets CountOfOperations and IsBusy, then calls UpdateProgress once per finished
 * operation. Reaching the count flags a refresh, clears IsBusy and raises OnSyncCompleted.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public class InitialSyncState
    {
        private int operationsCompleted;
        public int CountOfOperations;
        public float LoadingProgress;
        public bool RefreshNeeded;
        public bool IsBusy;
        public DateTime LastRefreshTime;

        public event Action<float> SyncProgressChanged;
        public event Action OnSyncCompleted;
        public event Action OnSyncFailed;

        public void UpdateProgress()
        {
            if (!IsBusy) return;
            operationsCompleted++;
            if (SyncProgressChanged != null && CountOfOperations != 0)
            {
                // Example: with four operations, the third call gives 0.75. Progress is only
                // recomputed while a progress handler is subscribed.
                LoadingProgress = 1f / CountOfOperations * operationsCompleted;
                SyncProgressChanged.Invoke(LoadingProgress);
            }
            if (operationsCompleted == CountOfOperations && CountOfOperations != 0)
            {
                RefreshNeeded = true;
                IsBusy = false;
                OnSyncCompleted?.Invoke();
            }
        }

        /// <summary>
        /// Also zeroes CountOfOperations, so it must be set again before the next run, or that run
        /// never completes.
        /// </summary>
        public void RefreshProgress()
        {
            LoadingProgress = 0;
            operationsCompleted = 0;
            CountOfOperations = 0;
            SyncProgressChanged?.Invoke(LoadingProgress);
        }

        public void SyncFailed()
        {
            IsBusy = false;
            OnSyncFailed?.Invoke();
        }
    }
}
