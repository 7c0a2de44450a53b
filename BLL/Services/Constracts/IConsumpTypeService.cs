/*
 * Reads the consumption-type categories of a city, then the types of one category.
 */
using BLL.Common;
using BLL.Responses;

namespace BLL.Services.Constracts {
    public interface IConsumpTypeService {
        Task<ApiResponse<List<CategoryConsumpTypeResponse>>> GetCategoriesConsumpTypeByCity(string idCity);
        Task<ApiResponse<List<ConsumpTypeResponse>>> GetConsumpTypesByCategory(string idCategoryConsumpType);
    }
}
