namespace BLL.Common {
    public static class CacheKey {
        /// <summary>
        /// A key kept per id, such as "cart-current-&lt;id of the store&gt;".
        /// </summary>
        public static string CreateCacheKey(string prefix, string id) {
            return prefix + "-" + id;
        }
    }
}
