/*
 * JsonProperty pins each JSON key to its property name; EffectiveDate may be null, while a missing
 * CreatedDate leaves DateTime's default value.
 */
using System;
using Newtonsoft.Json;

namespace Excel.Models
{
    public class SetupModel
    {
        [JsonProperty("ID")]
        public long ID { get; set; }
        [JsonProperty("FileCode")]
        public string FileCode { get; set; }
        [JsonProperty("EffectiveDate")]
        public DateTime? EffectiveDate { get; set; }
        [JsonProperty("CreatedDate")]
        public DateTime CreatedDate { get; set; }
      }
}
