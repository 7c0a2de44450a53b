namespace BLL.Requests {
    /// <summary>
    /// A field left null or empty does not filter.
    /// </summary>
    public class SearchStoreRequest {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string? IdCity { get; set; }
        public bool? IsDeal { get; set; }
        public string? IdCategoryConsumpType { get; set; }
        public List<string>? Districts { get; set; }
        public List<string>? ConsumpTypes { get; set; }
        public string? SearchText { get; set; }
    }
}
