/*
 * A string-to-string mapping and a file location; Mapping starts null.
 */
using System.Collections.Generic;

namespace Excel.Models
{
    public class DataMapingsColumnAndFileLocation
    {
        public Dictionary<string, string> Mapping { get; set; }
        public string FileLocation { get; set; }
    }
}
