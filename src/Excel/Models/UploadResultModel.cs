/*
 * Carries one upload's outcome code, EPPlus package, file name, stream, untyped data and list of
 * validation exceptions.
 */
using Excel.Enums;
using OfficeOpenXml;
using System.Collections.Generic;
using System.IO;

namespace Excel.Models
{
    public class UploadResultModel
    {
        public UploadResult Result { get; set; }
        public ExcelPackage ExcelPackage { get; set; }
        public string FileName { get; set; }
        public Stream Stream { get; set; }
        public object Data { get; set; }
        public List<ValidationException> ValidationExceptions { get; set; }

        /// <summary>
        /// The exception list starts empty; Result starts at 0, which no UploadResult member names.
        /// </summary>
        public UploadResultModel()
        {
            ValidationExceptions = new List<ValidationException>();
        }
    }
}
