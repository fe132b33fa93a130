/*
 * Describes a product as the server sends it, with the JSON names fixed by attributes so the
 * property casing does not matter in the sent text. BindedColor is the one computed value: it
 * turns the hex colour text into a colour and is left out of serialization.
 */
using Newtonsoft.Json;
using Xamarin.Forms;

namespace AldaLin.Models
{
    public class Product
    {
        [JsonProperty("name")]
        public string name { get; set; }

        [JsonProperty("catalogueNo")]
        public string catalogueNo { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("detailedDescription")]
        public string detailedDescription { get; set; }

        [JsonProperty("keyword1")]
        public string keyword1 { get; set; }

        [JsonProperty("keyword2")]
        public string keyword2 { get; set; }

        [JsonProperty("keyword3")]
        public string keyword3 { get; set; }

        [JsonProperty("webSiteUrl")]
        public string webSiteUrl { get; set; }

        [JsonProperty("video")]
        public string video { get; set; }

        [JsonProperty("segment")]
        public string segment { get; set; }

        [JsonProperty("technology")]
        public string Technology { get; set; }

        [JsonProperty("site")]
        public string site { get; set; }

        [JsonProperty("siteLocation")]
        public string SiteLocation { get; set; }

        [JsonProperty("productFamily")]
        public string ProductFamily { get; set; }

        /// <summary>
        /// The product picture: an address or an image file name.
        /// </summary>
        [JsonProperty("image")]
        public string BindedImage { get; set; }

        /// <summary>
        /// The colour of the product's tag, as a hex text.
        /// </summary>
        [JsonProperty("color")]
        public string color { get; set; }

        /// <summary>
        /// Null or empty text gives Transparent; otherwise Color.FromHex parses it, so "#FF0000"
        /// gives red.
        /// </summary>
        [JsonIgnore]
        public Color BindedColor => string.IsNullOrEmpty(color) ? Color.Transparent : Color.FromHex(color);
    }
}
