/*
 * Guards full-page actions. An anonymous user, a failed RefeshToken or an exception clears the
 * whole cache, logs out through IAuthService and redirects to ~/Auth/Login; otherwise the action
 * runs.
 */
using BLL.Services.Constracts;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace FenvoLin.Filters {
    public class AuthenticateRedirect : Attribute, IAsyncActionFilter {
        /// <summary>
        /// MVC awaits the check; the action runs only when the check set no result.
        /// </summary>
        public async Task OnActionExecutionAsync(ActionExecutingContext context, ActionExecutionDelegate next) {
            ICacheCustom _cache = context.HttpContext.RequestServices.GetService<ICacheCustom>();
            IAuthService _authService = context.HttpContext.RequestServices.GetService<IAuthService>();
            try {
                // The identity comes from the sign-in cookie, so an anonymous request never
                // reaches RefeshToken.
                if (!context.HttpContext.User.Identity.IsAuthenticated) {
                    await Logout(context, _cache, _authService);
                    return;
                }
                var responseRefeshToken = await _authService.RefeshToken();
                if (!responseRefeshToken.IsSuccess) {
                    // These are the same three steps as Logout, written inline. Local cached data
                    // is cleared before the service logout, and then the redirect is set, which
                    // keeps the action from running.
                    _cache.ClearAll();
                    await _authService.Logout();
                    context.Result = new RedirectResult("~/Auth/Login");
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
            context.Result = new RedirectResult("~/Auth/Login");
        }
    }
}
