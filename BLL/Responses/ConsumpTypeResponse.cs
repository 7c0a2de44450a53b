/*
 * A consumption type, linked to its category by IdCategoryConsumpType.
 */
namespace BLL.Responses {
    public class ConsumpTypeResponse {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IdCategoryConsumpType { get; set; }
    }
}
