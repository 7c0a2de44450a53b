using System.Security.Claims;
using BLL.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace FenvoLin.Base {
    /// <summary>
    /// What every controller of the site shares: redirects, the signed-in user and the JSON
    /// answers that the pages' script reads.
    /// </summary>
    public class BaseController : Controller {
        protected readonly IHttpContextAccessor _context;

        public BaseController(IHttpContextAccessor context) {
            _context = context;
        }

        protected IActionResult RedirectToHomePage() {
            return RedirectToAction("Index", "Home");
        }

        protected IActionResult RedirectToErrorPage(string message) {
            return RedirectToAction("Error", "Home", new { message });
        }

        protected IActionResult RedirectToHomePagePartialView() {
            return ScriptRedirect("/Home/Index");
        }

        protected IActionResult RedirectToLoginPagePartialView() {
            return ScriptRedirect("/Auth/Login");
        }

        /// <summary>
        /// For actions called by script: an answer that moves the browser when the page runs it.
        /// </summary>
        private IActionResult ScriptRedirect(string url) {
            return Content("<script>window.location.href='" + url + "';</script>", "text/html");
        }

        protected string GetUserIdCurrent() {
            return _context.HttpContext.User.FindFirst(ClaimTypes.NameIdentifier)?.Value;
        }

        protected string GetFullUrlRedirect(string path) {
            var request = _context.HttpContext.Request;
            return request.Scheme + "://" + request.Host + path;
        }

        protected ApiResponse<string> IgnoreResult(string message) {
            return new ApiResponse<string>(false, message, null);
        }

        protected ApiResponse<string> AcceptResult(string message) {
            return new ApiResponse<string>(true, message, null);
        }

        /// <summary>
        /// The result, which may be null, and the URL of the page to follow.
        /// </summary>
        protected IActionResult ResultJsonWithUrl(object? result, string url) {
            return Json(new { result, url });
        }

        protected string ValidateInput(ModelStateDictionary modelState) {
            var messages = modelState.Values.SelectMany(x => x.Errors).Select(x => x.ErrorMessage);
            return string.Join("\n", messages);
        }
    }
}
