/*
 * A product, with its price held as a double.
 */
namespace BLL.Responses {
    public class ProductResponse {
        public string Id { get; set; }
        public string Name { get; set; }
        public double Price { get; set; }
    }
}
