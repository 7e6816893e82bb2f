/*
 * Pairs a stream and file name with the SaveResult for that save.
 */
using System.IO;

namespace Excel.Models
{
    public class StreamSaveResult
    {
        public Stream Stream { get; set; }
        public string FileName { get; set; }
        public Excel.Models.SaveResult SaveResult { get; set; }
    }
}
