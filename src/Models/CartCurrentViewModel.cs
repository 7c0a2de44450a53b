/*
 * Carries the order being built, the user's information and its store into the current cart view.
 */
using BLL.Requests;
using BLL.Responses;

namespace FenvoLin.Models
{
    public class CartCurrentViewModel
    {
        public OrderRequest OrderRequest { get; set; }
        public InformationResponse Information { get; set; }
        public StoreResponse Store {  get; set; }
        public CartCurrentViewModel()
        {
        }
    }
}
