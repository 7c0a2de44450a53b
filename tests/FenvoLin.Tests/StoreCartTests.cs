/*
 * Drives the site through its store, cart, order and payment pages against the shared fixture.
 * Each test begins by opening a store page or signing up on its own client, so cart and filter
 * state stay in that client's session. Assertions check rendered text, JSON `url` fields and
 * redirect targets. The payment test builds its own HMAC-SHA256 signature to show which callback
 * is accepted.
 */
using System.Security.Cryptography;
using System.Text;

namespace FenvoLin.Tests {
    [Collection("site")]
    public class StoreCartTests {
        private readonly SiteFixture _site;

        public StoreCartTests(SiteFixture site) {
            _site = site;
        }

        [Fact]
        public async Task StorePageShowsProductsBranchAndAnEmptyCart() {
            var page = await _site.Guest().Page("/Store/DetailsStore?id=hcm-s1");
            Assert.Contains("<h1>Cơm Tấm Phúc 2</h1>", page);
            Assert.Contains("Cơm tấm sườn - 45.000 ₫", page);
            Assert.Contains("/Store/BranchStore?idBranch=hcm-b1", page);
            Assert.Contains("Giỏ hàng trống", page);
            // An unknown store id redirects to the error page instead of rendering.
            Assert.StartsWith("/Home/Error", await _site.Guest().Location("/Store/DetailsStore?id=none"));
        }

        [Fact]
        public async Task StoreListNarrowsByDistrictConsumpTypeAndText() {
            var client = _site.Guest();
            // Choosing a city and category here sets the context that `/Store/Index` then lists
            // from, two pages' worth.
            await client.Page("/Home/Index?idCity=hcm&idCategoryConsumpType=hcm-food");
            Assert.Contains("Trang 1/2", await client.Page("/Store/Index"));
            var filter = await client.Json("/Store/FilterStore", new { idDistricts = new[] { "hcm-d2" }, idConsumpTypes = new[] { "hcm-t1" }, searchText = "phở" });
            Assert.Equal("/Store", filter.GetProperty("url").GetString());
            var page = await client.Page("/Store/Index");
            // Only one store link survives all three filters together.
            Assert.Equal(1, page.Count("<li><a href=\"/Store/DetailsStore"));
            Assert.Contains("Phở Hà 26", page);
            Assert.Contains("value=\"hcm-d2\" checked=\"checked\"", page);
            // Posts an empty filter at the end so later requests on this client are not narrowed.
            await client.Json("/Store/FilterStore", new { });
        }

        [Fact]
        public async Task BranchOfFourteenStoresPagesByTwelve() {
            // Fourteen stores at twelve per page give two pages, with 14 − 12 = 2 on page 2.
            var page = await _site.Guest().Page("/Store/BranchStore?idBranch=hcm-b1&page=2");
            Assert.Contains("Trang 2/2", page);
            Assert.Equal(2, page.Count("<li><a href=\"/Store/DetailsStore"));
        }

        [Fact]
        public async Task CartAddsChangesRemovesAndClears() {
            var client = await _site.SignUp();
            await client.Page("/Store/DetailsStore?id=hcm-s21");
            await client.Post("/Cart/AddProductToCart?idProduct=hcm-s21-p2");
            await client.Post("/Cart/AddProductToCart?idProduct=hcm-s21-p3");
            // p2 twice and p3 once total 145.000; the update below adds two more p3 for 235.000,
            // so p3 costs 45.000 and p2 costs (145.000 − 45.000) / 2 = 50.000.
            var cart = await client.Post("/Cart/AddProductToCart?idProduct=hcm-s21-p2");
            Assert.Contains("Tổng cộng: 145.000 ₫", cart);
            var update = await client.PostAsJsonAsync("/Cart/UpdateDetailsCart", new { idProduct = "hcm-s21-p3", quantity = 3 });
            Assert.Contains("Tổng cộng: 235.000 ₫", System.Net.WebUtility.HtmlDecode(await update.Content.ReadAsStringAsync()));
            cart = await client.Post("/Cart/RemoveProductFromCart?idProduct=hcm-s21-p2");
            // With p2 ("Phở bò") removed, only 3 × 45.000 = 135.000 of p3 remains.
            Assert.Contains("Tổng cộng: 135.000 ₫", cart);
            Assert.DoesNotContain("Phở bò", cart);
            Assert.Contains("Bún chả", await client.Page("/Cart/CartCurrent"));
            var clear = await client.PostAsync("/Cart/ClearCart", null);
            // Clearing answers with JSON pointing back to the store that was opened.
            Assert.Contains("\"url\":\"/Store/DetailsStore/hcm-s21\"", await clear.Content.ReadAsStringAsync());
            Assert.Contains("Giỏ hàng trống", await client.Page("/Cart/CartCurrent"));
        }

        [Fact]
        public async Task OrderCashOnDeliveryAndSeeItInHistory() {
            var client = await _site.SignUp();
            await client.Page("/Store/DetailsStore?id=hcm-s21");
            // An empty cart is refused with a message and no order is placed.
            var empty = await client.Json("/Cart/Order", new { phoneNumber = "0901", deliveryAddress = "1 Lê Lợi", paymentType = "COD" });
            Assert.Equal("Vui lòng chọn món để đặt hàng", empty.Message());
            await client.Post("/Cart/AddProductToCart?idProduct=hcm-s21-p2");
            var order = await client.Json("/Cart/Order", new { phoneNumber = "0901", deliveryAddress = "1 Lê Lợi, Phường 1, Quận 1", paymentType = "COD" });
            Assert.Equal("/Cart/HistoryOrder", order.GetProperty("url").GetString());
            var history = await client.Page("/Cart/HistoryOrder");
            Assert.Contains("Phở Hà 22", history);
            // The new cart's id comes back in `result.data` and opens its detail page.
            var idCart = order.GetProperty("result").GetProperty("data").GetString();
            var details = await client.Page("/Cart/DetailsHistoryOrder?idCart=" + idCart);
            Assert.Contains("Giao đến: 1 Lê Lợi, Phường 1, Quận 1 - 0901", details);
            Assert.Contains("<td>Phở bò</td><td>1</td><td>50.000 ₫</td>", details);
        }

        [Fact]
        public async Task MomoRefusesSmallOrdersReturnsUnpaidToTheCartAndPlacesOnlySignedPayments() {
            var client = await _site.SignUp();
            await client.Page("/Store/DetailsStore?id=hcm-s14");
            await client.Post("/Cart/AddProductToCart?idProduct=hcm-s14-p4");
            // p4 alone is below the Momo minimum of 1.000 ₫.
            var small = await client.Json("/Cart/Order", new { phoneNumber = "0901", deliveryAddress = "x", paymentType = "MOMO" });
            Assert.Equal("Đối với thanh toán bằng Momo thì đơn hàng tối thiểu 1.000 ₫", small.Message());
            await client.Post("/Cart/AddProductToCart?idProduct=hcm-s14-p2");
            var momo = await client.Json("/Cart/Order", new { phoneNumber = "0901", deliveryAddress = "x", paymentType = "MOMO" });
            var payUrl = momo.GetProperty("url").GetString()!;
            Assert.StartsWith(_site.Api.ClientOptions.BaseAddress + "momo/pay/", payUrl);
            // A separate client without redirects fetches the pay URL, whose redirect back to the
            // site carries `resultCode=1006`.
            var back = (await new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }).GetAsync(payUrl)).Headers.Location!;
            Assert.Contains("resultCode=1006", back.Query);
            // Following that return on the user's own session redirects to the cart, which still
            // holds the unpaid items.
            Assert.Equal("/Cart/CartCurrent", await client.Location(back.PathAndQuery));
            Assert.Contains("Trà sữa trân châu", await client.Page("/Cart/CartCurrent"));
            // A success code without a signature is rejected with an error redirect.
            Assert.StartsWith("/Home/Error", await client.Location("/Cart/ResponseMomo?resultCode=0"));
            // The fields are in alphabetical key order, the amount is the 30.500 ₫ cart total, and
            // `orderId` is the last segment of the pay URL.
            var fields = "&amount=30500&extraData=&message=&orderId=" + payUrl.Split('/').Last() + "&orderInfo=&orderType=&partnerCode=&payType=&requestId=&responseTime=&resultCode=0&transId=";
            var signature = HMACSHA256.HashData(Encoding.UTF8.GetBytes("momo-secret-key"), Encoding.UTF8.GetBytes("accessKey=momo-access-key" + fields));
            // The signature is the lowercase hex of the HMAC-SHA256, and only this signed callback
            // lands on the history page marked as paid.
            Assert.Equal("/Cart/HistoryOrder", await client.Location("/Cart/ResponseMomo?signature=" + Convert.ToHexString(signature).ToLower() + fields));
            Assert.Contains("Đã thanh toán</td>", await client.Page("/Cart/HistoryOrder"));
        }

        [Fact]
        public async Task HistoryPagesBySixAndFilters() {
            var client = await _site.SignUp();
            await client.Page("/Store/DetailsStore?id=hcm-s3");
            // Seven single-item COD orders fill pages of six: page 1 shows six and page 2 shows 7
            // − 6 = 1.
            for (int i = 0; i < 7; i++) {
                await client.Post("/Cart/AddProductToCart?idProduct=hcm-s3-p2");
                await client.Json("/Cart/Order", new { phoneNumber = "0901", deliveryAddress = "x", paymentType = "COD" });
            }
            Assert.Contains("Trang 1/2", await client.Page("/Cart/HistoryOrder"));
            Assert.Equal(1, (await client.Page("/Cart/HistoryOrder?page=2")).Count("Chi tiết"));
            // A filter without a start date is refused with a message.
            var missing = await client.Json("/Cart/FilterHistoryOrder", new { status = "ALL" });
            Assert.Contains("Không được bỏ trống ô ngày bắt đầu", missing.Message());
            var today = DateTime.Now;
            var filter = new { status = "1", startDate = today.AddDays(-1).ToString("dd/MM/yyyy"), endDate = today.AddDays(1).ToString("dd/MM/yyyy"), sort = "oldDate" };
            Assert.Equal("/Cart/HistoryOrder", (await client.Json("/Cart/FilterHistoryOrder", filter)).GetProperty("url").GetString());
            // None of the new orders match status "1" within the date window.
            Assert.Equal(0, (await client.Page("/Cart/HistoryOrder")).Count("Chi tiết"));
            // Status ALL over yesterday-to-today brings back all seven orders, again over two
            // pages.
            await client.Json("/Cart/FilterHistoryOrder", filter with { status = "ALL", endDate = today.ToString("dd/MM/yyyy") });
            Assert.Contains("Trang 1/2", await client.Page("/Cart/HistoryOrder"));
        }
    }
}
