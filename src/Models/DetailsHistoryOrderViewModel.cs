/*
 * Pairs a past order with its store for the order detail view, using public fields.
 */
using BLL.Responses;

namespace FenvoLin.Models
{
    public class DetailsHistoryOrderViewModel
    {
        public StoreResponse Store;
        public CartResponse HistoryOrder;
        public DetailsHistoryOrderViewModel()
        {
        }
    }
}
