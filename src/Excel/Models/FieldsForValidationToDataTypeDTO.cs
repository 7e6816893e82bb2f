/*
 * Carries one validation pass: header names, rows split into valid and invalid column-to-value
 * dictionaries, and a row-number summary, all non-null except HeadingsName.
 */
using System.Collections.Generic;

namespace Excel.Models
{
    public class FieldsForValidationToDataTypeDTO
    {
        public List<string> HeadingsName { get; set; }
        public List<Dictionary<string, string>> CorrectedData { get; set; } = new List<Dictionary<string, string>>();
        public List<Dictionary<string, string>> InCorrectedData { get; set; } = new List<Dictionary<string, string>>();
        public RowNumberAndColumnNameDTO RowNumberAndColumnName { get; set; } = new RowNumberAndColumnNameDTO();
    }
}
