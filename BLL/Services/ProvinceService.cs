/*
 * Reads cities, districts and wards from the API. The by-id calls escape their id into the path or
 * the query string, and the default city comes from its own path with no argument.
 */
using BLL.Common;
using BLL.Common.ConstantUrlApi;
using BLL.Responses;
using BLL.Services.Constracts;

namespace BLL.Services {
    public class ProvinceService : BaseService, IProvinceService {
        public ProvinceService(HttpClient client) : base(client) {
        }

        public async Task<ApiResponse<List<CityResponse>>> GetCities() {
            return await Get<List<CityResponse>>(VelneVanService.Cities);
        }

        public async Task<ApiResponse<CityResponse>> GetCityDefault() {
            return await Get<CityResponse>(VelneVanService.CityDefault);
        }

        public async Task<ApiResponse<CityResponse>> GetCity(string idCity) {
            // The City path ends with a slash, so an id of "7" reads as "/province/cities/7" after
            // IP.
            return await Get<CityResponse>(VelneVanService.City + Escape(idCity));
        }

        public async Task<ApiResponse<List<DistrictResponse>>> GetDistrictsByCity(string idCity) {
            return await Get<List<DistrictResponse>>(VelneVanService.Districts + Escape(idCity));
        }

        public async Task<ApiResponse<List<WardResponse>>> GetWardsByDistrict(string idDistrict) {
            return await Get<List<WardResponse>>(VelneVanService.Wards + Escape(idDistrict));
        }
    }
}
