/*
 * Declares asynchronous registration and unregistration for push notifications.
 */
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IPushNotificationClient
    {
        Task Register();

        Task UnRegister();
    }
}
