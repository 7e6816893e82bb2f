/*
 * Reports an upload outcome: a message, an invalid-file flag with an error file path, the file
 * name, and total, valid and invalid data counts.
 */
namespace Excel.Models
{
    public class PriceListUploadResponse
    {
        public string Message { get; set; } = string.Empty;
        public bool ExcelIsNotValid { get; set; }
        public string ExcelFileErrorPath { get; set; } = string.Empty;
        public string FileName { get; set; }
        public int TotalDataCount { get; set; }
        public int TotalValidDataCount { get; set; }
        public int TotalInvalidDataCount { get; set; }
    }
}
