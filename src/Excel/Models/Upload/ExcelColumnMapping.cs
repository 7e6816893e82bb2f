/*
 * Abstract base mapping one spreadsheet column to a model property: column number, property name,
 * a required flag with its message, and an error property name.
 */
using Excel.Models.Upload;

namespace Excel.Models.Upload
{
    public abstract class ExcelColumnMapping
    {
        public int ColumnNumber { get; set; }
        public int ColumnName { get; set; }
        public string ClassModelPropertyName { get; set; }
        public bool Required { get; set; }
        public string RequiredMessage { get; set; }
        public string ErrorPropertyName { get; set; }
    }
}
