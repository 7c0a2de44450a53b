/*
 * Binds the phone number, delivery address and payment type posted with an order.
 */
namespace FenvoLin.Models.ViewRequest {
    public class OrderViewRequest {
        public string PhoneNumber { get; set; }
        public string DeliveryAddress { get; set; }
        public string PaymentType { get; set; }
    }
}
