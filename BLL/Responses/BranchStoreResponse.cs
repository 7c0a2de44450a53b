/*
 * A branch as the API returns it; Stores starts as an empty list rather than null.
 */
namespace BLL.Responses {
    public class BranchStoreResponse {
        public string Id { get; set; }
        public string Name { get; set; }
        public int NumStoresOfBranch { get; set; }
        public List<StoreResponse> Stores { get; set; } = new List<StoreResponse>();
    }
}
