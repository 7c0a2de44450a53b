/*
 * Sends account requests to the backend through the inherited Get, Post and Read helpers and turns
 * their answers into the site's own sign-in state. The three login methods share SignIn, which
 * writes the authentication cookie only on success. RefeshToken and Logout share PostWithToken,
 * which reads the API token back from that cookie's claims, so they work only after a successful
 * login in an earlier request. The other calls post or get plain JSON with no token.
 */
using System.Net.Http.Headers;
using System.Security.Claims;
using BLL.Common;
using BLL.Common.ConstantUrlApi;
using BLL.Requests;
using BLL.Responses;
using BLL.Services.Constracts;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;

namespace BLL.Services {
    /// <summary>
    /// Accounts on the API. A successful login signs the user in to the site with the "Cookies"
    /// scheme, keeping the user id and the API's session token as claims.
    /// </summary>
    public class AuthService : BaseService, IAuthService {
        /// <summary>
        /// Gives the HttpContext of the request being served, which is used to sign in, sign out
        /// and read the Token claim.
        /// </summary>
        private readonly IHttpContextAccessor _context;

        public AuthService(HttpClient client, IHttpContextAccessor context) : base(client) {
            _context = context;
        }

        public async Task<ApiResponse<LoginResponse>> Login(LoginRequest loginRequest) {
            return await SignIn(await Post<LoginResponse>(VelneVanService.Login, loginRequest));
        }

        public async Task<ApiResponse<LoginResponse>> LoginWithGoogle(LoginGoogleRequest loginGoogleRequest) {
            return await SignIn(await Post<LoginResponse>(VelneVanService.LoginGoogle, loginGoogleRequest));
        }

        public async Task<ApiResponse<LoginResponse>> LoginWithFacebook(LoginFacebookRequest loginFacebookRequest) {
            return await SignIn(await Post<LoginResponse>(VelneVanService.LoginFacebook, loginFacebookRequest));
        }

        /// <summary>
        /// Returns a failed response untouched and writes no cookie. On success it relies on Data
        /// holding UserId and Token, which become the NameIdentifier and Token claims.
        /// </summary>
        private async Task<ApiResponse<LoginResponse>> SignIn(ApiResponse<LoginResponse> response) {
            if (response.IsSuccess) {
                var claims = new List<Claim> {
                    new Claim(ClaimTypes.NameIdentifier, response.Data.UserId),
                    new Claim("Token", response.Data.Token)
                };
                // Passing the "Cookies" authentication type makes the identity count as
                // authenticated; Logout signs out of the same scheme name.
                var principal = new ClaimsPrincipal(new ClaimsIdentity(claims, "Cookies"));
                await _context.HttpContext.SignInAsync("Cookies", principal);
            }
            return response;
        }

        /// <summary>
        /// Asks the API whether the session of the signed-in user is still live.
        /// </summary>
        public async Task<ApiResponse<string>> RefeshToken() {
            return await PostWithToken(VelneVanService.RefreshToken);
        }

        /// <summary>
        /// The API is called first, while the token can still be read from the user's claims. The
        /// cookie is removed whatever the API answered, even when no token was found.
        /// </summary>
        public async Task<ApiResponse<string>> Logout() {
            var response = await PostWithToken(VelneVanService.Logout);
            await _context.HttpContext.SignOutAsync("Cookies");
            return response;
        }

        /// <summary>
        /// With no Token claim it returns a failure with a not-signed-in message and sends nothing.
        /// Otherwise it posts an empty body with the token as a Bearer header.
        /// </summary>
        private async Task<ApiResponse<string>> PostWithToken(string url) {
            var token = _context.HttpContext.User.FindFirst("Token")?.Value;
            if (token == null) {
                return new ApiResponse<string>(false, "Bạn chưa đăng nhập", null);
            }
            var request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return await Read<string>(await _client.SendAsync(request));
        }

        public async Task<ApiResponse<RegisterResponse>> Register(RegisterRequest registerRequest) {
            return await Post<RegisterResponse>(VelneVanService.Register, registerRequest);
        }

        public async Task<ApiResponse<string>> ConfirmRegister(ConfirmPinCodeRequest confirmPinCodeRequest) {
            return await Post<string>(VelneVanService.ConfirmRegister, confirmPinCodeRequest);
        }

        public async Task<ApiResponse<RegisterResponse>> ForgetPassword(ForgetPasswordRequest forgetPasswordRequest) {
            return await Post<RegisterResponse>(VelneVanService.ForgetPassword, forgetPasswordRequest);
        }

        public async Task<ApiResponse<string>> ConfirmPincode(ConfirmPinCodeRequest confirmPinCodeRequest) {
            return await Post<string>(VelneVanService.ConfirmPinCode, confirmPinCodeRequest);
        }

        public async Task<ApiResponse<InformationResponse>> Information(string userId) {
            // The id is escaped, so a null id yields the Users path alone.
            return await Get<InformationResponse>(VelneVanService.Users + Escape(userId));
        }

        /// <summary>
        /// Sends the profile fields that are set, and the avatar when one is given, as a form.
        /// </summary>
        public async Task<ApiResponse<string>> UpdateInformation(UpdateInformationRequest updateInformationRequest, IFormFile? image) {
            // Every public property of UpdateInformationRequest is cast to string, so a property
            // of any other type makes the cast throw. Null fields are left out of the form, and
            // each part is named after its property.
            var content = new MultipartFormDataContent();
            foreach (var property in typeof(UpdateInformationRequest).GetProperties()) {
                var value = (string?)property.GetValue(updateInformationRequest);
                if (value != null) {
                    content.Add(new StringContent(value), property.Name);
                }
            }
            if (image != null) {
                var file = new StreamContent(image.OpenReadStream());
                file.Headers.TryAddWithoutValidation("Content-Type", image.ContentType);
                // The file goes in a part named "image", with its original file name and the
                // Content-Type the browser gave.
                content.Add(file, "image", image.FileName);
            }
            // Posted to the Users path with no id and no Bearer token.
            return await Read<string>(await _client.PostAsync(VelneVanService.Users, content));
        }

        public async Task<ApiResponse<string>> ChangePassword(ChangePasswordRequest changePasswordRequest) {
            return await Post<string>(VelneVanService.ChangePassword, changePasswordRequest);
        }
    }
}
