/*
 * Caches statistics objects in the Azure Mobile Apps offline store and reads them back by an id
 * derived from a date range. Writes go to a table named after the statistics type. Both the store
 * and the app service are resolved from the MvvmCross container on each access, not taken from the
 * constructor argument.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using MvvmCross;
using Newtonsoft.Json.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
	public class StatisticsCacheService: IStatisticsCacheService
	{
		private IMobileServiceLocalStore _store => Mvx.IoCProvider.Resolve<IAppService>().GetCorrespondingServiceClient().SyncContext.Store;
		private IAppService _appService => Mvx.IoCProvider.Resolve<IAppService>();

		public StatisticsCacheService(IAppService appService)
		{
		}

		public Task SaveStatisticsToCache<T>(IEnumerable<T> statistics) where T : StatisticsBase
		{
			var statistincsAsJObject = new List<JObject>();
			foreach (var item in statistics)
			{
				// Each item is converted to a JObject because the local store works with JSON
				// records.
				var jObj = JObject.FromObject(item);
				statistincsAsJObject.Add(jObj);
			}
			// The table name is the type's simple name, so T must match a table defined in the
			// store.
			string nameOfTable = typeof(T).Name;
			return _store.UpsertAsync(nameOfTable, statistincsAsJObject, false);
		}

		public async Task<T> GetStatisticsFromCache<T, U>(U dateRange) where T : StatisticsBase where U : DateRange
		{
			string id = dateRange.GenerateUniqueId();
			// The date range produces the row id. FirstOrDefault makes the result null when no
			// cached row has that id.
			return (await _appService.GetCorrespondingServiceClient().GetSyncTable<T>().Where(x => x.Id == id).ToEnumerableAsync()).FirstOrDefault();
		}
	}
}
