/*
 * Groups one column's name and number with a from-to pair of column numbers; Layout holds one.
 */
namespace Excel.Models.Layout
{
    public class ExcelErrorDetails
    {
        public string CheckColumnName { get; set; }
        public int CheckColumnNumber { get; set; }
        public string ToColumnName { get; set; }
        public int FromColumnNumber { get; set; }
        public int ToColumnNumber { get; set; }
    }
}
