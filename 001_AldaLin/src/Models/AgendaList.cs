/*
 * Holds one agenda entry read from JSON through the Newtonsoft.Json property names, and builds a
 * display time range by turning its 24-hour start and end strings into 12-hour text.
 */
using System;
using System.Globalization;
using AldaLin.Helper;
using Newtonsoft.Json;

namespace AldaLin.Models
{
    public class AgendaList
    {
        [JsonProperty("agenda_id")]
        public long AgendaId { get; set; }

        [JsonProperty("labRequestId")]
        public string LabRequestId { get; set; }

        [JsonProperty("heading")]
        public string Heading { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("startTime")]
        public string StartTime { get; set; }

        [JsonProperty("endTime")]
        public string EndTime { get; set; }

        [JsonProperty("filePath")]
        public string FilePath { get; set; }

        [JsonProperty("fileData")]
        public string FileData { get; set; }

        [JsonProperty("fileExists")]
        public bool FileExists { get; set; }

        /// <summary>
        /// Has no setter and is rebuilt on each read; a missing or bad time leaves that side empty,
        /// e.g. " - 5:30 PM".
        /// </summary>
        public string TimeToDisplay
        {
            get
            {
                return covert24Formatto12(StartTime) + " - " + covert24Formatto12(EndTime);
            }
        }

        public string DateToDisplay { get; set; }

        /// <summary>
        /// "14:05" becomes "2:05 PM"; null or empty input returns "" without logging, while text
        /// not matching "HH:mm" is reported to AnalyticsHelper.TrackError and also returns "".
        /// </summary>
        public string covert24Formatto12(string time)
        {
            try
            {
                if (!string.IsNullOrEmpty(time))
                {
                    DateTime dd = DateTime.ParseExact(time, "HH:mm", null, System.Globalization.DateTimeStyles.None);

                    return dd.ToString("h:mm tt", CultureInfo.InvariantCulture);
                }
            }
            catch (FormatException ex)
            {
                AnalyticsHelper.TrackError(ex);
            }
            return "";
        }

    }
}
