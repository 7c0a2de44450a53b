/*
 * Wraps the one HttpClient that each service receives. Get and Post send to a path, and Read turns
 * any reply, whatever its status code, into an ApiResponse.
 */
using System.Text;
using BLL.Common;
using Newtonsoft.Json;

namespace BLL.Services {
    /// <summary>
    /// Calls the backend API and reads the ApiResponse that it answers.
    /// </summary>
    public class BaseService {
        protected readonly HttpClient _client;

        public BaseService(HttpClient client) {
            _client = client;
        }

        protected static string Escape(string? value) {
            // Null becomes an empty string, and "a b/c" becomes "a%20b%2Fc", so an id cannot add
            // path segments or query fields.
            return Uri.EscapeDataString(value ?? "");
        }

        protected static StringContent ToJson(object body) {
            return new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }

        protected async Task<ApiResponse<T>> Get<T>(string url) {
            return await Read<T>(await _client.GetAsync(url));
        }

        protected async Task<ApiResponse<T>> Post<T>(string url, object body) {
            return await Read<T>(await _client.PostAsync(url, ToJson(body)));
        }

        protected async Task<ApiResponse<T>> Read<T>(HttpResponseMessage response) {
            var json = await response.Content.ReadAsStringAsync();
            // An empty body gives a failure that carries the numeric status, for example "(502)",
            // instead of deserializing nothing.
            if (string.IsNullOrEmpty(json)) {
                return new ApiResponse<T>(false, "Máy chủ không phản hồi (" + (int)response.StatusCode + ")", default);
            }
            return JsonConvert.DeserializeObject<ApiResponse<T>>(json);
        }
    }
}
