/*
 * Body that AuthService.ChangePassword posts as JSON; its fields carry no validation.
 */
namespace BLL.Requests {
    public class ChangePasswordRequest {
        public string UserId { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
