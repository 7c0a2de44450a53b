/*
 * Splits a collection's stores into pages of eight and sets the current, previous and next page
 * numbers for the view.
 */
using BLL.Responses;

namespace FenvoLin.Models {
    public class CollectionDetailViewModel {
        public CollectionResponse Collection { get; set; }
        public int NoOfPages { get; set; }
        public int PrevPage  { get; set; }
        public int NextPage { get; set; }
        public int Page { get; set; }

        public CollectionDetailViewModel(int page, CollectionResponse collection) {
            Collection = collection;
            int pageSize = 8;

            // For example, 20 stores give ceiling(20/8) = 3 pages. Page 3 starts at item 16 with
            // prev 2, and next stays 3 because 4 is past the last page.
            int noOfPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(collection.NumStoresOfCollection) / Convert.ToDouble(pageSize)));
            page = (page > noOfPages || page < 1) ? 1 : page;
            int start = (page - 1) * pageSize;

            int prevPage = page - 1;
            prevPage = prevPage <= 0 ? 1 : prevPage;
            int nextPage = page + 1;
            nextPage = nextPage > noOfPages ? page : nextPage;

            // Trims Stores on the collection object that was passed in, keeping only the eight
            // items of the chosen page.
            Collection.Stores = Collection.Stores.Skip(start).Take(pageSize).ToList();

            PrevPage = prevPage;
            NextPage = nextPage;
            Collection = collection;
            Page = page;
            NoOfPages = noOfPages;
        }
    }
}
