using BLL.Requests;

namespace BLL.Responses {
    /// <summary>
    /// An order as the API saved it.
    /// </summary>
    public class CartResponse : OrderRequest {
        public string Id { get; set; }
        public DateTime CreatedTime { get; set; }
    }
}
