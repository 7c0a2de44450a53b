namespace BLL.Requests {
    /// <summary>
    /// A field left null or empty does not filter.
    /// </summary>
    public class SearchCollectionRequest {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string? IdCategoryConsumpType { get; set; }
        public string? SearchText { get; set; }
    }
}
