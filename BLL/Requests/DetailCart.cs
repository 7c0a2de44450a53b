using BLL.Responses;

namespace BLL.Requests {
    /// <summary>
    /// One line of a cart: a product, its price when added and its quantity.
    /// </summary>
    public class DetailCart {
        public string IdProduct { get; set; }
        public ProductResponse Product { get; set; }
        public double Price { get; set; }
        public int Quantity { get; set; }
    }
}
