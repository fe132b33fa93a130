using Newtonsoft.Json;

namespace AldaLin.Models
{
    /// <summary>
    /// The signed-in user's participant record of a visit.
    /// </summary>
    public class AldalinReqPartList
    {
        [JsonProperty("partcipantRecId")]
        public string PartcipantRecId { get; set; }

        /// <summary>
        /// "Checked-IN" or "Checked-Out" once the participant checked in or out.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
