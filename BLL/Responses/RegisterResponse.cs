namespace BLL.Responses {
    /// <summary>
    /// The account that a pin was sent for.
    /// </summary>
    public class RegisterResponse {
        public string UserId { get; set; }
    }
}
