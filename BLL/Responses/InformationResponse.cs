/*
 * A user's profile as the API returns it; phone number, address and avatar may be null.
 */
namespace BLL.Responses {
    public class InformationResponse {
        public string Id { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public string? PhoneNumber { get; set; }
        public string? Address { get; set; }
        public string? Avatar { get; set; }
    }
}
