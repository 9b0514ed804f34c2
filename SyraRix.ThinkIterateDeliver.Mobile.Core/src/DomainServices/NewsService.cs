/*
 * Fetches news pages from the app service's "news" API. It remembers whether the server reported
 * more pages, so paging past the end returns an empty result without sending a request.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.News;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class NewsService : INewsService
    {
        private readonly IAppService _appService;
        /// <summary>
        /// HasNext from the last successful response; reset to true whenever a caller starts again
        /// at skip 0.
        /// </summary>
        private bool _hasNext;

        public NewsService(IAppService appService)
        {
            _appService = appService;
        }

        public async Task<VirtualizationResult<NewsDetails>> GetNews(int skip = 0, int take = 10, bool refresh = false)
        {
            if (skip == 0)
            {
                _hasNext = true;
            }

            // Example: the first page at skip 0 returns HasNext false, so a following call with
            // skip 10 gets an empty list without contacting the server, unless refresh is set.
            if (!_hasNext && !refresh)
            {
                return new ContinuationVirtualizationResult<NewsDetails>()
                {
                    Items = new System.Collections.Generic.List<NewsDetails>()
                };
            }
            try
            {
                var pagingModel = new PagingModel
                {
                    Take = take,
                    Skip = skip
                };

                if (refresh)
                {
                    // A refresh always reloads the first page, whatever skip was passed.
                    pagingModel.Skip = 0;
                }

                var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<PagingModel, VirtualizationResult<NewsDetails>>("news", pagingModel, HttpMethod.Post);
                _hasNext = result.HasNext;

                return result;
            }
            catch (Exception ex)
            {
                Logger.LogError("Failed to load news: ", ex);
                // On failure _hasNext keeps its previous value and the caller gets an empty result
                // object.
                return new VirtualizationResult<NewsDetails>();
            }
        }
    }
}
