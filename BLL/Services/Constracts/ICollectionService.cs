/*
 * Searching collections, and reading one collection with its stores by id, through the API.
 */
using BLL.Common;
using BLL.Requests;
using BLL.Responses;

namespace BLL.Services.Constracts {
    public interface ICollectionService {
        Task<ApiResponse<SearchCollectionResponse>> SearchCollection(SearchCollectionRequest searchCollectionRequest);
        Task<ApiResponse<CollectionResponse>> GetDetailsCollection(string idCollection);
    }
}
