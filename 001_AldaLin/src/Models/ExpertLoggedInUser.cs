using Newtonsoft.Json;

namespace AldaLin.Models
{
    /// <summary>
    /// The signed-in expert, as the SSO token request answers it.
    /// </summary>
    public class ExpertLoggedInUser
    {
        /// <summary>
        /// "unknown" when the SSO account is no expert.
        /// </summary>
        [JsonProperty("userId")]
        public string UserId { get; set; }

        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phoneNo")]
        public string PhoneNo { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("profileImgData")]
        public string ProfileImgData { get; set; }
    }
}
