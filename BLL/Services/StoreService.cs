/*
 * Store calls on the API. A search posts its request as JSON, while the store, product and branch
 * reads each append an escaped id to a path that ends with a slash.
 */
using BLL.Common;
using BLL.Common.ConstantUrlApi;
using BLL.Requests;
using BLL.Responses;
using BLL.Services.Constracts;

namespace BLL.Services {
    public class StoreService : BaseService, IStoreService {
        public StoreService(HttpClient client) : base(client) {
        }

        public async Task<ApiResponse<SearchStoreResponse>> SearchStores(SearchStoreRequest searchStoreRequest) {
            return await Post<SearchStoreResponse>(VelneVanService.SearchStores, searchStoreRequest);
        }

        public async Task<ApiResponse<StoreResponse>> GetStoreById(string idStore) {
            return await Get<StoreResponse>(VelneVanService.Stores + Escape(idStore));
        }

        public async Task<ApiResponse<ProductResponse>> GetProduct(string idProduct) {
            return await Get<ProductResponse>(VelneVanService.Products + Escape(idProduct));
        }

        public async Task<ApiResponse<BranchStoreResponse>> GetBranchStore(string idBranch) {
            // The branch comes back with its store list; paging over it is left to the caller.
            return await Get<BranchStoreResponse>(VelneVanService.Branches + Escape(idBranch));
        }
    }
}
