/*
 * A ward, linked to its district by IdDistrict.
 */
namespace BLL.Responses {
    public class WardResponse {
        public string Id { get; set; }
        public string NameWard { get; set; }
        public string IdDistrict { get; set; }
    }
}
