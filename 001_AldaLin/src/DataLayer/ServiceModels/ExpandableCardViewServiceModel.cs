/*
 * Maps the JSON for one lab request card: request identity, start and end times and dates, contact
 * and owner details, the site with its own mandatories, status flags, agenda and video lists, and
 * the request-level mandatories. Binding goes by the JsonProperty keys, so a C# property can be
 * renamed freely but its key string must keep matching the payload. When a list key is missing,
 * the list stays null; when a boolean key is missing, the flag stays false.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using AldaLin.Models;

namespace AldaLin.DataLayer.ServiceModels
{
    public class ExpandableCardViewServiceModel
    {
        [JsonProperty("labRequestId")]
        public string LabRequestId { get; set; }
        

        [JsonProperty("labRequestName")]
        public string LabRequestName { get; set; }
        
        /// <summary>
        /// Time and date arrive as separate keys; the time part carries an offset, while the date
        /// part is a plain DateTime.
        /// </summary>
        [JsonProperty("requestStartTime")]
        public DateTimeOffset RequestStartTime { get; set; }
        
        [JsonProperty("requestStartDate")]
        public DateTime RequestStartDate { get; set; }
        
        [JsonProperty("requestEndTime")]
        public DateTimeOffset RequestEndTime { get; set; }
        
        [JsonProperty("requestEndDate")]
        public DateTime RequestEndDate { get; set; }

        [JsonProperty("aldalinReqPartList")]
        public List<AldalinReqPartList> AldalinReqPartList { get; set; }

        [JsonProperty("contactName")]
        public string ContactName { get; set; }
        
        [JsonProperty("contactId")]
        public string ContactId { get; set; }

        [JsonProperty("contactPhone")]
        public string ContactPhone { get; set; }

        [JsonProperty("contactEmail")]
        public string ContactEmail { get; set; }

        [JsonProperty("projectScopeDescription")]
        public string ProjectScopeDescription { get; set; }

        [JsonProperty("ownerId")]
        public string OwnerId { get; set; }
        
        [JsonProperty("ownerName")]
        public string OwnerName { get; set; }

        [JsonProperty("ownerEmail")]
        public string OwnerEmail { get; set; }
        
        [JsonProperty("ownerPhone")]
        public string OwnerPhone { get; set; }

        [JsonProperty("site")]
        public string Site { get; set; }

        [JsonProperty("msite")]
        public Msite Msite { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("mandatoryVideosCompletedStatus")]
        public bool MandatoryVideosCompletedStatus { get; set; }

        [JsonProperty("isPrevistCheckCompleted")]
        public bool IsPrevistCheckCompleted { get; set; }

        [JsonProperty("agendaList")]
        public List<AgendaList> AgendaList { get; set; }

        [JsonProperty("aldalinVideoRepList")]
        public List<AldalinVideoRepList> AldalinVideoRepList { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft keeps whatever token arrives: a bool, string or null for
        /// plain values, or a JToken for objects and arrays.
        /// </summary>
        [JsonProperty("isFollowupViewed")]
        public object IsFollowupViewed { get; set; }

        /// <summary>
        /// Request-level mandatories, each tied by LabRequestId; site-level ones sit separately in
        /// Msite.SiteMandatories.
        /// </summary>
        [JsonProperty("labMandatories")]
        public List<Mandatory> LabMandatories { get; set; }

    }

    /// <summary>
    /// One mandatory item attached to a lab request; Id is a 64-bit number, while the other fields
    /// are text.
    /// </summary>
    public class Mandatory
    {

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("labRequestId")]
        public string LabRequestId { get; set; }

        [JsonProperty("mandatoryName")]
        public string MandatoryName { get; set; }

        [JsonProperty("mandatoryDesc")]
        public string MandatoryDesc { get; set; }

        [JsonProperty("siteShortName")]
        public string SiteShortName { get; set; }
    }
    
    /// <summary>
    /// Site details; latitude, longitude and coordinates stay strings, so any numeric use has to
    /// parse them first.
    /// </summary>
    public class Msite
    {
        [JsonProperty("siteShortName")]
        public string SiteShortName { get; set; }
        
        [JsonProperty("siteName")]
        public string SiteName { get; set; }
        
        [JsonProperty("latitude")]
        public string Latitude { get; set; }
        
        /// <summary>
        /// The key is spelled exactly as the payload sends it; changing the string stops this field
        /// from binding.
        /// </summary>
        [JsonProperty("langitude")]
        public string Langitude { get; set; }
        
        [JsonProperty("coordinates")]
        public string Coordinates { get; set; }
    

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("siteMandatories")]
        public List<SiteMandatory> SiteMandatories { get; set; }
    }

    /// <summary>
    /// Same fields as Mandatory, but keyed by site short name instead of lab request.
    /// </summary>
    public class SiteMandatory
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("siteShortName")]
        public string SiteShortName { get; set; }

        [JsonProperty("mandatoryName")]
        public string MandatoryName { get; set; }

        [JsonProperty("mandatoryDesc")]
        public string MandatoryDesc { get; set; }
    }

    /// <summary>
    /// One video entry tied to a participant and a lab request; VideoStatus and Mandatory are kept
    /// as text as received.
    /// </summary>
    public class AldalinVideoRepList
    {

        [JsonProperty("videoId")]
        public string VideoId { get; set; }

        [JsonProperty("videoType")]
        public string VideoType { get; set; }

        /// <summary>
        /// The key spelling must match the payload for the URL to bind.
        /// </summary>
        [JsonProperty("vedioUrl")]
        public string VedioUrl { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("participantId")]
        public string ParticipantId { get; set; }

        [JsonProperty("mandatory")]
        public string Mandatory { get; set; }

        [JsonProperty("labRequestId")]
        public string LabRequestId { get; set; }

        /// <summary>
        /// Typed as object like IsFollowupViewed, so its runtime type follows the JSON token.
        /// </summary>
        [JsonProperty("description")]
        public object Description { get; set; }

        [JsonProperty("videoStatus")]
        public string VideoStatus { get; set; }

    }
}
