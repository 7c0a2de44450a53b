namespace BLL.Requests {
    /// <summary>
    /// The code that Facebook returns, with the address it was returned to.
    /// </summary>
    public class LoginFacebookRequest {
        public string AccessToken { get; set; }
        public string UrlRedirect { get; set; }
    }
}
