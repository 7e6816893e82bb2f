/*
 * Summarizes a validated file by row number: total count, valid and invalid rows, column mapping,
 * location and an error message per invalid row.
 */
using System.Collections.Generic;

namespace Excel.Models
{
    public class RowNumberAndColumnNameDTO
    {
        public int TotalDataCount { get; set; }
        public List<int> CorrectedRowsNumber { get; set; }
        public List<int> InCorrectedRowsNumber { get; set; }
        public Dictionary<string, string> SelectedColumnNameAndProperties { get; set; }
        public string FileLocation { get; set; }
        public Dictionary<int, string> IncorectedRecordWithError { get; set; }
    }
}
