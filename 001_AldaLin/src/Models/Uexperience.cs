/*
 * Binds an experience's id and name to the JSON keys experienceId and experienceName.
 */
using Newtonsoft.Json;

namespace AldaLin.Models
{
    public class Uexperience
    {
        [JsonProperty("experienceId")]
        public string experienceId { get; set; }

        [JsonProperty("experienceName")]
        public string experienceName { get; set; }
    }
}
