/*
 * Holds a page of collections that the caller has already sliced, the IdCategoryConsumType it
 * belongs to, and the page numbers for the previous and next links.
 */
using BLL.Responses;

namespace FenvoLin.Models {
    public class CollectionIndexViewModel {
        public int NoOfPages { get; set; }
        public int PrevPage  { get; set; }
        public string IdCategoryConsumType { get; set; }
        public int NextPage { get; set; }
        public int Page { get; set; }
        public List<CollectionResponse> Collections { get; set; }

        public CollectionIndexViewModel(int noOfPages, int page, List<CollectionResponse> collections, string idCategoryConsumtype) {
            // A page outside 1..noOfPages is shown as 1, and prev and next are computed from it.
            page = (page > noOfPages || page < 1) ? 1 : page;
            int prevPage = page - 1;
            prevPage = prevPage <= 0 ? 1 : prevPage;
            int nextPage = page + 1;
            // Next never goes past the last page. With 4 pages, page 4 gives next 4 and page 2
            // gives next 3. With 0 pages, page becomes 1 and next stays 1.
            nextPage = nextPage > noOfPages ? page : nextPage;

            PrevPage = prevPage;
            NextPage = nextPage;
            NoOfPages = noOfPages;
            Page = page;
            Collections = collections;
            IdCategoryConsumType = idCategoryConsumtype;
        }
    }
}
