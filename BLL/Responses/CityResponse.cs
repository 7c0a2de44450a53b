/*
 * A city as the API returns it, keyed by Id.
 */
namespace BLL.Responses {
    public class CityResponse {
        public string Id { get; set; }
        public string NameCity { get; set; }
    }
}
