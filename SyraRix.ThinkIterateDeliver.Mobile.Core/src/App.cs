/*
 * Fills the MvvmCross IoC container with the app's services when the framework calls Initialize,
 * then registers a custom start object that decides the first navigation. Registrations use four
 * lifetimes: RegisterType builds a new instance on every resolve;
 * LazyConstructAndRegisterSingleton and RegisterSingleton with a factory build one instance on
 * first resolve; ConstructAndRegisterSingleton and RegisterSingleton with an object create the
 * instance at once. ReinitializeInstances re-registers a subset of singletons, so later resolves
 * get fresh objects. ReinitializeInstancesAfterSecurityInitialized then resolves the analytics
 * provider and the app service to start them for the current user.
 */
using Acr.UserDialogs;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.Handlers;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Interface;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.LocalStore;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Implementation;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.Interfaces;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices.LikesDislikes;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.PubSub;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.ViewModels;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Serialization;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core
{
    public class App : MvxApplication
    {
        /// <summary>
        /// MvvmCross calls this during framework setup; all the app's registrations happen inside
        /// it.
        /// </summary>
        public override void Initialize()
        {
            SetupDependencyInjection();
        }

        private void SetupDependencyInjection()
        {
            // Captured by the LoggingHandler factory below, so every LoggingHandler resolved later
            // is built with this value; changing it here turns logging on for all of them.
            var isLoggingEnabled = false; // for debugging purposes

            // A factory registration is a singleton registered under the declared type of Current.
            // The factory runs on first resolve, not here.
            Mvx.IoCProvider.RegisterSingleton(() => Plugin.SecureStorage.CrossSecureStorage.Current);
            Mvx.IoCProvider.RegisterSingleton(() => Plugin.Settings.CrossSettings.Current);

            // Lazy singletons are built on first resolve, so their constructor dependencies only
            // need to be registered by then, not above this line.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISettings, Settings>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ISecureStorageService, SecureStorageService>();

            Mvx.IoCProvider.RegisterSingleton(() => Plugin.Connectivity.CrossConnectivity.Current);

            Mvx.IoCProvider.RegisterSingleton<IUserDialogs>(() => UserDialogs.Instance);

            // Unlike the lazy registrations, ConfigurationManager is constructed immediately, so
            // each dependency its constructor resolves must already be registered above this line.
            Mvx.IoCProvider.ConstructAndRegisterSingleton<IConfigurationManager, ConfigurationManager>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IUserContext, UserContext>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IFilterAndSortContext, FilterAndSortContext>();

            // RegisterType gives each resolving class its own client instance; no state is shared
            // between them.
            Mvx.IoCProvider.RegisterType<IResourceOwnerPasswordFlowClient, ResourceOwnerPasswordFlowClient>();

            Mvx.IoCProvider.RegisterType<ILoginResponseHandler, LoginResponseHandler>();
            Mvx.IoCProvider.RegisterType<ILocalMessagingService, LocalMessagingService>();
            Mvx.IoCProvider.RegisterType<LoggingHandler>(() =>
                new LoggingHandler(isLoggingEnabled));

            Mvx.IoCProvider.RegisterType<CamelCaseHandler>(() => new CamelCaseHandler());
            Mvx.IoCProvider.RegisterType(() => new AppVersionHandler());
            Mvx.IoCProvider.RegisterType(() => new UpdatedAtHandler());

            // The factory resolves its four dependencies each time a ResponseErrorHandler is
            // requested, not now. That is why IDialogService and UpdateAppDialogState can be
            // registered further down.
            Mvx.IoCProvider.RegisterType(() => new ResponseErrorHandler(
                        Mvx.IoCProvider.Resolve<ILocalMessagingService>(),
                        Mvx.IoCProvider.Resolve<IDialogService>(),
                        Mvx.IoCProvider.Resolve<IAppVersionProvider>(),
                        Mvx.IoCProvider.Resolve<UpdateAppDialogState>()));
            Mvx.IoCProvider.RegisterType<AuthMessageHandler, AuthMessageHandler>();

            Mvx.IoCProvider.RegisterType<IChallengeService, ChallengeService>();
            // One DataSyncService is shared app-wide, so sync state held in it is seen by every
            // consumer until ReinitializeInstances replaces the registration.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDataSyncService, DataSyncService>();

            Mvx.IoCProvider.RegisterType<IConnectivityService, ConnectivityService>();

            // A single ServiceClient instance backs every service that takes IMobileServiceClient.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMobileServiceClient, ServiceClient>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAppService, AppService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IEncryptionKeyManager, EncryptionKeyManager>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<InitialSyncState>(() => new InitialSyncState());
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDialogService, DialogService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ICleanDataService, CleanDataService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IRefreshDataService, RefreshDataService>();

            Mvx.IoCProvider.RegisterType<INewsService, NewsService>();
            Mvx.IoCProvider.RegisterType<IMentionsService, MentionsService>();
            Mvx.IoCProvider.RegisterType<IHashTagsService, HashTagsService>();
            Mvx.IoCProvider.RegisterType<IHttpClientManager, HttpClientManager>();
            Mvx.IoCProvider.RegisterType<IOrganizationConfigurationService, OrganizationConfigurationService>();

            Mvx.IoCProvider.RegisterType<IHybridFlowClient, HybridFlowClient>();
            // ResponseErrorHandler is rebuilt on every resolve, but each handler receives this one
            // shared UpdateAppDialogState, so the dialog state persists across handler instances.
            Mvx.IoCProvider.RegisterSingleton(() => new UpdateAppDialogState());

            Mvx.IoCProvider.RegisterType<IIdentityService, IdentityService>();
            Mvx.IoCProvider.RegisterType<IUserProfileService, UserProfileService>();

            Mvx.IoCProvider.RegisterType<IChallengeCommentService, ChallengeCommentService>();
            Mvx.IoCProvider.RegisterType<IChallengeSuggestionService, ChallengeSuggestionService>();
            Mvx.IoCProvider.RegisterType<IChallengeIdeaService, ChallengeIdeaService>();
            Mvx.IoCProvider.RegisterType<IVotingService, ChallengeVotingService>();

            Mvx.IoCProvider.RegisterType<IOrganizationService, OrganizationService>();

            Mvx.IoCProvider.RegisterType<IChallengeSuggestionCoverService, ChallengeSuggestionCoverService>();
            Mvx.IoCProvider.RegisterType<IChallengeIdeaCoverService, ChallengeIdeaCoverService>();
            Mvx.IoCProvider.RegisterType<ITopContributorService, TopContributorService>();
            Mvx.IoCProvider.RegisterType<IChallengeChatLastViewedMessageService, ChallengeChatLastViewedMessageService>();


            Mvx.IoCProvider.RegisterType<IAppVersionService, AppVersionService>();

            // A new SyncHandler is created for each resolve of IMobileServiceSyncHandler.
            Mvx.IoCProvider.RegisterType<IMobileServiceSyncHandler, SyncHandler>();

            Mvx.IoCProvider.RegisterType<IOpinionService, OpinionService>();

            Mvx.IoCProvider.RegisterType<IDeliverProjectService, DeliverProjectService>();
            Mvx.IoCProvider.RegisterType<IDeliverProjectCoverService, DeliverProjectCoverService>();

            // messages pop ups and ends
            Mvx.IoCProvider.RegisterType<IMessageProvider, MessageProvider>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPushNotificationClient, PushNotificationClient>();
            Mvx.IoCProvider.RegisterType<ITenantConfigurationReceiver, CachedTenantConfigurationReceiver>();

            PushNotificationUrlParser.ParseAndRegisterUrl(null, null);

            Mvx.IoCProvider.RegisterType<IProjectStatisticsService, ProjectStatisticsService>();
            Mvx.IoCProvider.RegisterType<IUserActivityService, UserActivityService>();

            // This instance is created here, at registration, and the same object is returned on
            // every resolve until ReinitializeInstances registers a new one.
            Mvx.IoCProvider.RegisterSingleton<IInMemoryCache>(new InMemoryCache());

            Mvx.IoCProvider.RegisterType<IAnalyticsCleanupService, AnalyticsCleanupService>();
            Mvx.IoCProvider.RegisterType<IStatisticsCacheService, StatisticsCacheService>();

            Mvx.IoCProvider.RegisterType<IUserProfileInfoService, UserProfileInfoService>();
            Mvx.IoCProvider.RegisterType<IDraftIdeaService, DraftIdeaService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<INamingService, NamingService>();

            Mvx.IoCProvider.RegisterType<ICommonAttacmentService, CommonAttacmentService>();
            Mvx.IoCProvider.RegisterType<IChatService, ChatService>();
            Mvx.IoCProvider.RegisterType<IPageViewsRecorder, PageViewsRecorder>();
            Mvx.IoCProvider.RegisterType<IBillingService, BillingService>();
            Mvx.IoCProvider.RegisterType<IChallengeCategoryService, ChallengeCategoryService>();

            Mvx.IoCProvider.RegisterType<IAchievementService, AchievementService>();

            // Runs after every registration above, so services resolved by the start object are
            // already registered. The navigation service is resolved immediately to pass into
            // CustomAppStart.
            RegisterAppStart(new CustomAppStart(this, Mvx.IoCProvider.Resolve<IMvxNavigationService>()));
        }

        /// <summary>
        /// Re-registering replaces the earlier registrations. The next resolve of each type
        /// therefore constructs a new instance, dropping state held by the old one. Objects that
        /// already hold references to the old instances keep using them.
        /// </summary>
        public static void ReinitializeInstances()
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IUserContext, UserContext>();
            
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMobileServiceClient, ServiceClient>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IAppService, AppService>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IEncryptionKeyManager, EncryptionKeyManager>();

            // Registers a new messenger hub. Subscriptions made on the previous hub stay with that
            // hub and do not receive messages published through the new one.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxMessenger, MvxMessengerHub>();

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IDataSyncService, DataSyncService>();
            // A new InitialSyncState factory means the next resolve starts from a freshly
            // constructed state object.
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<InitialSyncState>(() => new InitialSyncState());

            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<INamingService, NamingService>();

            // Replacing the cache instance discards every entry cached before reinitialization.
            Mvx.IoCProvider.RegisterSingleton<IInMemoryCache>(new InMemoryCache());
        }

        /// <summary>
        /// If ReinitializeInstances ran before this, both resolves below construct the newly
        /// registered instances.
        /// </summary>
        public static void ReinitializeInstancesAfterSecurityInitialized()
        {
            Mvx.IoCProvider.Resolve<BaseAnalyticProvider>().SetUserInfo();
            // The returned task is not awaited, so this method returns before initialization
            // finishes, and any exception it raises is not observed here.
            Mvx.IoCProvider.Resolve<IAppService>().InitializeAsync();
        }
    }
}
