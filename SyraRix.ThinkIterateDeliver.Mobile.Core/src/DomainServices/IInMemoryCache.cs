/*
 * Declares a generic key-value cache with typed Get and Put by string key.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IInMemoryCache
    {
        T Get<T>(string key);
        void Put<T>(string key, T value);
    }
}
