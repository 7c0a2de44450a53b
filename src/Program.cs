/*
 * Starts the web app. It reads the API base URL, switches logging to NLog, and registers MVC, the
 * memory cache, HTTP context access and the app's services. It then sets up cookie sign-in, builds
 * the middleware pipeline and runs. Any exception during startup or while running is logged and
 * thrown again.
 */
using BLL.Common.ConstantUrlApi;
using BLL.Common;
using FenvoLin.Configurations;
using NLog;
using NLog.Web;
using Microsoft.AspNetCore.Authentication.Cookies;

namespace FenvoLin {
    public class Program {
        public static void Main(string[] args) {
            var logger = NLog.LogManager.Setup().LoadConfigurationFromAppSettings().GetCurrentClassLogger();
            try {
                var builder = WebApplication.CreateBuilder(args);

                // BaseUrlApi must be set; if the key is missing, ToString throws and the catch
                // below handles it. The static IP gets the base URL with the api suffix added.
                VelneVanService.IP = builder.Configuration["BaseUrlApi"].ToString() + "api";

                // Removes the default providers so that NLog alone receives log output.
                builder.Logging.ClearProviders();
                builder.Host.UseNLog();

                // Add services to the container.
                builder.Services.AddControllersWithViews();
                builder.Services.AddMemoryCache();
                builder.Services.AddMvc();
                builder.Services.AddHttpContextAccessor();
                builder.Services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();

                ConfigurationDI.AddServiceDI(builder.Services, builder.Configuration["BaseUrlApi"].ToString());


                builder.Services
                .AddAuthentication("Cookies")
                .AddCookie("Cookies", o => {
                    o.Cookie.Name = "LoginSuccess";
                    // A sign-in cookie lasts 15 days. Anonymous and forbidden requests are both
                    // sent to /Home/Index.
                    o.ExpireTimeSpan = TimeSpan.FromDays(15);
                    o.LoginPath = "/Home/Index";
                    o.LogoutPath = "/Home/Logout";
                    o.AccessDeniedPath = "/Home/Index";

                });

                var app = builder.Build();

                // Configure the HTTP request pipeline.
                if (!app.Environment.IsDevelopment()) {
                    app.UseExceptionHandler("/Home/Error");
                    app.UseHsts();
                }

                app.UseHttpsRedirection();
                app.UseStaticFiles();
                // Error status codes with no body redirect to the error page. The query text is
                // fixed, so every status code carries the same message.
                app.UseStatusCodePagesWithRedirects("/Home/Error?message=ERROR%20404");

                app.UseRouting();

                // Authentication has to run after routing and before authorization so that the
                // user from the cookie is set for the filters and actions.
                app.UseAuthentication();
                app.UseAuthorization();

                app.MapControllerRoute(
                    name: "default",
                    pattern: "{controller=Home}/{action=Index}/{id?}");
                app.Run();
            }
            catch (Exception exception) {
                // Logged with its stack trace and thrown again, so the host sees the failure.
                logger.Error(exception, exception.Message);
                throw;
            }
        }
    }
}
