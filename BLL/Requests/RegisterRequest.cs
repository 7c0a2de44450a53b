/*
 * Sign-up form model that AuthService.Register posts as JSON; name, email and password are
 * required.
 */
using System.ComponentModel.DataAnnotations;

namespace BLL.Requests {
    public class RegisterRequest {
        [Required(ErrorMessage = "Không được bỏ trống họ tên")]
        public string FullName { get; set; }
        [Required(ErrorMessage = "Không được bỏ trống email")]
        [EmailAddress(ErrorMessage = "Email không hợp lệ")]
        public string Email { get; set; }
        [Required(ErrorMessage = "Không được bỏ trống mật khẩu")]
        [MinLength(6, ErrorMessage = "Mật khẩu phải có ít nhất 6 ký tự")]
        public string Password { get; set; }
        /// <summary>
        /// Optional and unchecked; when null it is sent as JSON null.
        /// </summary>
        public string? UrlRequest { get; set; }
    }
}
