/*
 * Defines the site object nested in a user record. Usite holds location text and a list of
 * SiteMandatory entries, each with a name, a description and a site short name, all bound to JSON
 * through Newtonsoft.Json.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AldaLin.Models
{
    public class SiteMandatory
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("mandatoryDesc")]
        public string mandatoryDesc { get; set; }

        [JsonProperty("mandatoryName")]
        public string mandatoryName { get; set; }

        [JsonProperty("siteShortName")]
        public string siteShortName { get; set; }
    }

    public class Usite
    {
        [JsonProperty("address")]
        public string address { get; set; }

        /// <summary>
        /// Coordinates, latitude and langitude are strings, so the caller must parse any numbers,
        /// and a missing key leaves null.
        /// </summary>
        [JsonProperty("coordinates")]
        public string coordinates { get; set; }

        [JsonProperty("langitude")]
        public string langitude { get; set; }

        [JsonProperty("latitude")]
        public string latitude { get; set; }

        [JsonProperty("siteMandatories")]
        public IList<SiteMandatory> siteMandatories { get; set; }

        [JsonProperty("siteName")]
        public string siteName { get; set; }

        [JsonProperty("siteShortName")]
        public string siteShortName { get; set; }
    }
}
