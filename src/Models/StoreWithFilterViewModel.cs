/*
 * Carries a filtered store search to its view: the district and ConsumpType choices, the selected
 * ones, the search text, the page of stores and the page numbers. The parameterless constructor
 * leaves every list null and SearchText at its initial empty value.
 */
using BLL.Responses;

namespace FenvoLin.Models
{
    public class StoreWithFilterViewModel
    {
        public List<DistrictResponse> Districts { get; set; }
        public List<ConsumpTypeResponse> ConsumpTypes { get; set; }
        public string SearchText { get; set; } = string.Empty;
        public List<StoreResponse> Stores { get; set; }
        public List<string> IdDistrictsSelected { get; set; }
        public List<string> IdConsumpTypesSelected { get; set; }
        public int NoOfPages { get; set; }
        public int PrevPage { get; set; }
        public int NextPage { get; set; }
        public int Page { get; set; }
        public StoreWithFilterViewModel(List<DistrictResponse> districts, List<ConsumpTypeResponse> consumpTypes,
            List<StoreResponse> stores, List<string> idDistrictsSelected, List<string> idConsumpTypesSelected,
            string searchText, int noOfPages, int page)
        {
            Districts = districts ?? new List<DistrictResponse>();
            ConsumpTypes = consumpTypes ?? new List<ConsumpTypeResponse>();
            // Stores and both selection lists are kept as given, null included. Only the two
            // choice lists default to empty.
            Stores = stores;
            IdDistrictsSelected = idDistrictsSelected;
            IdConsumpTypesSelected = idConsumpTypesSelected;
            SearchText = searchText;
            // As in StoreHaveDealViewModel, prev and next use the page before it is clamped. For
            // example, page 5 of 3 gives prev 4 and next 5, while Page becomes 1.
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

        public StoreWithFilterViewModel() {
        }
    }
}
