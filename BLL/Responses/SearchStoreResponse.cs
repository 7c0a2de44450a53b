namespace BLL.Responses {
    /// <summary>
    /// One page of the stores found, with the number of pages.
    /// </summary>
    public class SearchStoreResponse {
        public List<StoreResponse> Stores { get; set; } = new List<StoreResponse>();
        public int NoOfPages { get; set; }
    }
}
