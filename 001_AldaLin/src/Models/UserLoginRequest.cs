using Newtonsoft.Json;

namespace AldaLin.Models
{
    /// <summary>
    /// The login request body.
    /// </summary>
    public class UserLoginRequest
    {
        [JsonProperty("emailId")]
        public string emailId { get; set; }

        [JsonProperty("password")]
        public string password { get; set; }
    }
}
