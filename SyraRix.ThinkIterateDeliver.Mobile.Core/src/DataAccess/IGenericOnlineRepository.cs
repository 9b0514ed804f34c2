using Microsoft.WindowsAzure.MobileServices;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess
{
    /// <summary>
    /// An online (not cached) table: every call goes to the server's /tables/{T}.
    /// </summary>
    public interface IGenericOnlineRepository<T> : IMobileServiceTable<T>
    {
    }
}
