/*
 * Collects the home page data: the selected city and IdCategoryConsumpType, the districts, the
 * ConsumpType and collection lists tied to that id, all stores, and the stores that have deals.
 */
using BLL.Responses;

namespace FenvoLin.Models {
    public class HomePageViewModel {
        public string? IdCity { get; set; }
        public string? IdCategoryConsumpType {  get; set; }
        public List<DistrictResponse> Districts { get; set; }
        public List<ConsumpTypeResponse> ConsumpTypesByCategoryConsumpType { get; set; }
        public List<CollectionResponse> CollectionsByCategoryConsumpType { get; set; }
        public List<StoreResponse> Stores { get; set; }
        public List<StoreResponse> StoresHaveDeal { get; set; }

        /// <summary>
        /// Every list starts empty, so the view can loop over them even when the caller fills none.
        /// </summary>
        public HomePageViewModel() {
            Districts = new List<DistrictResponse>();
            ConsumpTypesByCategoryConsumpType = new List<ConsumpTypeResponse>();
            CollectionsByCategoryConsumpType = new List<CollectionResponse>();
            Stores = new List<StoreResponse>();
            StoresHaveDeal = new List<StoreResponse>();
        }
    }
}
