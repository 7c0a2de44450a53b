/*
 * Store lookups on the API: a paged search, and single reads of a store, a product, and a branch
 * with its stores.
 */
using BLL.Common;
using BLL.Requests;
using BLL.Responses;

namespace BLL.Services.Constracts {
    public interface IStoreService {
        Task<ApiResponse<SearchStoreResponse>> SearchStores(SearchStoreRequest searchStoreRequest);
        Task<ApiResponse<StoreResponse>> GetStoreById(string idStore);
        Task<ApiResponse<ProductResponse>> GetProduct(string idProduct);
        Task<ApiResponse<BranchStoreResponse>> GetBranchStore(string idBranch);
    }
}
