/*
 * Binds one cart line change: a product id and a quantity.
 */
namespace FenvoLin.Models.ViewRequest {
    public class UpdateDetailsCartViewRequest {
        public string IdProduct { get; set; }
        public int Quantity { get; set; }
    }
}
