/*
 * Status, validity flag and stream; Status starts at Error, since Error is 0.
 */
using Excel.Enums;
using System.IO;

namespace Excel.Models
{
    public class UploadSaveResult
    {
        public Status Status { get; set; }
        public bool IsValid { get; set; }
        public Stream Stream { get; set; }
    }
}
