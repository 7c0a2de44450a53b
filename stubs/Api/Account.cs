// Part of the stand-in for the site's backend API: an account as the stand-in keeps it.
using System.Text.Json.Serialization;
using BLL.Responses;

namespace Api {
    public class Account : InformationResponse {
        [JsonIgnore]
        public string? Password { get; set; }
        [JsonIgnore]
        public bool Confirmed { get; set; }
        [JsonIgnore]
        public string? PinCode { get; set; }
    }
}
