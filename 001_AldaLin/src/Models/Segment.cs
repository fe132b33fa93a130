/*
 * Binds a segment's id and name to the JSON keys segmentId and segmentName.
 */
using Newtonsoft.Json;

namespace AldaLin.Models
{
    public class Segment
    {
        [JsonProperty("segmentId")]
        public string segmentId { get; set; }

        [JsonProperty("segmentName")]
        public string segmentName { get; set; }
    }
}
