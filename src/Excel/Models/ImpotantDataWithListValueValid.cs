/*
 * Mapping dictionary, file location and total count; MappingProperties starts as an empty
 * dictionary rather than null.
 */
using System.Collections.Generic;

namespace Excel.Models
{
    public class ImpotantDataWithListValueValid
    {
          public Dictionary<string, string> MappingProperties { get; set; }=new Dictionary<string, string>();
        public string FileLocation { get; set; }
        public int TotalDataCount { get; set; }
    }
}
