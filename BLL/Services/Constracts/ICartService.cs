/*
 * Placing an order, and reading carts by user or by id, through the API.
 */
using BLL.Common;
using BLL.Requests;
using BLL.Responses;

namespace BLL.Services.Constracts {
    public interface ICartService {
        Task<ApiResponse<string>> OrderNow(OrderRequest orderRequest);
        Task<ApiResponse<List<CartResponse>>> GetCartsByUser(string userId);
        Task<ApiResponse<CartResponse>> GetCart(string idCart);
    }
}
