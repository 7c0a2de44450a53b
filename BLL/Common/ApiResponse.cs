namespace BLL.Common {
    /// <summary>
    /// The envelope of every answer of the backend API and of the site's JSON actions.
    /// </summary>
    public class ApiResponse<T> {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public T Data { get; set; }

        public ApiResponse(bool isSuccess, string message, T data) {
            IsSuccess = isSuccess;
            Message = message;
            Data = data;
        }
    }
}
