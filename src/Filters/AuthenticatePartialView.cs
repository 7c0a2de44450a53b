/*
 * Guards actions whose output is placed inside a page. An anonymous user, a failed RefeshToken or
 * any exception clears the whole cache, logs out through IAuthService and returns a script that
 * sends the browser to /Auth/Login.
 */
using BLL.Services.Constracts;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace FenvoLin.Filters {
    public class AuthenticatePartialView : Attribute, IAsyncActionFilter {
        /// <summary>
        /// MVC awaits the check; the action runs only when the check set no result.
        /// </summary>
        public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next) {
            ICacheCustom _cache = context.HttpContext.RequestServices.GetService<ICacheCustom>();
            IAuthService _authService = context.HttpContext.RequestServices.GetService<IAuthService>();
            try {
                if (!context.HttpContext.User.Identity.IsAuthenticated) {
                    // The return skips the final check, so next is never called for an anonymous
                    // user.
                    await Logout(context, _cache, _authService);
                    return;
                }
                var responseRefeshToken = await _authService.RefeshToken();
                if (!responseRefeshToken.IsSuccess) {
                    await Logout(context, _cache, _authService);
                }
            }
            catch {
                await Logout(context, _cache, _authService);
            }
            if (context.Result == null) {
                await next();
            }
        }

        private async Task Logout(ActionExecutingContext context, ICacheCustom _cache, IAuthService _authService) {
            _cache.ClearAll();
            await _authService.Logout();
            // Setting Result stops the action. The script changes window.location, which moves the
            // whole page even when this text is inserted into only part of it.
            context.Result = new ContentResult { Content = "<script>window.location.href='/Auth/Login';</script>", ContentType = "text" };
        }
    }
}
