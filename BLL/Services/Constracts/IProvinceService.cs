/*
 * Reads the location hierarchy from the API: all cities, the default city, one city, a city's
 * districts and a district's wards.
 */
using BLL.Common;
using BLL.Responses;

namespace BLL.Services.Constracts {
    public interface IProvinceService {
        Task<ApiResponse<List<CityResponse>>> GetCities();
        Task<ApiResponse<CityResponse>> GetCityDefault();
        Task<ApiResponse<CityResponse>> GetCity(string idCity);
        Task<ApiResponse<List<DistrictResponse>>> GetDistrictsByCity(string idCity);
        Task<ApiResponse<List<WardResponse>>> GetWardsByDistrict(string idDistrict);
    }
}
