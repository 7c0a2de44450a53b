// Stands in for the Facebook SDK (the NuGet package "Facebook" is not served here): only the
// login URL that the site asks for.
namespace Facebook {
    public class FacebookClient {
        /// <summary>
        /// The OAuth dialog URL, with each property of the anonymous object (client_id,
        /// redirect_uri, scope) as a query parameter.
        /// </summary>
        public Uri GetLoginUrl(object parameters) {
            var query = parameters.GetType().GetProperties()
                .Select(p => p.Name + "=" + Uri.EscapeDataString(p.GetValue(parameters)?.ToString() ?? ""));
            return new Uri("https://www.facebook.com/dialog/oauth?" + string.Join("&", query));
        }
    }
}
