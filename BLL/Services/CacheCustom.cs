using BLL.Services.Constracts;
using Microsoft.Extensions.Caching.Memory;

namespace BLL.Services {
    /// <summary>
    /// Keeps objects by reference in the site's memory cache, so a cart taken from it can be
    /// changed in place.
    /// </summary>
    public class CacheCustom : ICacheCustom {
        private readonly MemoryCache _cache;

        public CacheCustom(IMemoryCache cache) {
            _cache = (MemoryCache)cache;
        }

        public T Get<T>(string key) {
            return _cache.Get<T>(key);
        }

        public void Set<T>(string key, T value) {
            _cache.Set(key, value);
        }

        public void Remove(string key) {
            _cache.Remove(key);
        }

        public void ClearAll() {
            _cache.Clear();
        }
    }
}
