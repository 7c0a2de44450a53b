namespace BLL.Services.Constracts {
    /// <summary>
    /// The one cache that the whole site shares.
    /// </summary>
    public interface ICacheCustom {
        T Get<T>(string key);
        void Set<T>(string key, T value);
        void Remove(string key);
        void ClearAll();
    }
}
