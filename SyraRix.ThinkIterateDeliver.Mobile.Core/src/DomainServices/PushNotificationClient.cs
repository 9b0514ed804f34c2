/*
 * Registers and unregisters this device with the tenant's notification hub through
 * IPushNotificationRegistrationService. Register needs a provider token from settings, builds tags
 * describing the user, device and roles, and takes the hub name and connection string from the
 * tenant configuration. UnRegister uses the same configuration when online and an offline path
 * otherwise. Errors in either method are logged and not rethrown, so callers cannot tell success
 * from failure.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using MvvmCross;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    internal class PushNotificationClient : IPushNotificationClient
    {
        private readonly IDevice _device;
        private readonly IPushNotificationRegistrationService _registrationService;
        private readonly IConnectivityService _connectivityService;
        /// <summary>
        /// Resolved from the container on every access, so GetTags reads the user context
        /// registered at that moment instead of one captured at construction.
        /// </summary>
        private IUserContext _userContext => Mvx.IoCProvider.Resolve<IUserContext>();

        public PushNotificationClient(IDevice device, IPushNotificationRegistrationService registrationService, IConnectivityService connectivityService)
        {
            _device = device;
            _registrationService = registrationService;
            _connectivityService = connectivityService;
        }

        public async Task Register()
        {
            try
            {
                // Without a provider token there is nothing to register, so the method returns
                // before any tags or configuration are fetched.
                if (string.IsNullOrEmpty(Mvx.IoCProvider.Resolve<ISettings>().NotificationProviderToken))
                {
                    Logger.Log("We cannot register device without aps/fcm token, skipping!");
                    return;
                }
                
                // Tags are built before the configuration is fetched, so a failure reading the
                // user context is logged and no registration happens.
                var tags = GetTags();
                var currentTenantConfiguration = await Mvx.IoCProvider.Resolve<ITenantConfigurationReceiver>().GetConfiguration(true);
                // A null tenant configuration skips registration without logging.
                if (currentTenantConfiguration != null)
                {
                    await _registrationService.Register(currentTenantConfiguration.NotificationHubName,
                                                        currentTenantConfiguration.NotificationHubConnectionString, tags);
                }      
            }
            catch (Exception ex)
            {
                Logger.LogError("PushNotificationClient Register Error: ", ex);
            }
        }

        public async Task UnRegister()
        {
            try
            {
                // Only the online branch reads the tenant configuration; offline,
                // OfflineUnregister is called instead.
                if (_connectivityService.IsConnectedToInternet)
                {
                    var configManager = Mvx.IoCProvider.Resolve<ITenantConfigurationReceiver>();
                    var currentTenantConfiguration = await configManager.GetConfiguration(true);
                    if (currentTenantConfiguration != null)
                    {
                        await _registrationService.UnRegister(currentTenantConfiguration.NotificationHubName,
                                                              currentTenantConfiguration.NotificationHubConnectionString);
                    }
                }
                else
                {
                    await _registrationService.OfflineUnregister();
                }
            }
            catch(Exception ex)
            {
                Logger.LogError("PushNotificationClient UnRegister Error: ", ex);
            }
        }

        private List<string> GetTags()
        {
            // Tag examples
            // user:<user id>                    // This is the user id of the user logged in on this device
            // email:<email>                     // This is the email of the user logged in on this device
            // os:android                        // This is the os version of the device
            // tenant:<tenant key>               // This is the tenant name that the user is associated with
            // role:tenant-admin                 // This is one of the roles that the user is assigned to

            var tags = new List<string>();
            tags.Add($"user:{_userContext.UID}");
            tags.Add($"email:{_userContext.Email.Replace("\\", "__")}");
            tags.Add($"os:{_device.OS}");
            tags.Add($"tenant:{_userContext.TenantKey}");
            tags.Add($"email_without_tenant:{_userContext.EmailWithoutTenant}");

            // Roles follow the five fixed tags, so if the limit below applies, only roles are cut:
            // at most 55 roles are kept.
            foreach (var role in _userContext.Roles)
            {
                tags.Add($"role:{role}");
            }

            return tags.Take(60).ToList();  // 60 tags is the limit on tags supported by the Notification Hub.
        }
    }
}
