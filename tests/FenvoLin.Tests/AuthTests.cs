/*
 * Walks the sign-in flows end to end: register, confirm with the pin, log in, log out, reset a
 * forgotten password, and sign in through Google and Facebook. Each flow goes through the site's
 * Auth actions to the stub API. The messages checked here come either from the site's own form
 * checks or from the API's answers, such as a duplicate email or an unconfirmed account. Pins are
 * read back through the fixture, because the API only logs them.
 */
using System.Text;

namespace FenvoLin.Tests {
    [Collection("site")]
    public class AuthTests {
        private readonly SiteFixture _site;

        public AuthTests(SiteFixture site) {
            _site = site;
        }

        [Fact]
        public async Task LoginPageOffersFacebookAndGoogleAndSendsSignedInUsersHome() {
            var page = await _site.Guest().Page("/Auth/Login");
            // The Facebook dialog link carries the client id and the URL-encoded return address,
            // so the expected text has %3A%2F%2F for :// and %2F for each slash.
            Assert.Contains("https://www.facebook.com/dialog/oauth?client_id=facebook-client-id&redirect_uri=http%3A%2F%2Flocalhost%2FAuth%2FFacebookRedirect", page);
            Assert.Contains("data-client_id=\"google-client-id.apps.googleusercontent.com\"", page);
            var client = await _site.SignUp();
            // A signed-in user who opens the login page is redirected home instead.
            Assert.Equal("/", await client.Location("/Auth/Login"));
        }

        [Fact]
        public async Task RegisterConfirmAndLoginWithTheCookie() {
            var client = _site.Guest();
            // The stub API never checks the shape of an email, so this message comes from the
            // site's own form check.
            var invalid = await client.Json("/Auth/Register", new { fullName = "An", email = "not-an-email", password = "secret1" });
            Assert.Equal("Email không hợp lệ", invalid.Message());
            var register = await client.Json("/Auth/Register", new { fullName = "An", email = "an@fenvo.vn", password = "secret1" });
            // The API's RegisterResponse comes back wrapped under result.data with camel-case
            // names, and the next-step url carries both the user id and the email.
            var userId = register.GetProperty("result").GetProperty("data").GetProperty("userId").GetString()!;
            Assert.Equal("/Auth/ConfirmRegister?userId=" + userId + "&email=an@fenvo.vn", register.GetProperty("url").GetString());
            Assert.Contains("an@fenvo.vn", await client.Page("/Auth/ConfirmRegister?userId=" + userId + "&email=an@fenvo.vn"));
            // Registering the same email again hits the API's duplicate check.
            Assert.Equal("Email đã được sử dụng", (await client.Json("/Auth/Register", new { fullName = "An", email = "an@fenvo.vn", password = "secret1" })).Message());

            // The account exists but is not confirmed, so login stops at that check before the
            // password is compared.
            Assert.Equal("Tài khoản chưa được xác thực", (await client.Json("/Auth/Login", new { email = "an@fenvo.vn", password = "secret1" })).Message());
            // A pin that differs from the one stored for the user makes the API's WithPin give
            // null, and this message comes back.
            Assert.Equal("Mã PIN không đúng", (await client.Json("/Auth/ConfirmRegister", new { userId, pinCode = "x" })).Message());
            var confirm = await client.Json("/Auth/ConfirmRegister", new { userId, pinCode = _site.Pin(userId) });
            Assert.Equal("/Auth/Login", confirm.GetProperty("url").GetString());

            // A missing password is caught by the site's form check, not by the API.
            Assert.Equal("Không được bỏ trống mật khẩu", (await client.Json("/Auth/Login", new { email = "an@fenvo.vn" })).Message());
            Assert.Equal("Mật khẩu không đúng", (await client.Json("/Auth/Login", new { email = "an@fenvo.vn", password = "wrong12" })).Message());
            // The login is posted raw rather than through Json so that the Set-Cookie headers of
            // its answer can be inspected.
            var response = await client.PostAsJsonAsync("/Auth/Login", new { email = "an@fenvo.vn", password = "secret1" });
            Assert.Contains(response.Headers.GetValues("Set-Cookie"), cookie => cookie.StartsWith("LoginSuccess="));
            Assert.Contains("an@fenvo.vn", await client.Page("/Account/Information"));
        }

        [Fact]
        public async Task GoogleLoginSignsInTheAccountOfTheToken() {
            var client = _site.Guest();
            // The 34-byte JSON gives 48 base64 characters ending in ==, and trimming leaves 46.
            // The stub pads (4 - 46 % 4) % 4 = 2 back before decoding, so this covers the unpadded
            // form of a real token.
            var payload = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"email\":\"g@gmail.com\",\"name\":\"G\"}")).TrimEnd('=');
            // The token needs exactly three dot-separated parts, and only the middle one is read.
            var login = await client.Json("/Auth/LoginGoogle", new { idToken = "h." + payload + ".s" });
            Assert.Equal("/", login.GetProperty("url").GetString());
            Assert.Contains("g@gmail.com", await client.Page("/Account/Information"));
        }

        [Fact]
        public async Task FacebookReturnSignsInWithTheCode() {
            var client = _site.Guest();
            // A return without a code is sent back to the login page.
            Assert.Equal("/Auth/Login", await client.Location("/Auth/FacebookRedirect"));
            Assert.Equal("/", await client.Location("/Auth/FacebookRedirect?code=fb42"));
            // The stub API names a Facebook account after the code, so the profile shows
            // facebook-fb42.
            Assert.Contains("facebook-fb42", await client.Page("/Account/Information"));
        }

        [Fact]
        public async Task LogoutEndsTheApiSessionSoTheOldCookieIsRefused() {
            var client = await _site.SignUp();
            var stolen = _site.Guest();
            // This request is made only to capture the cookies the signed-in client actually
            // sends, which are then copied onto a second client.
            var response = await client.GetAsync("/Cart/HistoryOrder");
            Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);
            foreach (var value in response.RequestMessage!.Headers.GetValues("Cookie")) {
                stolen.DefaultRequestHeaders.Add("Cookie", value);
            }
            // Logging out removes the session token from the API, so both the original client and
            // the copy are refused afterwards.
            Assert.Equal("/", await client.Location("/Auth/Logout"));
            Assert.Equal("/Auth/Login", await client.Location("/Cart/HistoryOrder"));
            Assert.Equal("/Auth/Login", await stolen.Location("/Cart/CartCurrent"));
            // For this partial request the site answers with a script that moves the browser to
            // the login page, and it also clears the LoginSuccess cookie.
            var partial = await stolen.PostAsync("/Cart/AddProductToCart?idProduct=hcm-s1-p2", null);
            Assert.Contains("window.location.href='/Auth/Login'", await partial.Content.ReadAsStringAsync());
            Assert.Contains(partial.Headers.GetValues("Set-Cookie"), value => value.StartsWith("LoginSuccess=;"));
        }

        [Fact]
        public async Task ForgottenPasswordIsResetWithThePin() {
            var client = _site.Guest();
            Assert.Equal("Không được bỏ trống email", (await client.Json("/Auth/ForgetPassword", new { })).Message());
            // The email is fresh on each run because every test in the collection shares the
            // fixture's Db, where a repeated email would be refused as already used.
            var email = Guid.NewGuid().ToString("N") + "@fenvo.vn";
            await client.Json("/Auth/Register", new { fullName = "B", email, password = "secret1" });
            // The email is sent as form fields rather than JSON, and the same action still accepts
            // it.
            var forget = await client.PostAsync("/Auth/ForgetPassword", new FormUrlEncodedContent(new Dictionary<string, string> { ["email"] = email }));
            var url = System.Text.Json.JsonDocument.Parse(await forget.Content.ReadAsStringAsync()).RootElement.GetProperty("url").GetString()!;
            Assert.StartsWith("/Auth/ConfirmPinCode?userId=", url);
            Assert.Contains(email, await client.Page(url));
            // The returned url is relative, so a placeholder host is put in front of it only to
            // let Uri parse its query for userId.
            var userId = System.Web.HttpUtility.ParseQueryString(new Uri("http://x" + url).Query)["userId"]!;
            // Confirming with the pin also sets the new password, which the next login then uses.
            var confirm = await client.Json("/Auth/ConfirmPinCode", new { userId, pinCode = _site.Pin(userId), newPassword = "secret9" });
            Assert.Equal("/Auth/Login", confirm.GetProperty("url").GetString());
            Assert.Equal("/", (await client.Json("/Auth/Login", new { email, password = "secret9" })).GetProperty("url").GetString());
        }
    }
}
