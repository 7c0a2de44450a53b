/*
 * Account operations that AuthService implements. The three login methods also sign the user in to
 * the site on success. RefeshToken and Logout need a user signed in that way, since they send the
 * token kept at that sign-in, and Logout signs the user out of the site whatever the API answers.
 */
using BLL.Common;
using BLL.Requests;
using BLL.Responses;
using Microsoft.AspNetCore.Http;

namespace BLL.Services.Constracts {
    public interface IAuthService {
        Task<ApiResponse<LoginResponse>> Login(LoginRequest loginRequest);
        Task<ApiResponse<LoginResponse>> LoginWithGoogle(LoginGoogleRequest loginGoogleRequest);
        Task<ApiResponse<LoginResponse>> LoginWithFacebook(LoginFacebookRequest loginFacebookRequest);
        Task<ApiResponse<string>> RefeshToken();
        Task<ApiResponse<string>> Logout();
        Task<ApiResponse<RegisterResponse>> Register(RegisterRequest registerRequest);
        Task<ApiResponse<string>> ConfirmRegister(ConfirmPinCodeRequest confirmPinCodeRequest);
        Task<ApiResponse<RegisterResponse>> ForgetPassword(ForgetPasswordRequest forgetPasswordRequest);
        Task<ApiResponse<string>> ConfirmPincode(ConfirmPinCodeRequest confirmPinCodeRequest);
        Task<ApiResponse<InformationResponse>> Information(string userId);
        Task<ApiResponse<string>> UpdateInformation(UpdateInformationRequest updateInformationRequest, IFormFile? image);
        Task<ApiResponse<string>> ChangePassword(ChangePasswordRequest changePasswordRequest);
    }
}
