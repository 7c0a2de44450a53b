namespace BLL.Requests {
    /// <summary>
    /// A pin sent by mail; NewPassword is given when the pin confirms a forgotten password.
    /// </summary>
    public class ConfirmPinCodeRequest {
        public string UserId { get; set; }
        public string PinCode { get; set; }
        public string? NewPassword { get; set; }
    }
}
