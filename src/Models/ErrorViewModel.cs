/*
 * Error page model. ShowRequestId is false when RequestId is null or empty.
 */
namespace FenvoLin.Models {
    public class ErrorViewModel {
        public string? RequestId { get; set; }

        public bool ShowRequestId => !string.IsNullOrEmpty(RequestId);
    }
}
