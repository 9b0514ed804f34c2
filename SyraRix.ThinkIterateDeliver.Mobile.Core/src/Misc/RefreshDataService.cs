/*
 * Decides whether data cached under a string key is stale, using the per-key last-update times in
 * ISettings.DataUpdateState. ShouldRefreshDataFromServer reads them, UpdateRefreshTime stamps a
 * key with the current time, and ResetLastUpdateTime forgets a key. RefreshData raises
 * OnSystemWakeUp and sets ShouldUpdateNews for listeners.
 */
using System;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
	public class RefreshDataService : IRefreshDataService
	{
		private const double DefaultTimeIntervalInMinutes = 1.0;
		private const double TimeIntervalInMinutes120 = 120.0;
		private const double TimeIntervalInMinutes720 = 720.0;

		private readonly ISettings _settings;
		private readonly IConnectivityService _connectivityService;

        public bool ShouldUpdateNews { get; set; }

        public event Action OnSystemWakeUp;

        public RefreshDataService(ISettings settings, IConnectivityService connectivityService)
		{
			_settings = settings;
			_connectivityService = connectivityService;
		}

        public void RefreshData()
        {
            this.ShouldUpdateNews = true;
            this.OnSystemWakeUp?.Invoke();
        }

        /// <summary>
        /// Offline always means no refresh. Online, a missing map or an unknown key means refresh;
        /// otherwise the time since the stored entry decides.
        /// </summary>
        public bool ShouldRefreshDataFromServer(string dataId, double ageToBeValidInMinutes)
		{
			if(!_connectivityService.IsConnectedToInternet)
			{
				return false;
			}
			if (_settings.DataUpdateState != null)
			{
				if (_settings.DataUpdateState.ContainsKey(dataId))
				{
					DateTime lastUpdateTime = _settings.DataUpdateState[dataId];
                    var ageInMinutes = (DateTime.Now - lastUpdateTime);
					return NeedsRefresh(dataId, ageInMinutes.TotalMinutes, ageToBeValidInMinutes);
				}
				else
				{
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// A positive ageToBeValidInMinutes overrides the key rules. Example with it at zero:
		/// "#challenges#" at 130 minutes gives 130 &gt; 120, so true; a "#user#" key at 130 minutes
		/// gives false; any other key is stale after one minute.
		/// </summary>
		private bool NeedsRefresh(string dataKey, double ageInMinutes, double ageToBeValidInMinutes)
		{
			if (ageToBeValidInMinutes > 0)
			{
				return ageInMinutes > ageToBeValidInMinutes;
			}

			if(dataKey.Equals("#challenges#"))
			{
				return ageInMinutes > TimeIntervalInMinutes120;
			}

			if (dataKey.StartsWith("#user#", StringComparison.Ordinal))
			{
				return ageInMinutes > TimeIntervalInMinutes720;
			}

			return ageInMinutes > DefaultTimeIntervalInMinutes;
		}

		public void UpdateRefreshTime(string dataKey)
		{
			// Builds a copy and assigns it back, so the change goes through the DataUpdateState
			// setter rather than altering the dictionary the getter returned.
			var updates = new Dictionary<string, DateTime>(_settings.DataUpdateState);
			if (updates.ContainsKey(dataKey))
			{
				updates[dataKey] = DateTime.Now;
			}
			else
			{
				updates.Add(dataKey, DateTime.Now);
			}
			_settings.DataUpdateState = updates;
		}

		public void ResetLastUpdateTime(string dataKey)
		{
			// Once the key is removed, the next online check for it returns true.
			var updates = new Dictionary<string, DateTime>(_settings.DataUpdateState);
			if (updates.ContainsKey(dataKey))
			{
				updates.Remove(dataKey);
			}
			_settings.DataUpdateState = updates;
		}
	}
}
