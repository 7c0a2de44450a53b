namespace BLL.Requests {
    /// <summary>
    /// Profile fields; a field left null stays as it is.
    /// </summary>
    public class UpdateInformationRequest {
        public string? UserId { get; set; }
        public string? FullName { get; set; }
        public string? PhoneNumber { get; set; }
        public string? Address { get; set; }
    }
}
