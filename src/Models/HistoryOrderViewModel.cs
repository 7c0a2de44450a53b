/*
 * Splits a user's past orders into pages of six in memory. It also keeps the filter that produced
 * them, so the view has both the page and the filter values.
 */
using BLL.Responses;
using FenvoLin.Models.ViewRequest;

namespace FenvoLin.Models {
    public class HistoryOrderViewModel {
        public int NoOfPages { get; set; }
        public int PrevPage { get; set; }
        public int NextPage { get; set; }
        public int Page { get; set; }
        public List<CartResponse> Carts { get; set; }
        public FilterHistoryOrderViewRequest FilterRequest { get; set; } = new FilterHistoryOrderViewRequest();

        public HistoryOrderViewModel(int page, List<CartResponse> carts, FilterHistoryOrderViewRequest filterRequest) {
            // A null list becomes an empty one, which gives 0 pages and page 1 below.
            Carts = carts ?? new List<CartResponse>();
            int pageSize = 6;

            // For example, 13 orders give ceiling(13/6) = 3 pages. Page 2 starts at item 6, with
            // prev 1 and next 3.
            int noOfPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(Carts.Count) / Convert.ToDouble(pageSize)));
            page = (page > noOfPages || page < 1) ? 1 : page;
            int start = (page - 1) * pageSize;

            int prevPage = page - 1;
            prevPage = prevPage <= 0 ? 1 : prevPage;
            int nextPage = page + 1;
            nextPage = nextPage > noOfPages ? page : nextPage;

            Carts = Carts.Skip(start).Take(pageSize).ToList();

            PrevPage = prevPage;
            NextPage = nextPage;
            Page = page;
            NoOfPages = noOfPages;
            // Replaces the default instance with the argument, even when the argument is null.
            FilterRequest = filterRequest;
        }
    }
}
