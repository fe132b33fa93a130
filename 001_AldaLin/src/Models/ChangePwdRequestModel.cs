/*
 * Serialized with Newtonsoft.Json into the change password body; the attributes fix the JSON
 * names, so renaming a property leaves the sent names unchanged.
 */
using Newtonsoft.Json;

namespace AldaLin.Models
{
    /// <summary>
    /// The change password request body.
    /// </summary>
    public class ChangePwdRequestModel
    {
        [JsonProperty("uniqueId")]
        public string UniqueId { get; set; }

        [JsonProperty("currentPassword")]
        public string CurrentPassword { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("confirmPassword")]
        public string ConfirmPassword { get; set; }
    }
}
