/*
 * Holds a price list ID, file name and path, a mapping dictionary, corrected row numbers and a
 * qualifier object; each reference property starts as an empty string, empty collection or new
 * object, so readers need no null checks unless something later assigns null.
 */
using Excel.Models.Upload;
using System.Collections.Generic;

namespace Excel.Models
{
    public class ItemCachedDataForRequest
    {
        public long PriceListID { get; set; }
        public string FileName { get; set; } = string.Empty;
        public string FilePath { get; set; } = string.Empty;
        public Dictionary<string, string> MappingPropertires { get; set; } = new Dictionary<string, string>(); 
        public List<int> CorrectedRowsNumber { get; set; } = new List<int>();
        public ItemPriceLIstTemplateDropDownData Qualifier { get; set; } = new ItemPriceLIstTemplateDropDownData();
    }
}
