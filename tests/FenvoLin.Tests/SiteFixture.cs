/*
 * Boots the API on a real Kestrel port, points the site at it through environment variables and
 * hands tests clients that drive the site. The API must be running before the variables are set,
 * and the site is built only after that. `SignUp` chains register, confirm and login on one
 * client, reading the confirmation pin straight from the API's `Db`. The extension methods turn
 * responses into decoded HTML, JSON elements or redirect targets so tests can assert on them
 * directly.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Api;
using Microsoft.AspNetCore.Mvc.Testing;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenvoLin.Tests {
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> {
    }

    /// <summary>
    /// The API stand-in on Kestrel and the site pointed at it, as the README starts them; the site
    /// keeps one cache for all, so the tests run one after another.
    /// </summary>
    public class SiteFixture : IDisposable {
        public readonly WebApplicationFactory<Api.Program> Api = new();
        public readonly WebApplicationFactory<Program> Site;

        public SiteFixture() {
            // Port 0 lets Kestrel pick a free port, so `BaseAddress` holds the real URL only after
            // `StartServer`.
            Api.UseKestrel(0);
            Api.StartServer();
            var apiUrl = Api.ClientOptions.BaseAddress.ToString();
            // These variables are process-wide, so they must be set before `Site` is constructed
            // for the site's configuration to see them; the double underscore in `Momo__Endpoint`
            // maps to the `Momo:Endpoint` key.
            Environment.SetEnvironmentVariable("BaseUrlApi", apiUrl);
            Environment.SetEnvironmentVariable("Momo__Endpoint", apiUrl + "momo/create");
            Site = new WebApplicationFactory<Program>();
        }

        /// <summary>
        /// Resolves the API's own `Db` from its service container, so tests read exactly the data
        /// the API serves.
        /// </summary>
        public Db Db => (Db)Api.Services.GetService(typeof(Db))!;

        public HttpClient Guest() {
            // Redirects are not followed, so callers can read the `Location` header; each client
            // keeps its own cookies and session.
            return Site.CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
        }

        /// <summary>
        /// Registers, confirms with the pin that the stand-in mailed, and logs in.
        /// </summary>
        public async Task<HttpClient> SignUp(string password = "secret1") {
            var client = Guest();
            // A fresh GUID in "N" form (32 hex digits) keeps every sign-up's email unique across
            // the shared API.
            var email = Guid.NewGuid().ToString("N") + "@fenvo.vn";
            var register = await client.Json("/Auth/Register", new { fullName = "Khách", email, password });
            var userId = register.GetProperty("result").GetProperty("data").GetProperty("userId").GetString();
            await client.Json("/Auth/ConfirmRegister", new { userId, pinCode = Pin(userId!) });
            await client.Json("/Auth/Login", new { email, password });
            return client;
        }

        /// <summary>
        /// Returns the pin stored on the account with that id; it throws if no such account exists.
        /// </summary>
        public string Pin(string userId) {
            return Db.Accounts.Find(a => a.Id == userId)!.PinCode!;
        }

        public void Dispose() {
            // The site is disposed before the API it calls.
            Site.Dispose();
            Api.Dispose();
        }
    }

    public static class HttpClientExtensions {
        public static async Task<string> Page(this HttpClient client, string url) {
            // HTML entities are decoded so assertions can use Vietnamese text and ₫ as written.
            return WebUtility.HtmlDecode(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
        }

        public static async Task<string> Post(this HttpClient client, string url) {
            return WebUtility.HtmlDecode(await (await client.PostAsync(url, null)).Content.ReadAsStringAsync());
        }

        public static async Task<JsonElement> Json(this HttpClient client, string url, object body) {
            var response = await client.PostAsJsonAsync(url, body);
            // The body is parsed whatever the status code, so error answers can be asserted as
            // well.
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement;
        }

        public static async Task<string?> Location(this HttpClient client, string url) {
            // Null when the response is not a redirect.
            return (await client.GetAsync(url)).Headers.Location?.OriginalString;
        }

        public static int Count(this string page, string text) {
            // The text is escaped so it matches literally; overlapping occurrences are counted
            // once.
            return System.Text.RegularExpressions.Regex.Matches(page, System.Text.RegularExpressions.Regex.Escape(text)).Count;
        }

        /// <summary>
        /// The message of a JSON answer, plain or next to a URL.
        /// </summary>
        public static string Message(this JsonElement json) {
            // Reads `message` from a `result` wrapper when one is present, otherwise from the
            // root.
            return (json.TryGetProperty("result", out var result) ? result : json).GetProperty("message").GetString()!;
        }
    }
}
