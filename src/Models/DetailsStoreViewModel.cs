/*
 * Gives the store detail view the store and the cart order currently being built.
 */
using BLL.Requests;
using BLL.Responses;

namespace FenvoLin.Models {
    public class DetailsStoreViewModel {
        public StoreResponse Store { get; set; }
        public OrderRequest CartCurrent { get; set; }

        public DetailsStoreViewModel() {
        }
    }
}
