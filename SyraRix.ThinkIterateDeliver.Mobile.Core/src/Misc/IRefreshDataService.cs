/*
 * Tracks refresh times per data id, so callers can check staleness against an age in minutes, then
 * record or reset that time.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public interface IRefreshDataService
    {
        bool ShouldUpdateNews { get; set; }

        void RefreshData();

        bool ShouldRefreshDataFromServer(string dataId, double ageToBeValidInMinutes = 0);

        void UpdateRefreshTime(string dataId);

        void ResetLastUpdateTime(string dataId);

        event Action OnSystemWakeUp;
    }
}
