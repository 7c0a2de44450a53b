/*
 * Serves the signed-in user's account pages: viewing and updating profile information, changing
 * the avatar and changing the password. Every action has the AuthenticateRedirect filter and also
 * calls RefeshToken itself, going back to the home page when that fails. Profile data is read
 * through ICacheCustom under a per-user key from CacheKey.CreateCacheKey and is filled from
 * IAuthService when missing. Any successful update removes that key, so the next GET of
 * Information loads the data again. Posts reply with JSON, and exceptions send the user to the
 * error page in most actions.
 */
using BLL.Common;
using BLL.Requests;
using BLL.Responses;
using BLL.Services.Constracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using FenvoLin.Base;
using FenvoLin.Filters;

namespace FenvoLin.Controllers {
    public class AccountController : BaseController {
        private readonly IAuthService _authService;
        private readonly ICacheCustom _cache;
        
        public AccountController(IHttpContextAccessor contextAccessor, IAuthService authService, ICacheCustom cache) : base(contextAccessor) {
            _authService = authService;
            _cache = cache;
        }

        /// <summary>
        /// Renders the default view with no model and does no token or cache work.
        /// </summary>
        public IActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Reads from the cache first. On a miss it calls IAuthService.Information and stores the
        /// result, so later GETs by the same user skip the service until an update removes the key.
        /// </summary>
        [AuthenticateRedirect]
        public async Task<IActionResult> Information() {
            try {
                var responseRefeshToken = await _authService.RefeshToken();
                if (!responseRefeshToken.IsSuccess) {
                    return RedirectToHomePage();
                }
                string userId = GetUserIdCurrent();
                string cacheKeyInformation = CacheKey.CreateCacheKey("information-current", userId);
                InformationResponse information = _cache.Get<InformationResponse>(cacheKeyInformation);
                if (information == null) {
                    ApiResponse<InformationResponse> responseGetInformationCurrent = await _authService.Information(userId);
                    if (!responseGetInformationCurrent.IsSuccess) {
                        return RedirectToErrorPage(responseGetInformationCurrent.Message);
                    }
                    information = responseGetInformationCurrent.Data;
                    _cache.Set(cacheKeyInformation, information);
                    // Written only on a cache miss, and under one fixed key for all users rather
                    // than the per-user key above.
                    _cache.Set("user-current",userId);
                }
                ViewBag.UserId = userId;
                return View(information);
            }
            catch (Exception exception) {
                return RedirectToErrorPage(exception.Message);
            }
        }

        /// <summary>
        /// Binds the update from the JSON body. On success the client gets the service reply
        /// together with the URL of the Information page.
        /// </summary>
        [HttpPost]
        [AuthenticateRedirect]
        public async Task<IActionResult> Information([FromBody] UpdateInformationRequest updateInformationRequest) {
            try {
                var responseRefeshToken = await _authService.RefeshToken();
                if (!responseRefeshToken.IsSuccess) {
                    return RedirectToHomePage();
                }

                string userIdCurrent = GetUserIdCurrent();
                // Overwritten with the signed-in user's id, so the update always targets the
                // current user whatever the body held.
                updateInformationRequest.UserId = userIdCurrent;
                // Null means no image is sent. UpdateAvatar does the reverse: it sends the image
                // with an otherwise empty request.
                ApiResponse<string> responseUpdateInformation = await _authService.UpdateInformation(updateInformationRequest,null);
                if (!responseUpdateInformation.IsSuccess) {
                    return Json(responseUpdateInformation);
                }
                string cacheKeyInformation = CacheKey.CreateCacheKey("information-current", userIdCurrent);
                // Dropping the cached copy makes the next GET fetch the changed data.
                _cache.Remove(cacheKeyInformation);
                string url = Url.Action(nameof(Information),"Account");
                return ResultJsonWithUrl(responseUpdateInformation,url);
            }
            catch (Exception exception) {
                return RedirectToErrorPage(exception.Message);
            }
        }

        [HttpPost]
        [AuthenticateRedirect]
        public async Task<IActionResult> UpdateAvatar(IFormFile image) {
            try {
                // Checked before RefeshToken, so a missing file gets a JSON answer without any
                // service call.
                if (image == null) {
                    return Json(IgnoreResult("Vui lòng chọn ảnh"));
                }
                var responseRefeshToken = await _authService.RefeshToken();
                if (!responseRefeshToken.IsSuccess) {
                    return RedirectToHomePage();
                }
                UpdateInformationRequest updateInformationRequest = new UpdateInformationRequest();
                string userIdCurrent = GetUserIdCurrent();
                updateInformationRequest.UserId = userIdCurrent;
                ApiResponse<string> responseUpdateInformation = await _authService.UpdateInformation(updateInformationRequest, image);
                if (!responseUpdateInformation.IsSuccess) {
                    return Json(responseUpdateInformation);
                }
                string cacheKeyInformation = CacheKey.CreateCacheKey("information-current", userIdCurrent);
                _cache.Remove(cacheKeyInformation);
                string url = Url.Action(nameof(Information), "Account");
                return ResultJsonWithUrl(responseUpdateInformation, url);
            }
            catch (Exception) {
                // Here the exception message is dropped, and a partial-view redirect to the home
                // page is returned instead of the error page.
                return RedirectToHomePagePartialView();
            }
        }

        [HttpPost]
        [AuthenticateRedirect]
        public async Task<IActionResult> ChangePassword([FromBody] ChangePasswordRequest changePasswordRequest) {
            try {
                var responseRefeshToken = await _authService.RefeshToken();
                if (!responseRefeshToken.IsSuccess) {
                    return RedirectToHomePage();
                }
                ApiResponse<string> responseChangePassword = await _authService.ChangePassword(changePasswordRequest);
                // The service reply goes back as JSON whether it succeeded or failed. A password
                // change touches no cached data.
                return Json(responseChangePassword);
            }
            catch (Exception exception) {
                return RedirectToErrorPage(exception.Message);
            }
        }
    }
}
