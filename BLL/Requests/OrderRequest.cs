namespace BLL.Requests {
    /// <summary>
    /// The cart of one store, kept in the cache until it is ordered. Status 1 means paid.
    /// </summary>
    public class OrderRequest {
        public string IdStore { get; set; }
        public string NameStore { get; set; }
        public string UserId { get; set; }
        public List<DetailCart> DetailCarts { get; set; } = new List<DetailCart>();
        public double TotalPrice { get; set; }
        public string? DeliveryAddress { get; set; }
        public string? PhoneNumber { get; set; }
        public string? PaymentType { get; set; }
        public int Status { get; set; }
    }
}
