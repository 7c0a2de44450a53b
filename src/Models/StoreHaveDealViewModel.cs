/*
 * Holds one page of stores with deals, the districts offered as filters and the ones selected,
 * plus the page numbers for the view.
 */
using BLL.Responses;

namespace FenvoLin.Models {
    public class StoreHaveDealViewModel {
        public List<StoreResponse> Stores { get; set; }
        public List<DistrictResponse> Districts { get; set; }
        public List<string> IdDistrictsSelected { get; set; }
        public int NoOfPages { get; set; }
        public int PrevPage { get; set; }
        public int NextPage { get; set; }
        public int Page { get; set; }

        public StoreHaveDealViewModel(List<StoreResponse> stores, List<DistrictResponse> districts, List<string> idDistrictsSelected, int noOfPages, int page) {
            // Stores is kept exactly as given, null included. Only the district lists are replaced
            // with empty ones when null.
            Stores = stores;
            Districts = districts ?? new List<DistrictResponse>();
            IdDistrictsSelected = idDistrictsSelected ?? new List<string>();
            // Prev and next come from the page as passed in, before the clamp below. For example,
            // page 0 with 3 pages gives prev 1, next 1 and Page 1.
            int prevPage = page - 1;
            prevPage = prevPage <= 0 ? 1 : prevPage;
            int nextPage = page + 1;
            nextPage = nextPage > noOfPages ? page : nextPage;
            page = (page > noOfPages || page < 1) ? 1 : page;

            PrevPage = prevPage;
            NextPage = nextPage;
            NoOfPages = noOfPages;
            Page = page;
        }
    }
}
