/*
 * Maps a survey participant record to JSON with Newtonsoft.Json, pairing PascalCase properties
 * with camelCase keys. Contact, request and identity fields are strings. Status, times and the is*
 * flags are object and keep the raw value the payload holds.
 */
using Newtonsoft.Json;

namespace AldaLin.Models
{
    public class SurveyModel
    {
        [JsonProperty("uniqueId")]
        public string UniqueId { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("participantType")]
        public string ParticipantType { get; set; }

        /// <summary>
        /// The key is spelled partcipantRecId, and it must match the payload exactly for this value
        /// to bind.
        /// </summary>
        [JsonProperty("partcipantRecId")]
        public object PartcipantRecId { get; set; }

        [JsonProperty("companyType")]
        public string CompanyType { get; set; }

        [JsonProperty("labRequestId")]
        public string LabRequestId { get; set; }

        [JsonProperty("contactName")]
        public string ContactName { get; set; }

        [JsonProperty("contactId")]
        public string ContactId { get; set; }

        [JsonProperty("contactPhone")]
        public string ContactPhone { get; set; }

        [JsonProperty("contactEmail")]
        public string ContactEmail { get; set; }

        [JsonProperty("status")]
        public object Status { get; set; }

        /// <summary>
        /// Under Newtonsoft's default date handling, an ISO-format time string arrives here as a
        /// boxed DateTime. Other times stay a string or number.
        /// </summary>
        [JsonProperty("checkinTime")]
        public object CheckinTime { get; set; }

        [JsonProperty("checkoutTime")]
        public object CheckoutTime { get; set; }

        [JsonProperty("isEmailSent")]
        public object IsEmailSent { get; set; }

        [JsonProperty("isAutoCheckedout")]
        public object IsAutoCheckedout { get; set; }

        [JsonProperty("contactCountry")]
        public object ContactCountry { get; set; }

        [JsonProperty("isSurveyCompleted")]
        public object IsSurveyCompleted { get; set; }
    }
}
