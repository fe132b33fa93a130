/*
 * Binds a technology's string id and name to the JSON keys technologyId and technologyName.
 */
using Newtonsoft.Json;

namespace AldaLin.Models
{
    public class Technology
    {
        [JsonProperty("technologyId")]
        public string technologyId { get; set; }

        [JsonProperty("technologyName")]
        public string technologyName { get; set; }
    }
}
