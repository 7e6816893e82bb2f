/*
 * Outcome of a save: two flags, plus an error file path and message that both start empty.
 */
namespace Excel.Models
{
    public class ResponseAfterSave
    {
        public bool AllDataSaved { get; set; }
        public bool ErrorDuringSaving { get; set; }
        public string ExcelFileErrorPath { get; set; } = string.Empty;
        public string Message { get; set; } = string.Empty;
    }
}
