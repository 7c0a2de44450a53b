/*
 * Body that AuthService.ForgetPassword posts as JSON; its fields carry no validation.
 */
namespace BLL.Requests {
    public class ForgetPasswordRequest {
        public string Email { get; set; }
        public string UrlRequest { get; set; }
    }
}
