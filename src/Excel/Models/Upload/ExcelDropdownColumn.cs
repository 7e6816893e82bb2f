/*
 * Column mapping that adds an ID column number and property name.
 */
namespace Excel.Models.Upload
{
    public class ExcelDropdownColumn : ExcelColumnMapping
    {
        public int IdColumnNumber { get; set; }
        public string IdModelPropertyName { get; set; }
    }
}
