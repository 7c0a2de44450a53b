/*
 * Reads consumption-type data: categories by city, then types by category, with each id escaped
 * into the query string of its path.
 */
using BLL.Common;
using BLL.Common.ConstantUrlApi;
using BLL.Responses;
using BLL.Services.Constracts;

namespace BLL.Services {
    public class ConsumpTypeService : BaseService, IConsumpTypeService {
        public ConsumpTypeService(HttpClient client) : base(client) {
        }

        public async Task<ApiResponse<List<CategoryConsumpTypeResponse>>> GetCategoriesConsumpTypeByCity(string idCity) {
            // A null idCity escapes to empty, which sends the query as idCity= with no value.
            return await Get<List<CategoryConsumpTypeResponse>>(VelneVanService.CategoriesConsumpType + Escape(idCity));
        }

        public async Task<ApiResponse<List<ConsumpTypeResponse>>> GetConsumpTypesByCategory(string idCategoryConsumpType) {
            return await Get<List<ConsumpTypeResponse>>(VelneVanService.ConsumpTypes + Escape(idCategoryConsumpType));
        }
    }
}
