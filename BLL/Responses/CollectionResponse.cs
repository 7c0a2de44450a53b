/*
 * A collection of stores under one consumption-type category; Stores starts empty rather than
 * null.
 */
namespace BLL.Responses {
    public class CollectionResponse {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IdCategoryConsumpType { get; set; }
        public int NumStoresOfCollection { get; set; }
        public List<StoreResponse> Stores { get; set; } = new List<StoreResponse>();
    }
}
