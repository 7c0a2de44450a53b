namespace BLL.Responses {
    /// <summary>
    /// A signed-in account and the token of its session with the API.
    /// </summary>
    public class LoginResponse {
        public string UserId { get; set; }
        public string Token { get; set; }
    }
}
