/*
 * Binds a skill's integer id and name; a missing skillId leaves 0.
 */
using Newtonsoft.Json;

namespace AldaLin.Models
{
    public class Skill
    {
        [JsonProperty("skillId")]
        public int skillId { get; set; }

        [JsonProperty("skillName")]
        public string skillName { get; set; }
    }
}
