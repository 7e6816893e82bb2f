/*
 * A stream plus the optional status and journal IDs, JSON info and error text that SaveResult also
 * has.
 */
using System.IO;
using Newtonsoft.Json.Linq;

namespace Excel.Models
{
    public class UploadStreamSaveResult
    {
        public Stream Stream { get; set; }
        public int? StatusID { get; set; }
        public long? JournalEntryID { get; set; }
        public JObject ResponseInfo = new JObject();
        public string ErrorMessage { get; set; }
    }
}
