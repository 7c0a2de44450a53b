/*
 * Starts a Momo payment and checks the signature on Momo's return query.
 */
using BLL.Common;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;

namespace BLL.Services.Constracts {
    public interface IPaymentService {
        Task<ApiResponse<JObject>> QuickPayMomo(string orderInfo, string returnUrl, string amount);
        bool CheckSignatureMomo(IQueryCollection query);
    }
}
