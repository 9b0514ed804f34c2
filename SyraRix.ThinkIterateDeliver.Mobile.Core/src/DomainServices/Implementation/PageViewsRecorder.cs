/*
 * Builds a PageView record for a viewed entity and tags it with the device platform and the
 * current user's id. Any exception raised while the record is built is logged and not rethrown, so
 * the returned task completes normally.
 */
using System;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using Comments = SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Implementation
{
    public class PageViewsRecorder : IPageViewsRecorder
    {
        private readonly IMobileServiceClient _client;
        private readonly IDevice _device;
        private readonly IUserContext _userContext;
        private readonly IConnectivityService _connectivityService;

        public PageViewsRecorder(IMobileServiceClient client, 
                                 IDevice device, 
                                 IUserContext userContext,
                                 IConnectivityService connectivityService)
        {
            _client = client;
            _device = device;
            _userContext = userContext;
            _connectivityService = connectivityService;
        }
        
        /// <summary>
        /// phase may be null and is copied unchanged into PhaseId. entityId is passed through as a
        /// string.
        /// </summary>
        public async Task RecordPageView(string entityId, short? phase, PageType pageType)
        {
            try
            {
                var request = new PageView()
                {
                    EntityId = entityId,
                    PhaseId = phase
                }; 
                // Every OS value other than Android maps to PlatformType.IOS.
                request.PlatformType = _device.OS == OS.Android ? PlatformType.Android : PlatformType.IOS;
                request.UserId = _userContext.UID;
                request.PageType = pageType;
            }
            catch (Exception e)
            {
                Logger.LogError(e);
            }
        }
    }
}
