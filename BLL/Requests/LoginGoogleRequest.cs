using System.ComponentModel.DataAnnotations;

namespace BLL.Requests {
    /// <summary>
    /// The ID token that Google's sign-in button hands to the page.
    /// </summary>
    public class LoginGoogleRequest {
        [Required(ErrorMessage = "Đăng nhập Google không thành công")]
        public string IdToken { get; set; }
    }
}
