using System.Collections.Concurrent;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    /// <summary>
    /// Values kept for the life of the process (App re-registers a fresh instance on re-login).
    /// </summary>
    public class InMemoryCache : IInMemoryCache
    {
        private readonly ConcurrentDictionary<string, object> _values = new ConcurrentDictionary<string, object>();

        public T Get<T>(string key)
        {
            return key != null && _values.TryGetValue(key, out var value) && value is T typed ? typed : default;
        }

        public void Put<T>(string key, T value)
        {
            _values[key] = value;
        }
    }
}
