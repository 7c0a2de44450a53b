/*
 * Collection calls on the API. A search posts its request as JSON to the search path, and a
 * details read appends the escaped collection id to the Collections path.
 */
using BLL.Common;
using BLL.Common.ConstantUrlApi;
using BLL.Requests;
using BLL.Responses;
using BLL.Services.Constracts;

namespace BLL.Services {
    public class CollectionService : BaseService, ICollectionService {
        public CollectionService(HttpClient client) : base(client) {
        }

        public async Task<ApiResponse<SearchCollectionResponse>> SearchCollection(SearchCollectionRequest searchCollectionRequest) {
            return await Post<SearchCollectionResponse>(VelneVanService.SearchCollections, searchCollectionRequest);
        }

        public async Task<ApiResponse<CollectionResponse>> GetDetailsCollection(string idCollection) {
            return await Get<CollectionResponse>(VelneVanService.Collections + Escape(idCollection));
        }
    }
}
