/*
 * Drives the site's account pages as a guest or as a freshly signed-up user through the shared
 * "site" fixture, and checks the HTML and JSON the site returns. Updates reach the in-memory stub
 * API, and each test reloads /Account/Information to read back what the API stored. The last test
 * edits the fixture's Db directly, which leaves a session whose account no longer exists.
 */
using System.Net.Http.Headers;

namespace FenvoLin.Tests {
    [Collection("site")]
    public class AccountTests {
        private readonly SiteFixture _site;

        public AccountTests(SiteFixture site) {
            _site = site;
        }

        [Fact]
        public async Task GuestIsSentToLogin() {
            Assert.Equal("/Auth/Login", await _site.Guest().Location("/Account/Information"));
        }

        [Fact]
        public async Task ProfileIsUpdatedAndShownAgain() {
            var client = await _site.SignUp();
            // SignUp's account starts with the full name Khách, which the form shows before the
            // update.
            Assert.Contains("value=\"Khách\"", await client.Page("/Account/Information"));
            // The JSON answer carries the url the page script goes to next, and a successful
            // update points back to the profile.
            var update = await client.Json("/Account/Information", new { fullName = "Trần Bình", phoneNumber = "0901234567", address = "12 Lê Lợi" });
            Assert.Equal("/Account/Information", update.GetProperty("url").GetString());
            var page = await client.Page("/Account/Information");
            Assert.Contains("value=\"Trần Bình\"", page);
            Assert.Contains("value=\"0901234567\"", page);
        }

        [Fact]
        public async Task AvatarIsRequiredAndThenShown() {
            var client = await _site.SignUp();
            // An empty multipart form has no image part, and the message may come back
            // JSON-escaped, so Regex.Unescape restores the Vietnamese text before the check.
            var none = await client.PostAsync("/Account/UpdateAvatar", new MultipartFormDataContent());
            Assert.Contains("Vui lòng chọn ảnh", System.Text.RegularExpressions.Regex.Unescape(await none.Content.ReadAsStringAsync()));
            // The four bytes give iVBORw== in base64, and the API's /users handler stores the
            // avatar as data:, the content type, ;base64, and that text, so the profile shows
            // exactly that image source.
            var image = new ByteArrayContent(new byte[] { 137, 80, 78, 71 });
            image.Headers.ContentType = new MediaTypeHeaderValue("image/png");
            var form = new MultipartFormDataContent { { image, "image", "a.png" } };
            await client.PostAsync("/Account/UpdateAvatar", form);
            Assert.Contains("<img src=\"data:image/png;base64,iVBORw==\"", await client.Page("/Account/Information"));
        }

        [Fact]
        public async Task PasswordChangesOnlyWithTheOldOne() {
            var client = await _site.SignUp();
            var page = await client.Page("/Account/Information");
            // The user id is the text after the hidden UserId input's value=" up to the next
            // quote, and the email is the text after Email: up to the next tag.
            var userId = page.Split("name=\"UserId\" type=\"hidden\" value=\"")[1].Split('"')[0];
            var email = page.Split("Email: ")[1].Split('<')[0];
            // This relies on SignUp's account having the password secret1, and a wrong old
            // password fails before the new one is looked at.
            Assert.Equal("Mật khẩu cũ không đúng", (await client.Json("/Account/ChangePassword", new { userId, oldPassword = "nope", newPassword = "secret2" })).Message());
            Assert.True((await client.Json("/Account/ChangePassword", new { userId, oldPassword = "secret1", newPassword = "secret2" })).GetProperty("isSuccess").GetBoolean());
            // A separate guest logs in with the new password, which shows the API stored the
            // password and not just this client's state.
            Assert.Equal("/", (await _site.Guest().Json("/Auth/Login", new { email, password = "secret2" })).GetProperty("url").GetString());
        }

        [Fact]
        public async Task ProfileTheApiCannotFindShowsTheErrorPage() {
            var client = _site.Guest();
            // A Facebook return with the code gone signs this guest in as the account
            // facebook-gone, which the stub API creates on the spot.
            await client.Location("/Auth/FacebookRedirect?code=gone");
            // Removing that account from the fixture's Db leaves the session pointing at a user id
            // the API no longer finds, so the profile lookup fails and the site redirects to its
            // error page.
            _site.Db.Accounts.RemoveAll(a => a.Email == "facebook-gone");
            Assert.StartsWith("/Home/Error?message=", await client.Location("/Account/Information"));
        }
    }
}
