namespace BLL.Responses {
    /// <summary>
    /// A category of consumption types (food, drinks) offered in a city.
    /// </summary>
    public class CategoryConsumpTypeResponse {
        public string Id { get; set; }
        public string Name { get; set; }
        public string IdCity { get; set; }
    }
}
