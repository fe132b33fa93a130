using Newtonsoft.Json;

namespace AldaLin.Models
{
    /// <summary>
    /// The request body that marks or unmarks a favourite or a point of interest.
    /// </summary>
    public class FavouriteModel
    {
        [JsonProperty("product")]
        public Product product { get; set; }

        [JsonProperty("name")]
        public string name { get; set; }
    }
}
