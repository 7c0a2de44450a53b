// Stands in for the site's backend REST API (and, under /momo, for the Momo wallet): the paths that
// BLL's services call, over the in-memory data of Db, answering BLL's ApiResponse. Mail is its log.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using BLL.Common;
using BLL.Requests;
using BLL.Responses;
using Microsoft.AspNetCore.WebUtilities;

namespace Api {
    public class Program {
        public static void Main(string[] args) {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddSingleton<Db>();
            var app = builder.Build();
            var db = app.Services.GetRequiredService<Db>();
            // One request at a time over the shared lists.
            var gate = new SemaphoreSlim(1);
            app.Use(async (context, next) => {
                await gate.WaitAsync();
                try {
                    await next();
                }
                finally {
                    gate.Release();
                }
            });
            var api = app.MapGroup("/api");

            api.MapGet("/province/cities", () => Ok(db.Cities));
            api.MapGet("/province/cities/{id}", (string id) => Found(db.Cities.Find(c => c.Id == id), "Không tìm thấy thành phố"));
            api.MapGet("/province/city-default", () => Ok(db.Cities[0]));
            api.MapGet("/province/districts", (string? idCity) => Ok(db.Districts.FindAll(d => d.IdCity == idCity)));
            api.MapGet("/province/wards", (string? idDistrict) => Ok(db.Wards.FindAll(w => w.IdDistrict == idDistrict)));
            api.MapGet("/consumptypes/categories", (string? idCity) => Ok(db.Categories.FindAll(c => c.IdCity == idCity)));
            api.MapGet("/consumptypes", (string? idCategoryConsumpType) => Ok(db.ConsumpTypes.FindAll(t => t.IdCategoryConsumpType == idCategoryConsumpType)));

            api.MapPost("/stores/search", (SearchStoreRequest request) => {
                var stores = db.Stores.Where(s => (request.IdCity == null || s.IdCity == request.IdCity)
                    && (request.IsDeal != true || s.Deal != null)
                    && (!Any(request.Districts) || request.Districts!.Contains(s.IdDistrict))
                    && (string.IsNullOrEmpty(request.IdCategoryConsumpType) || db.CategoryOf(s) == request.IdCategoryConsumpType)
                    && (!Any(request.ConsumpTypes) || request.ConsumpTypes!.Contains(s.IdConsumpType))
                    && Matches(s.Name, request.SearchText)).ToList();
                return Ok(new SearchStoreResponse { Stores = Page(stores, request.PageIndex, request.PageSize), NoOfPages = Pages(stores.Count, request.PageSize) });
            });
            api.MapGet("/stores/{id}", (string id) => Found(db.Stores.Find(s => s.Id == id), "Không tìm thấy cửa hàng"));
            api.MapGet("/products/{id}", (string id) => Found(db.Stores.SelectMany(s => s.Products).FirstOrDefault(p => p.Id == id), "Không tìm thấy món"));
            api.MapGet("/branches/{id}", (string id) => {
                var branch = db.Branches.Find(b => b.Id == id);
                if (branch == null) {
                    return Fail("Không tìm thấy chuỗi cửa hàng");
                }
                var stores = db.Stores.FindAll(s => s.IdBranch == id);
                return Ok(new BranchStoreResponse { Id = id, Name = branch.Name, Stores = stores, NumStoresOfBranch = stores.Count });
            });
            api.MapPost("/collections/search", (SearchCollectionRequest request) => {
                var collections = db.Collections.Where(c => (string.IsNullOrEmpty(request.IdCategoryConsumpType) || c.IdCategoryConsumpType == request.IdCategoryConsumpType)
                    && Matches(c.Name, request.SearchText)).ToList();
                return Ok(new SearchCollectionResponse { CollectionResponses = Page(collections, request.PageIndex, request.PageSize), NoOfPages = Pages(collections.Count, request.PageSize) });
            });
            api.MapGet("/collections/{id}", (string id) => Found(db.Collections.Find(c => c.Id == id), "Không tìm thấy bộ sưu tập"));

            api.MapPost("/auth/register", (RegisterRequest request) => {
                if (db.Accounts.Any(a => a.Email == request.Email)) {
                    return Fail("Email đã được sử dụng");
                }
                var account = new Account { Id = Guid.NewGuid().ToString(), Email = request.Email, FullName = request.FullName, Password = request.Password };
                db.Accounts.Add(account);
                SendPin(app, account, request.UrlRequest);
                return Ok(new RegisterResponse { UserId = account.Id }, "Mã PIN đã được gửi đến email của bạn");
            });
            api.MapPost("/auth/confirm-register", (ConfirmPinCodeRequest request) => {
                var account = WithPin(db, request);
                if (account == null) {
                    return Fail("Mã PIN không đúng");
                }
                account.Confirmed = true;
                account.PinCode = null;
                return Ok("", "Xác thực tài khoản thành công");
            });
            api.MapPost("/auth/login", (LoginRequest request) => {
                var account = db.Accounts.Find(a => a.Email == request.Email);
                if (account == null) {
                    return Fail("Tài khoản không tồn tại");
                }
                if (!account.Confirmed) {
                    return Fail("Tài khoản chưa được xác thực");
                }
                if (account.Password != request.Password) {
                    return Fail("Mật khẩu không đúng");
                }
                return Session(db, account);
            });
            // Stands in for Google's check of the ID token: the email is read from its payload.
            api.MapPost("/auth/login-google", (LoginGoogleRequest request) => {
                // The signature part is never checked and no issuer, audience or expiry claim is
                // read, where Google's own check of an ID token verifies the signature against
                // Google's keys and rejects a token with the wrong audience or past its expiry.
                var parts = (request.IdToken ?? "").Split('.');
                if (parts.Length != 3) {
                    return Fail("Đăng nhập Google không thành công");
                }
                var payload = parts[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                var claims = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)))!;
                var email = claims["email"]?.ToString();
                if (string.IsNullOrEmpty(email)) {
                    return Fail("Đăng nhập Google không thành công");
                }
                return Session(db, ExternalAccount(db, email, claims["name"]?.ToString() ?? email));
            });
            // Stands in for Facebook's exchange of the code: the code names the account.
            api.MapPost("/auth/login-facebook", (LoginFacebookRequest request) => {
                if (string.IsNullOrEmpty(request.AccessToken)) {
                    return Fail("Đăng nhập Facebook không thành công");
                }
                return Session(db, ExternalAccount(db, "facebook-" + request.AccessToken, "Người dùng Facebook"));
            });
            api.MapPost("/auth/refresh-token", (HttpRequest request) => db.Sessions.ContainsKey(Bearer(request)) ? Ok("", "Phiên đăng nhập còn hiệu lực") : Fail("Phiên đăng nhập đã hết hạn"));
            api.MapPost("/auth/logout", (HttpRequest request) => db.Sessions.Remove(Bearer(request)) ? Ok("", "Đã đăng xuất") : Fail("Phiên đăng nhập đã hết hạn"));
            api.MapPost("/auth/forget-password", (ForgetPasswordRequest request) => {
                var account = db.Accounts.Find(a => a.Email == request.Email);
                if (account == null) {
                    return Fail("Email chưa được đăng ký");
                }
                SendPin(app, account, request.UrlRequest);
                return Ok(new RegisterResponse { UserId = account.Id }, "Mã PIN đã được gửi đến email của bạn");
            });
            api.MapPost("/auth/confirm-pincode", (ConfirmPinCodeRequest request) => {
                var account = WithPin(db, request);
                if (account == null) {
                    return Fail("Mã PIN không đúng");
                }
                if (string.IsNullOrEmpty(request.NewPassword)) {
                    return Fail("Không được bỏ trống mật khẩu mới");
                }
                account.Password = request.NewPassword;
                account.Confirmed = true;
                account.PinCode = null;
                return Ok("", "Đổi mật khẩu thành công");
            });
            api.MapPost("/auth/change-password", (ChangePasswordRequest request) => {
                var account = db.Accounts.Find(a => a.Id == request.UserId);
                if (account == null || account.Password != request.OldPassword) {
                    return Fail("Mật khẩu cũ không đúng");
                }
                if (string.IsNullOrEmpty(request.NewPassword)) {
                    return Fail("Không được bỏ trống mật khẩu mới");
                }
                account.Password = request.NewPassword;
                return Ok("", "Đổi mật khẩu thành công");
            });
            api.MapGet("/users/{id}", (string id) => Found(db.Accounts.Find(a => a.Id == id), "Không tìm thấy tài khoản"));
            api.MapPost("/users", async (HttpRequest request) => {
                var form = await request.ReadFormAsync();
                var account = db.Accounts.Find(a => a.Id == form["UserId"]);
                if (account == null) {
                    return Fail("Không tìm thấy tài khoản");
                }
                account.FullName = form["FullName"].FirstOrDefault() ?? account.FullName;
                account.PhoneNumber = form["PhoneNumber"].FirstOrDefault() ?? account.PhoneNumber;
                account.Address = form["Address"].FirstOrDefault() ?? account.Address;
                var image = form.Files["image"];
                if (image != null) {
                    using var stream = new MemoryStream();
                    await image.CopyToAsync(stream);
                    account.Avatar = "data:" + image.ContentType + ";base64," + Convert.ToBase64String(stream.ToArray());
                }
                return Ok("", "Cập nhật thông tin thành công");
            });

            api.MapPost("/carts", (CartResponse cart) => {
                if (cart.DetailCarts.Count == 0) {
                    return Fail("Giỏ hàng trống");
                }
                cart.Id = Guid.NewGuid().ToString();
                cart.CreatedTime = DateTime.Now;
                db.Carts.Add(cart);
                return Ok(cart.Id, "Đặt hàng thành công");
            });
            api.MapGet("/carts/user/{userId}", (string userId) => Ok(db.Carts.FindAll(c => c.UserId == userId)));
            api.MapGet("/carts/{id}", (string id) => Found(db.Carts.Find(c => c.Id == id), "Không tìm thấy đơn hàng"));

            // Stands in for Momo: the create call answers a pay page here, and that page answers
            // unpaid, sending the browser back with resultCode 1006.
            app.MapPost("/momo/create", (JsonObject body, HttpRequest request) => {
                // Momo's create call checks a signature over the request fields and answers an
                // error result code when it does not match, while this stub reads no signature and
                // always answers resultCode 0.
                var requestId = body["requestId"]?.ToString() ?? Guid.NewGuid().ToString();
                db.Payments[requestId] = body["redirectUrl"]?.ToString() ?? "/";
                return new { requestId, orderId = body["orderId"]?.ToString(), resultCode = 0, message = "Thành công.", payUrl = request.Scheme + "://" + request.Host + "/momo/pay/" + requestId };
            });
            app.MapGet("/momo/pay/{id}", (string id) => {
                if (!db.Payments.TryGetValue(id, out var redirectUrl)) {
                    return Results.NotFound();
                }
                var query = new Dictionary<string, string?> { ["orderId"] = id, ["resultCode"] = "1006", ["message"] = "Giao dịch bị từ chối bởi người dùng." };
                return Results.Redirect(QueryHelpers.AddQueryString(redirectUrl, query));
            });
            app.Run();
        }

        private static ApiResponse<T> Ok<T>(T data, string message = "Thành công") {
            return new ApiResponse<T>(true, message, data);
        }

        private static object Fail(string message) {
            return new ApiResponse<string>(false, message, null);
        }

        private static object Found<T>(T? data, string message) where T : class {
            return data == null ? Fail(message) : Ok(data);
        }

        private static bool Any(List<string>? ids) {
            return ids != null && ids.Count > 0;
        }

        private static bool Matches(string name, string? searchText) {
            return string.IsNullOrEmpty(searchText) || name.Contains(searchText.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private static List<T> Page<T>(List<T> items, int pageIndex, int pageSize) {
            return items.Skip((Math.Max(pageIndex, 1) - 1) * pageSize).Take(pageSize).ToList();
        }

        private static int Pages(int count, int pageSize) {
            return pageSize <= 0 ? 0 : (count + pageSize - 1) / pageSize;
        }

        private static string Bearer(HttpRequest request) {
            return request.Headers.Authorization.ToString().Replace("Bearer ", "");
        }

        private static object Session(Db db, Account account) {
            var token = Guid.NewGuid().ToString("N");
            db.Sessions[token] = account.Id;
            return Ok(new LoginResponse { UserId = account.Id, Token = token }, "Đăng nhập thành công");
        }

        private static Account ExternalAccount(Db db, string email, string fullName) {
            var account = db.Accounts.Find(a => a.Email == email);
            if (account == null) {
                account = new Account { Id = Guid.NewGuid().ToString(), Email = email, FullName = fullName, Confirmed = true };
                db.Accounts.Add(account);
            }
            return account;
        }

        /// <summary>
        /// The account of the request when the pin is the one mailed to it, else null.
        /// </summary>
        private static Account? WithPin(Db db, ConfirmPinCodeRequest request) {
            var account = db.Accounts.Find(a => a.Id == request.UserId);
            return account?.PinCode != null && account.PinCode == request.PinCode ? account : null;
        }

        /// <summary>
        /// Stands in for the mail that carries the pin: the stand-in's log.
        /// </summary>
        private static void SendPin(WebApplication app, Account account, string? urlRequest) {
            account.PinCode = Random.Shared.Next(0, 1000000).ToString("D6");
            app.Logger.LogInformation("Mail to {Email}: pin {PinCode} (requested from {UrlRequest})", account.Email, account.PinCode, urlRequest);
        }
    }
}
