namespace BLL.Responses {
    /// <summary>
    /// One page of the collections found, with the number of pages.
    /// </summary>
    public class SearchCollectionResponse {
        public List<CollectionResponse> CollectionResponses { get; set; } = new List<CollectionResponse>();
        public int NoOfPages { get; set; }
    }
}
