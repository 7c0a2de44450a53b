namespace BLL.Responses {
    /// <summary>
    /// A store; Deal is null for a store with no deal, IdBranch for one in no branch.
    /// </summary>
    public class StoreResponse {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string IdCity { get; set; }
        public string IdDistrict { get; set; }
        public string IdConsumpType { get; set; }
        public string? IdBranch { get; set; }
        public string? Deal { get; set; }
        public List<ProductResponse> Products { get; set; } = new List<ProductResponse>();
    }
}
