/*
 * Cart calls on the API. OrderNow posts the order as JSON to the Carts path, and the two reads
 * append an escaped user id or cart id to the user-carts path or the Carts path.
 */
using BLL.Common;
using BLL.Common.ConstantUrlApi;
using BLL.Requests;
using BLL.Responses;
using BLL.Services.Constracts;

namespace BLL.Services {
    public class CartService : BaseService, ICartService {
        public CartService(HttpClient client) : base(client) {
        }

        public async Task<ApiResponse<string>> OrderNow(OrderRequest orderRequest) {
            return await Post<string>(VelneVanService.Carts, orderRequest);
        }

        public async Task<ApiResponse<List<CartResponse>>> GetCartsByUser(string userId) {
            return await Get<List<CartResponse>>(VelneVanService.CartsByUser + Escape(userId));
        }

        public async Task<ApiResponse<CartResponse>> GetCart(string idCart) {
            return await Get<CartResponse>(VelneVanService.Carts + Escape(idCart));
        }
    }
}
