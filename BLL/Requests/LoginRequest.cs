/*
 * Sign-in form model. Model validation rejects a missing or malformed email, or a missing
 * password, before AuthService.Login posts it.
 */
using System.ComponentModel.DataAnnotations;

namespace BLL.Requests {
    public class LoginRequest {
        [Required(ErrorMessage = "Không được bỏ trống email")]
        [EmailAddress(ErrorMessage = "Email không hợp lệ")]
        public string Email { get; set; }
        [Required(ErrorMessage = "Không được bỏ trống mật khẩu")]
        public string Password { get; set; }
    }
}
