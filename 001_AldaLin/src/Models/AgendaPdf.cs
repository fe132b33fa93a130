/*
 * Pairs an agenda's id, held here as a string, with its file data from JSON.
 */
using Newtonsoft.Json;

namespace AldaLin.Models
{
    public class AgendaPdf
    {
        [JsonProperty("fileData")]
        public string FileData { get; set; }

        [JsonProperty("agenda_id")]
        public string AgendaId { get; set; }
    }
}
