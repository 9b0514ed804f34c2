/*
 * Registers or unregisters push notifications with a hub name, connection string and tags;
 * OfflineUnregister takes no hub details.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices
{
    public interface IPushNotificationRegistrationService
    {
        Task Register(
            string hubName,
            string connectionString,
            IEnumerable<string> tags);

        Task UnRegister(
            string hubName,
            string connectionString);

        Task OfflineUnregister();
    }
}
