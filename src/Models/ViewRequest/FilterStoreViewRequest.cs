/*
 * Binds the store filter: the selected district ids, the ConsumpType ids and the search text, all
 * optional.
 */
namespace FenvoLin.Models.ViewRequest
{
    public class FilterStoreViewRequest
    {
        public List<string>? idDistricts { get; set; }
        public List<string>? idConsumpTypes { get; set; }
        public string? SearchText { get; set; }
    }
}
