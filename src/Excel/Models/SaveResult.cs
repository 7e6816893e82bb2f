/*
 * Same members as SaveInternalResult; StreamSaveResult carries one of these.
 */
using Newtonsoft.Json.Linq;

namespace Excel.Models
{
    public class SaveResult
    {
        public int Status { get; set; }
        public int FieldName { get; set; }
        public int EntityName { get; set; }
        public string ItemName { get; set; }
        public int? StatusID { get; set; }
        public long? JournalEntryID { get; set; }
        /// <summary>
        /// Public field that starts as an empty JObject, so callers can add keys without creating
        /// one.
        /// </summary>
        public JObject ResponseInfo = new JObject();
        public string ErrorMessage { get; set; }
    }
}
