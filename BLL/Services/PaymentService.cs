using System.Security.Cryptography;
using System.Text;
using BLL.Common;
using BLL.Services.Constracts;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;

namespace BLL.Services {
    /// <summary>
    /// Creates a Momo wallet payment at the endpoint of the "Momo" settings, signed with
    /// HMAC-SHA256 by their secret key.
    /// </summary>
    public class PaymentService : BaseService, IPaymentService {
        private readonly IConfiguration _configuration;

        public PaymentService(HttpClient client, IConfiguration configuration) : base(client) {
            _configuration = configuration;
        }

        public async Task<ApiResponse<JObject>> QuickPayMomo(string orderInfo, string returnUrl, string amount) {
            var momo = _configuration.GetSection("Momo");
            var requestId = Guid.NewGuid().ToString();
            var rawHash = "accessKey=" + momo["AccessKey"] + "&amount=" + amount + "&extraData=&ipnUrl=" + returnUrl
                + "&orderId=" + requestId + "&orderInfo=" + orderInfo + "&partnerCode=" + momo["PartnerCode"]
                + "&redirectUrl=" + returnUrl + "&requestId=" + requestId + "&requestType=captureWallet";
            var signature = HMACSHA256.HashData(Encoding.UTF8.GetBytes(momo["SecretKey"]), Encoding.UTF8.GetBytes(rawHash));
            var body = new {
                partnerCode = momo["PartnerCode"],
                accessKey = momo["AccessKey"],
                requestId,
                amount = long.Parse(amount),
                orderId = requestId,
                orderInfo,
                redirectUrl = returnUrl,
                ipnUrl = returnUrl,
                extraData = "",
                requestType = "captureWallet",
                signature = Convert.ToHexString(signature).ToLower(),
                lang = "vi"
            };
            var response = await _client.PostAsync(momo["Endpoint"], ToJson(body));
            var json = JObject.Parse(await response.Content.ReadAsStringAsync());
            return new ApiResponse<JObject>(json.Value<int?>("resultCode") == 0, json.Value<string>("message"), json);
        }
    }
}
