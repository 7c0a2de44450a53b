/*
 * A district, linked to its city by IdCity.
 */
namespace BLL.Responses {
    public class DistrictResponse {
        public string Id { get; set; }
        public string NameDistrict { get; set; }
        public string IdCity { get; set; }
    }
}
