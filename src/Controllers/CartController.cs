/*
 * Keeps a shopping cart per store in the shared cache, turns it into an order either at once or
 * after a QuickPayMomo payment round trip, and shows past orders. Every cart action reads the
 * current store id from the cache key "store-current" and builds the cart key from it, so a store
 * must be chosen before any cart call works. AddProductToCart, UpdateDetailsCart and
 * RemoveProductFromCart edit the cached OrderRequest and re-render the cart partial, while
 * CartCurrent reads the same entry for the full page. Order either places a COD order straight
 * away or starts QuickPayMomo and caches the returned orderId, which ResponseMomo checks before it
 * places the order. FilterHistoryOrder caches filter settings that HistoryOrder applies on its
 * next request.
 */
using BLL.Common;
using BLL.Requests;
using BLL.Responses;
using BLL.Services.Constracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using FenvoLin.Base;
using FenvoLin.Common;
using FenvoLin.Filters;
using FenvoLin.Models;
using FenvoLin.Models.ViewRequest;

namespace FenvoLin.Controllers
{
    public class CartController : BaseController
    {
        private readonly ICartService _cartService;
        /// <summary>
        /// Shared cache that holds the current store id, one cart per store, store details, user
        /// information, the history filter and the pending payment order id; the actions pass state
        /// to each other through it rather than through request data.
        /// </summary>
        private readonly ICacheCustom _cache;
        private readonly IStoreService _storeService;
        private readonly IPaymentService _paymentService;
        private readonly IAuthService _authService;
        public CartController(IHttpContextAccessor context,ICartService cartService, ICacheCustom cache, IStoreService storeService, IAuthService authService, IPaymentService paymentService) : base(context)
        {
            _cartService = cartService;
            _cache = cache;
            _storeService = storeService;
            _authService = authService;
            _paymentService = paymentService;
        }


        [AuthenticateRedirect]
        public async Task<IActionResult> CartCurrent()
        {
            // Like every action here, the token is refreshed before any cache or service access,
            // and a failed refresh sends this page to the home page.
            var responseToken = await _authService.RefeshToken();
            if (!responseToken.IsSuccess)
            {
                return RedirectToHomePage();
            }
            // A missing user id also sends the user home, even when the token refresh succeeded.
            var userIdCurrent = GetUserIdCurrent();
            if(userIdCurrent == null)
            {
                return RedirectToHomePage();
            }    
            // The cart is found through the current store, so switching stores shows a different
            // cart; with no cart, orderRequest stays null and the view gets an empty
            // StoreResponse.
            var valueIdStoreCurrent = _cache.Get<string>("store-current");
            var cacheKeyCart = CacheKey.CreateCacheKey("cart-current", valueIdStoreCurrent);
            var orderRequest = _cache.Get<OrderRequest>(cacheKeyCart);
            var store = new StoreResponse();
            if (orderRequest != null)
            {
                var idStore = orderRequest.IdStore;
                var responseStore = await _storeService.GetStoreById(idStore);
                if (!responseStore.IsSuccess)
                {
                    return RedirectToErrorPage(responseStore.Message);
                }
                // The total is recomputed from the lines on every view, so a stale cached
                // TotalPrice is not shown; for example, 2 × 15000 plus 1 × 20000 gives 50000.
                orderRequest.TotalPrice = orderRequest.DetailCarts.Sum(x => x.Quantity * x.Price);
                store = responseStore.Data;
            }
            // User information is cached per user id and fetched from the auth service only on a
            // miss; a failed fetch ends the page with an error redirect.
            var cacheKeyInformation = CacheKey.CreateCacheKey("information-current", userIdCurrent);
            var information = _cache.Get<InformationResponse>(cacheKeyInformation);
            if (information == null)
            {
                var responseInformation = await _authService.Information(userIdCurrent);
                if (!responseInformation.IsSuccess)
                {
                    return RedirectToErrorPage(responseInformation.Message);
                }
                information = responseInformation.Data;
                _cache.Set(cacheKeyInformation, information);
            }    
            var cartCurrentViewModel = new CartCurrentViewModel()
            {
                OrderRequest = orderRequest,
                Information = information,
                Store = store,
            };
            return View(cartCurrentViewModel);
        }

        [AuthenticateRedirect]
        public async Task<IActionResult> HistoryOrder(int page = 1)
        {
            try
            {
                var responseToken = await _authService.RefeshToken();
                if (!responseToken.IsSuccess)
                {
                    return RedirectToHomePage();
                }
                var userId = GetUserIdCurrent();
                // All carts for the user are fetched on every request, and filtering, sorting and
                // paging all happen in memory below.
                var carts = await _cartService.GetCartsByUser(userId);
                if (!carts.IsSuccess)
                {
                    return RedirectToErrorPage(carts.Message);
                }
                // Filter settings come from FilterHistoryOrder through the cache, not from the
                // query string; when none are cached, every cart is shown unfiltered and unsorted.
                var filterRequest = _cache.Get<FilterHistoryOrderViewRequest>("filter-history-request");
                var data = carts.Data;
                if (filterRequest != null)
                {
                    // -1 means no status filter and is used when Status is "ALL"; any other value
                    // must parse as an int, or int.Parse throws and the catch redirects to the
                    // error page.
                    var status = -1;
                    if (filterRequest.Status != "ALL")
                    {
                        status = int.Parse(filterRequest.Status);
                    }
                    // Both dates must match dd/MM/yyyy exactly; any other format throws and ends
                    // in the error page.
                    var startDate = DateTime.ParseExact(filterRequest.StartDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    var endDate = DateTime.ParseExact(filterRequest.EndDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    if (data != null)
                    {
                        // The upper bound is the day after EndDate and is exclusive, so every
                        // order placed on the end day is kept, even one placed late in the
                        // evening, while StartDate counts from midnight.
                        data = data.Where(x => x.CreatedTime >= startDate && x.CreatedTime < endDate.AddDays(1)).ToList();
                        if (status != -1)
                        {
                            data = data.Where(x => x.Status == status).ToList();
                        }
                        // Only "newDate" and "oldDate" change the order; any other non-empty Sort
                        // keeps the order that GetCartsByUser returned.
                        if (!string.IsNullOrEmpty(filterRequest.Sort))
                        {
                            if (filterRequest.Sort == "newDate")
                            {
                                data = data.OrderByDescending(x => x.CreatedTime).ToList();
                            }
                            else if (filterRequest.Sort == "oldDate")
                            {
                                data = data.OrderBy(x => x.CreatedTime).ToList();
                            }
                        }
                    }
                }
                // Paging is left to HistoryOrderViewModel, which gets the full filtered list along
                // with the page number and the filter so it can be shown again.
                var viewModel = new HistoryOrderViewModel(page, data, filterRequest);
                return View(viewModel);
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }


        [HttpPost]
        [AuthenticatePartialView]
        public async Task<IActionResult> AddProductToCart(string idProduct)
        {
            try
            {
                // As a partial-view action, this answers every failure, including a missing
                // product or store, with the login partial instead of an error page.
                var responseToken = await _authService.RefeshToken();
                if (!responseToken.IsSuccess)
                {
                    return RedirectToLoginPagePartialView();
                }
                var userIdCurrent = GetUserIdCurrent();
                var storeIdCurrent = _cache.Get<string>("store-current");
                // The product is loaded before the cart so that its current Price can be copied
                // into a new line; lines already in the cart keep the price they were added with.
                var responseProduct = await _storeService.GetProduct(idProduct);
                if (!responseProduct.IsSuccess)
                {
                    return RedirectToLoginPagePartialView();
                }
                var cacheKeyCart = CacheKey.CreateCacheKey("cart-current", storeIdCurrent);
                // Store details are cached per store id and shared with Order and
                // DetailsHistoryOrder, so whichever of them runs first fills the entry.
                var cacheKeyDetailsStore = CacheKey.CreateCacheKey("store-details", storeIdCurrent);
                var store = _cache.Get<StoreResponse>(cacheKeyDetailsStore);
                if (store == null)
                {
                    var responseStore = await _storeService.GetStoreById(storeIdCurrent);
                    if (!responseStore.IsSuccess)
                    {
                        return RedirectToLoginPagePartialView();
                    }
                    store = responseStore.Data;
                    _cache.Set(cacheKeyDetailsStore, store);
                }
                var requestCart = _cache.Get<OrderRequest>(cacheKeyCart);
                if (requestCart != null)
                {
                    var exists = false;
                    // Adding a product that is already in the cart only raises that line's
                    // Quantity by one, so each product appears at most once in DetailCarts.
                    foreach (var item in requestCart.DetailCarts)
                    {
                        if (item.IdProduct == idProduct)
                        {
                            item.Quantity += 1;
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                    {
                        var detailCart = new DetailCart()
                        {
                            Quantity = 1,
                            IdProduct = idProduct,
                            Product = responseProduct.Data,
                            Price = responseProduct.Data.Price
                        };
                        requestCart.DetailCarts.Add(detailCart);
                    }
                }
                else
                {
                    // A new cart is tied to the current store and user, and takes its NameStore
                    // from the store details loaded above.
                    requestCart = new OrderRequest 
                    {
                        IdStore = storeIdCurrent,
                        UserId = userIdCurrent,
                    };
                    var detailCart = new DetailCart()
                    {
                        Quantity = 1,
                        IdProduct = idProduct,
                        Product = responseProduct.Data,
                        Price = responseProduct.Data.Price
                    };
                    requestCart.NameStore = store.Name;
                    requestCart.DetailCarts.Add(detailCart);
                }
                if (requestCart != null)
                {
                    requestCart.TotalPrice = requestCart.DetailCarts.Sum(x => x.Quantity * x.Price);
                }    
                // The cart is written back under the store's key so that CartCurrent, Order and
                // the other edit actions see the change.
                _cache.Set(cacheKeyCart, requestCart);
                return PartialView("~/Views/Store/PartialCartView.cshtml",requestCart);
            }
            catch (Exception)
            {

                return RedirectToLoginPagePartialView();
            }
        }


        [AuthenticateRedirect]
        [HttpPost]
        public async Task<IActionResult> ClearCart()
        {
            try
            {
                var responseToken = await _authService.RefeshToken();
                if (!responseToken.IsSuccess)
                {
                    return RedirectToHomePage();
                }
                var idStoreCurrent = _cache.Get<string>("store-current");
                var cacheKeyCart = CacheKey.CreateCacheKey("cart-current", idStoreCurrent);
                // Only the current store's cart is removed; carts cached under other store ids
                // remain.
                _cache.Remove(cacheKeyCart);
                // The JSON reply carries the store's details URL so the client can return to the
                // store after clearing.
                var redirectUrl = Url.Action("DetailsStore", "Store", new { id = idStoreCurrent });
                return ResultJsonWithUrl(AcceptResult("Đã làm trống giỏ hàng"),redirectUrl);
            }
            catch (Exception ex)
            {
                // Errors here come back as a bare JSON string rather than as a redirect.
                return Json(ex.Message);
            }
        }


        [AuthenticateRedirect]
        [HttpPost]
        public async Task<IActionResult> FilterHistoryOrder([FromBody] FilterHistoryOrderViewRequest filterHistoryOrderViewRequest)
        {
            try
            {
                var response = await _authService.RefeshToken();
                if (!response.IsSuccess)
                {
                    return RedirectToHomePage();
                }
                // Invalid input is reported in the JSON body and nothing is cached, so the
                // previous filter stays in effect.
                if (!ModelState.IsValid)
                {
                    var result = ValidateInput(ModelState);
                    return Json(IgnoreResult(result));
                }
                var cacheKey = "filter-history-request";
                // The filter is stored under a fixed key and read by HistoryOrder once the client
                // follows the returned URL; Order and ResponseMomo remove it after an order is
                // placed, so an old date range does not hide the new order.
                _cache.Set(cacheKey, filterHistoryOrderViewRequest);
                var redirectUrl = Url.Action("HistoryOrder", "Cart");
                return ResultJsonWithUrl(AcceptResult("Ok"),redirectUrl);
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }


        [AuthenticateRedirect]
        [HttpPost]
        public async Task<IActionResult> Order([FromBody] OrderViewRequest orderViewRequest)
        {
            try
            {
                var responseToken = await _authService.RefeshToken();
                if (!responseToken.IsSuccess)
                {
                    return RedirectToHomePage();
                }
                var idStore = _cache.Get<string>("store-current");
                var cacheKeyCartCurrent = CacheKey.CreateCacheKey("cart-current", idStore);
                // A missing cart becomes an empty OrderRequest so that the delivery fields can
                // still be set before the checks below.
                var orderRequest = _cache.Get<OrderRequest>(cacheKeyCartCurrent) ?? new OrderRequest();
                orderRequest.DeliveryAddress = orderViewRequest.DeliveryAddress;
                orderRequest.PhoneNumber = orderViewRequest.PhoneNumber;
                orderRequest.PaymentType = orderViewRequest.PaymentType;
                // A cart with zero lines is refused with a message before any order or payment
                // call is made.
                if (orderRequest.DetailCarts?.Count == 0)
                {
                    return Json(IgnoreResult("Vui lòng chọn món để đặt hàng"));
                }
                // PaymentType "COD" places the order at once; every other value takes the payment
                // route below.
                if (orderViewRequest.PaymentType == "COD")
                {
                    var responseOrder = await _cartService.OrderNow(orderRequest);
                    if (!responseOrder.IsSuccess)
                    {
                        return Json(responseOrder);
                    }
                    // After a successful order, the cart and the cached history filter are
                    // cleared, so the history page lists the new order without a filter.
                    _cache.Remove(cacheKeyCartCurrent);
                    _cache.Remove("filter-history-request");
                    var redirectUrl = Url.Action("HistoryOrder", "Cart");
                    return ResultJsonWithUrl(responseOrder,redirectUrl);
                }
                // Non-COD payments need a TotalPrice of at least 1000.0; a cart totalling 800 is
                // refused, with a message built by StringCustom.ToVND, before any payment call.
                var totalPrice = 1000.0;
                if(orderRequest.TotalPrice < totalPrice)
                {
                    return Json(IgnoreResult("Đối với thanh toán bằng Momo thì đơn hàng tối thiểu " + StringCustom.ToVND(totalPrice))); 
                }
                var cacheKeyDetailsStore = CacheKey.CreateCacheKey("store-details", orderRequest.IdStore);
                var store = _cache.Get<StoreResponse>(cacheKeyDetailsStore);
                if (store == null)
                {
                    var responseStore = await _storeService.GetStoreById(orderRequest.IdStore);
                    if (!responseStore.IsSuccess)
                    {
                        return RedirectToErrorPage(responseStore.Message);
                    }
                    store = responseStore.Data;
                    _cache.Set(cacheKeyDetailsStore, responseStore.Data);
                }
                var orderInfo = "Thanh toán cho cửa hàng " + store.Name;
                // The absolute return URL points at ResponseMomo, which finishes the order when
                // the payment side sends the user back.
                var returnUrl = GetFullUrlRedirect(Url.Action("ResponseMomo", "Cart"));
                // The amount is sent as TotalPrice.ToString(), the same text that ResponseMomo
                // later compares with the returned amount, so both sides must format it the same
                // way.
                var responseMomo = await _paymentService.QuickPayMomo(orderInfo, returnUrl,orderRequest.TotalPrice.ToString());
                if (!responseMomo.IsSuccess)
                {
                    return Json(IgnoreResult("Không thể thanh toán bằng Momo ngay lúc này, vui lòng thử lại phương thức khác"));
                }
                // The returned orderId is cached per store so that ResponseMomo can match the
                // return to this payment; the cart stays cached until then.
                _cache.Set(CacheKey.CreateCacheKey("momo-order-current", idStore), responseMomo.Data.GetValue("orderId")?.ToString());
                var payUrl = responseMomo.Data.GetValue("payUrl");
                // The client is sent to the payUrl from the payment response to complete the
                // payment.
                return ResultJsonWithUrl(AcceptResult("Đang chuyển hướng bạn đến momo"), payUrl.ToString());
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message); 
            }     
        }


        [HttpGet]
        [AuthenticateRedirect]
        public async Task<IActionResult> ResponseMomo(int resultCode, string message)
        {
            try
            {
                // resultCode 1006 sends the user back to the cart with the cart unchanged; only 0
                // goes on to place the order, and any other code ends at the history page with no
                // order placed.
                if (resultCode == 1006)
                {
                    return RedirectToAction("CartCurrent", "Cart");
                }
                if (resultCode == 0)
                {
                    var idStore = _cache.Get<string>("store-current");
                    var cacheKeyCartCurrent = CacheKey.CreateCacheKey("cart-current", idStore);
                    var orderRequest = _cache.Get<OrderRequest>(cacheKeyCartCurrent);
                    // Only a return signed by Momo, for the payment that Order created and the cart's amount, places the order.
                    var cacheKeyOrderMomo = CacheKey.CreateCacheKey("momo-order-current", idStore);
                    if (!_paymentService.CheckSignatureMomo(Request.Query) || Request.Query["orderId"].ToString() != _cache.Get<string>(cacheKeyOrderMomo) || Request.Query["amount"].ToString() != orderRequest.TotalPrice.ToString())
                    {
                        return RedirectToErrorPage("Giao dịch Momo không hợp lệ");
                    }
                    // Orders placed on this path are saved with Status 1, while the COD path
                    // leaves Status as it was in the cached cart.
                    orderRequest.Status = 1;
                    var response = await _cartService.OrderNow(orderRequest);
                    if (!response.IsSuccess)
                    {
                        return RedirectToErrorPage(response.Message);
                    }
                    // After the order is saved, the cart's UserId is cached under "user-current".
                    _cache.Set("user-current", orderRequest.UserId);
                    _cache.Remove("filter-history-request");
                    _cache.Remove(cacheKeyCartCurrent);
                    // With the payment order id and the cart both removed, a second return
                    // carrying the same orderId no longer matches, so the order is placed only
                    // once.
                    _cache.Remove(cacheKeyOrderMomo);
                }
                return RedirectToAction("HistoryOrder", "Cart");
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }


        [HttpPost]
        [AuthenticatePartialView]
        public async Task<IActionResult> UpdateDetailsCart([FromBody] UpdateDetailsCartViewRequest updateDetailsCartViewRequest)
        {
            try
            {
                var responseToken = await _authService.RefeshToken();
                if (!responseToken.IsSuccess)
                {
                    return RedirectToLoginPagePartialView();
                }
                var storeIdCurrent = _cache.Get<string>("store-current");
                var cacheKeyCart = CacheKey.CreateCacheKey("cart-current", storeIdCurrent);
                var orderRequest = _cache.Get<OrderRequest>(cacheKeyCart);
                // Only an existing line can change; an unknown IdProduct gets the login partial
                // and leaves the cart as it was.
                var item = orderRequest.DetailCarts.FirstOrDefault(x => x.IdProduct == updateDetailsCartViewRequest.IdProduct);
                if (item == null)
                {
                    return RedirectToLoginPagePartialView();
                }
                // The sent Quantity replaces the old value rather than being added to it, and the
                // total is then recomputed; setting a line priced at 12000 to 3 makes it
                // contribute 36000.
                item.Quantity = updateDetailsCartViewRequest.Quantity;
                if (orderRequest != null)
                {
                    orderRequest.TotalPrice = orderRequest.DetailCarts.Sum(x => x.Quantity * x.Price);
                }
                _cache.Set(cacheKeyCart, orderRequest);
                return PartialView("~/Views/Store/PartialCartView.cshtml", orderRequest);
            }
            catch (Exception)
            {
                return RedirectToLoginPagePartialView();
            }
        }

        [HttpPost]
        [AuthenticatePartialView]
        public async Task<IActionResult> RemoveProductFromCart(string idProduct)
        {
            try
            {
                var responseToken = await _authService.RefeshToken();
                if (!responseToken.IsSuccess)
                {
                    return RedirectToLoginPagePartialView();
                }
                var storeIdCurrent = _cache.Get<string>("store-current");
                var cacheKeyCart = CacheKey.CreateCacheKey("cart-current", storeIdCurrent);
                var orderRequest = _cache.Get<OrderRequest>(cacheKeyCart);
                var item = orderRequest.DetailCarts.FirstOrDefault(x => x.IdProduct == idProduct);
                if (item == null)
                {
                    return RedirectToLoginPagePartialView();
                }
                // Removing the last line deletes the cart entry and renders the partial with a
                // null model, which is the same state CartCurrent sees when no cart exists.
                orderRequest.DetailCarts.Remove(item);
                orderRequest.TotalPrice = orderRequest.DetailCarts.Sum(x => x.Quantity * x.Price);
                if(orderRequest.DetailCarts.Count == 0)
                {
                    _cache.Remove(cacheKeyCart);
                    orderRequest = null;
                }    
                return PartialView("~/Views/Store/PartialCartView.cshtml", orderRequest);
            }
            catch (Exception)
            {
                return RedirectToLoginPagePartialView();
            }
        }

        [AuthenticateRedirect]
        public async Task<IActionResult> DetailsHistoryOrder(string idCart)
        {
            try
            {
                var responseToken = await _authService.RefeshToken();
                if (!responseToken.IsSuccess)
                {
                    return RedirectToHomePage();
                }
                // The order is loaded by its id alone, and its IdStore decides which store details
                // are shown alongside it.
                var response = await _cartService.GetCart(idCart);
                if (!response.IsSuccess)
                {
                    return RedirectToErrorPage(response.Message);
                }
                var idStore = response.Data.IdStore;
                // Store details come from the shared per-store cache and are fetched and stored
                // only on a miss.
                var cacheKeyDetailsStore = CacheKey.CreateCacheKey("store-details", idStore);
                var store = _cache.Get<StoreResponse>(cacheKeyDetailsStore);
                if (store == null)
                {
                    var responseStore = await _storeService.GetStoreById(idStore);
                    if (!responseStore.IsSuccess)
                    {
                        return RedirectToErrorPage(responseStore.Message);
                    }
                    store = responseStore.Data;
                    _cache.Set(cacheKeyDetailsStore, responseStore.Data);
                }
                var viewModel = new DetailsHistoryOrderViewModel()
                {
                   HistoryOrder = response.Data,
                   Store = store
                };
                return View(viewModel);
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }
    }
}
