/*
 * Binds the order history filter. Model validation fails with the given messages when StartDate or
 * EndDate is missing, while Status and Sort may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace FenvoLin.Models.ViewRequest {
    public class FilterHistoryOrderViewRequest {
        public string? Status { get; set; }
        [Required(ErrorMessage = "Không được bỏ trống ô ngày bắt đầu")]
        public string StartDate { get; set; }
        [Required(ErrorMessage = "Không được bỏ trống ô ngày kết thúc")]
        public string EndDate { get; set; }
        public string? Sort { get; set; }
    }
}
