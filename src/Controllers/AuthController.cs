/*
 * Serves the sign-in, sign-up and password-recovery pages and their JSON endpoints, and hands
 * every credential check to IAuthService. GET actions render views and fill ViewBag with provider
 * settings or query values. POST actions check ModelState, call the service, and then either
 * return the service result as JSON or add a follow-up URL through ResultJsonWithUrl. Successful
 * password and Google logins store the user id in the cache under "user-current", and Logout
 * clears the cache before calling the service. Registration and password recovery take two steps:
 * the first POST returns a URL to a confirmation page carrying userId and email, and that page's
 * POST submits a pin code and then points to Login.
 */
using BLL.Common;
using BLL.Requests;
using BLL.Services.Constracts;
using Facebook;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using FenvoLin.Base;

namespace FenvoLin.Controllers
{
    public class AuthController : BaseController
    {
        private readonly IAuthService _authService;
        /// <summary>
        /// This controller only writes the "user-current" entry, and it clears every entry on
        /// logout.
        /// </summary>
        private readonly ICacheCustom _cache;
        private readonly IConfiguration _configuration;
        public AuthController(IHttpContextAccessor contextAccessor, IAuthService authService, ICacheCustom cache, IConfiguration configuration) : base(contextAccessor)
        {
            _authService = authService;
            _cache = cache;
            _configuration = configuration;
        }

        public IActionResult Index()
        {
            return View();
        }

        public async Task<IActionResult> Login()
        {
            try
            {
                // A user who is already signed in never sees the login page and goes straight
                // home.
                if (_context.HttpContext.User.Identity.IsAuthenticated == true)
                {
                    return RedirectToHomePage();
                }
                var fb = new FacebookClient();
                // Built the same way in FacebookRedirect, because OAuth requires the redirect_uri
                // used with the returned code to match the one in the login URL exactly.
                var urlRedirect = GetFullUrlRedirect(Url.Action("FacebookRedirect", "Auth"));
                // The Facebook SDK only composes the dialog URL here. A missing client id throws
                // and ends on the error page.
                var loginUrl = fb.GetLoginUrl(new
                {
                    client_id = _configuration["Facebook:ClientId"] ?? throw new Exception("Facebook:ClientId was null"),
                    redirect_uri = urlRedirect,
                    scope = "public_profile,email",
                });
                ViewBag.Url = loginUrl;
                // Missing Google configuration also throws, which leads to the error redirect
                // instead of a half-configured view.
                ViewBag.GoogleClientId = _configuration["Google:ClientId"] ?? throw new Exception("Google:ClientId was null");
                return View();
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }

        public async Task<IActionResult> FacebookRedirect(string code)
        {
            try
            {
                // Under OAuth, the provider calls back without a code when sign-in is declined or
                // fails, so the flow starts again at Login.
                if (code is null)
                {
                    return RedirectToAction(nameof(Login));
                }
                var urlRedirect = GetFullUrlRedirect(Url.Action("FacebookRedirect", "Auth"));
                // The returned code travels in the AccessToken field together with the redirect
                // URL built above.
                var facebookRequest = new LoginFacebookRequest()
                {
                    AccessToken = code,
                    UrlRedirect = urlRedirect
                };
                var result = await _authService.LoginWithFacebook(facebookRequest);
                // Unlike the JSON logins, this path caches no user id, and a failure simply
                // restarts at Login.
                if (!result.IsSuccess)
                {
                    return RedirectToAction(nameof(Login));
                }
                return RedirectToAction("Index", "Home");
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Login([FromBody] LoginRequest loginRequest)
        {
            try
            {
                // Validation errors are turned into a message and returned as JSON through
                // IgnoreResult, not as an error status code.
                if (!ModelState.IsValid)
                {
                    var msgInValid = ValidateInput(ModelState);
                    return Json(IgnoreResult(msgInValid));
                }
                var result = await _authService.Login(loginRequest);
                if (!result.IsSuccess)
                {
                    return Json(result);
                }
                // Data is read without a null check, so the service must fill it whenever
                // IsSuccess is true.
                _cache.Set("user-current", result.Data.UserId);
                var url = Url.Action("Index", "Home");
                // The client receives the service result plus the home URL to navigate to.
                return ResultJsonWithUrl(result, url);
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }

        [HttpPost]
        public async Task<IActionResult> LoginGoogle([FromBody] LoginGoogleRequest loginRequest)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    var msgInValid = ValidateInput(ModelState);
                    return Json(IgnoreResult(msgInValid));
                }
                var result = await _authService.LoginWithGoogle(loginRequest);
                if (!result.IsSuccess)
                {
                    return Json(result);
                }
                // Uses the same key as password login, so the last successful login of either kind
                // replaces the stored id.
                _cache.Set("user-current", result.Data.UserId);
                var url = Url.Action("Index", "Home");
                return ResultJsonWithUrl(result, url);
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }

        public IActionResult Register()
        {
            if (_context.HttpContext.User.Identity.IsAuthenticated == true)
            {
                return RedirectToHomePage();
            }
            return View();
        }

        [HttpPost]
        public async Task<IActionResult> Register([FromBody] RegisterRequest registerRequest)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    var msgInValid = ValidateInput(ModelState);
                    return Json(IgnoreResult(msgInValid));
                }
                // The current host, including any port (for example "localhost:5001"), is copied
                // onto the request before the service is called.
                registerRequest.UrlRequest = _context.HttpContext.Request.Host.Value;
                var result = await _authService.Register(registerRequest);
                if (!result.IsSuccess)
                {
                    return Json(result);
                }
                var url = Url.Action("ConfirmRegister", "Auth", new
                {
                    userId = result.Data.UserId,
                    email = registerRequest.Email
                });
                return ResultJsonWithUrl(result, url);
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }

        public async Task<IActionResult> ConfirmRegister(string userId, string email)
        {
            // Both query values are required, and a null or empty value in either one sends the
            // user home instead of to the form.
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(email))
            {
                return RedirectToHomePage();
            }

            ViewBag.UserId = userId;
            ViewBag.Email = email;
            return View();
        }

        [HttpPost]
        public async Task<IActionResult> ConfirmRegister([FromBody] ConfirmPinCodeRequest confirmPinCodeRequest)
        {
            try
            {
                // No ModelState check is made here, so the pin request goes to the service as
                // bound.
                var result = await _authService.ConfirmRegister(confirmPinCodeRequest);
                if (!result.IsSuccess)
                {
                    return Json(result);
                }
                // A confirmed account is sent to Login and is not signed in automatically.
                var url = Url.Action("Login", "Auth");
                return ResultJsonWithUrl(result, url);
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }

        public async Task<IActionResult> Logout()
        {
            try
            {
                // The cache is cleared before the service call, so the cached user id is gone even
                // if Logout then throws.
                _cache.ClearAll();
                await _authService.Logout();
                return RedirectToHomePage();
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }

        public IActionResult ForgetPassword()
        {
            return View();
        }

        [HttpPost]
        public async Task<IActionResult> ForgetPassword(string email)
        {
            try
            {
                // Without [FromBody], email is bound from the form or query. A null or empty value
                // returns a failed ApiResponse with no data before the service is reached.
                if (string.IsNullOrEmpty(email))
                {
                    return Json(new ApiResponse<dynamic>(false, "Không được bỏ trống email", null));
                }
                var forgetPasswordRequest = new ForgetPasswordRequest()
                {
                    Email = email,
                    UrlRequest = _context.HttpContext.Request.Host.Value
                };
                var result = await _authService.ForgetPassword(forgetPasswordRequest);
                if (!result.IsSuccess)
                {
                    return Json(result);
                }
                // The userId from the service result is carried forward so the pin confirmation
                // page can show it alongside the email.
                var url = Url.Action("ConfirmPinCode", "Auth", new
                {
                    userId = result.Data.UserId,
                    email = email
                });
                return ResultJsonWithUrl(result, url);
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }

        public async Task<IActionResult> ConfirmPinCode(string userId, string email)
        {
            // Same guard as ConfirmRegister: both values must be present or the user is sent home.
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(email))
            {
                return RedirectToHomePage();
            }
            ViewBag.UserId = userId;
            ViewBag.Email = email;
            return View();
        }

        [HttpPost]
        public async Task<IActionResult> ConfirmPinCode([FromBody] ConfirmPinCodeRequest confirmPinCodeRequest)
        {
            try
            {
                // Calls ConfirmPincode, not ConfirmRegister, although both take a
                // ConfirmPinCodeRequest.
                var result = await _authService.ConfirmPincode(confirmPinCodeRequest);
                if (!result.IsSuccess)
                {
                    return Json(result);
                }
                // After the pin is accepted, the user continues at Login.
                var url = Url.Action("Login", "Auth");
                return ResultJsonWithUrl(result, url);
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }
    }
}
