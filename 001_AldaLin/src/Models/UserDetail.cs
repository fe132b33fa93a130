/*
 * Maps the user detail JSON onto properties whose names match it. LoginServices fetches it by
 * email, and the stored record's emailId is what GetUserDetailOutput sends for that lookup.
 */
using Newtonsoft.Json;

namespace AldaLin.Models
{
    /// <summary>
    /// The signed-in visitor, as the login answers it.
    /// </summary>
    public class UserDetail
    {
        [JsonProperty("uniqueId")]
        public string uniqueId { get; set; }

        [JsonProperty("userName")]
        public string userName { get; set; }

        [JsonProperty("emailId")]
        public string emailId { get; set; }

        [JsonProperty("phoneNo")]
        public string phoneNo { get; set; }

        [JsonProperty("country")]
        public string country { get; set; }

        /// <summary>
        /// The picture stays as text here; nothing in this class decodes it.
        /// </summary>
        [JsonProperty("profileImgData")]
        public string profileImgData { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
