/*
 * Splits a branch's stores into pages of twelve and works out the page numbers for the previous
 * and next links.
 */
using BLL.Responses;

namespace FenvoLin.Models {
    public class BranchStoreViewModel {
        public int NoOfPages { get; set; }
        public int PrevPage  { get; set; }
        public int NextPage { get; set; }
        public int Page { get; set; }
        public BranchStoreResponse BranchStore{ get; set; }

        public BranchStoreViewModel(BranchStoreResponse branchStore, int page) {
            BranchStore = branchStore;
            int pageSize = 12;

            // The page count is the branch total divided by twelve, rounded up. For example, 25
            // stores give ceiling(25/12) = 3 pages. With 0 stores there are 0 pages, so any
            // requested page becomes 1.
            int noOfPages = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(BranchStore.NumStoresOfBranch) / Convert.ToDouble(pageSize)));
            page = (page > noOfPages || page < 1) ? 1 : page;
            int start = (page - 1) * pageSize;

            int prevPage = page - 1;
            prevPage = prevPage <= 0 ? 1 : prevPage;
            int nextPage = page + 1;
            nextPage = nextPage > noOfPages ? page : nextPage;

            // The slice replaces Stores on the response object that was passed in, because
            // BranchStore refers to that same object.
            BranchStore.Stores = BranchStore.Stores.Skip(start).Take(pageSize).ToList();

            PrevPage = prevPage;
            NextPage = nextPage;
            BranchStore = branchStore;
            Page = page;
            NoOfPages = noOfPages;
        }
    }
}
