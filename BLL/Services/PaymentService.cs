/*
 * Builds Momo's signature strings by hand and signs them with Sign, which QuickPayMomo and
 * CheckSignatureMomo both use with the same secret key from configuration. The endpoint, partner
 * code and keys are read from configuration on each call.
 */
using System.Security.Cryptography;
using System.Text;
using BLL.Common;
using BLL.Services.Constracts;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;

namespace BLL.Services {
    /// <summary>
    /// Creates a Momo wallet payment at the endpoint of the "Momo" settings, signed with
    /// HMAC-SHA256 by their secret key, and checks the signature of the payment's return.
    /// </summary>
    public class PaymentService : BaseService, IPaymentService {
        private readonly IConfiguration _configuration;

        public PaymentService(HttpClient client, IConfiguration configuration) : base(client) {
            _configuration = configuration;
        }

        public async Task<ApiResponse<JObject>> QuickPayMomo(string orderInfo, string returnUrl, string amount) {
            var momo = _configuration.GetSection("Momo");
            // The fresh GUID serves as both requestId and orderId, so every call starts a new
            // order.
            var requestId = Guid.NewGuid().ToString();
            // Keys are joined in alphabetical order with their values unescaped, and the body
            // below repeats the same values under the same names.
            var rawHash = "accessKey=" + momo["AccessKey"] + "&amount=" + amount + "&extraData=&ipnUrl=" + returnUrl
                + "&orderId=" + requestId + "&orderInfo=" + orderInfo + "&partnerCode=" + momo["PartnerCode"]
                + "&redirectUrl=" + returnUrl + "&requestId=" + requestId + "&requestType=captureWallet";
            // amount is parsed with long.Parse, which throws a FormatException unless amount is a
            // whole number such as "50000".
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
                signature = Sign(rawHash),
                lang = "vi"
            };
            var response = await _client.PostAsync(momo["Endpoint"], ToJson(body));
            var json = JObject.Parse(await response.Content.ReadAsStringAsync());
            // Success only when resultCode is 0. A missing resultCode reads as null and counts as
            // failure, and a reply that is not JSON makes JObject.Parse throw.
            return new ApiResponse<JObject>(json.Value<int?>("resultCode") == 0, json.Value<string>("message"), json);
        }

        /// <summary>
        /// Whether the query that Momo sends the browser back with carries the signature of its fields.
        /// </summary>
        public bool CheckSignatureMomo(IQueryCollection query) {
            // A field absent from the query adds nothing after its equals sign; the keys follow
            // alphabetical order.
            var rawHash = "accessKey=" + _configuration["Momo:AccessKey"] + "&amount=" + query["amount"] + "&extraData=" + query["extraData"]
                + "&message=" + query["message"] + "&orderId=" + query["orderId"] + "&orderInfo=" + query["orderInfo"]
                + "&orderType=" + query["orderType"] + "&partnerCode=" + query["partnerCode"] + "&payType=" + query["payType"]
                + "&requestId=" + query["requestId"] + "&responseTime=" + query["responseTime"] + "&resultCode=" + query["resultCode"]
                + "&transId=" + query["transId"];
            return Sign(rawHash) == query["signature"];
        }

        private string Sign(string rawHash) {
            var signature = HMACSHA256.HashData(Encoding.UTF8.GetBytes(_configuration["Momo:SecretKey"]), Encoding.UTF8.GetBytes(rawHash));
            // Gives 64 lowercase hex characters, the form that is compared with the query's
            // signature.
            return Convert.ToHexString(signature).ToLower();
        }
    }
}
