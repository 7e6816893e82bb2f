/*
 * Column mapping that adds a max-length flag and length for text.
 */
namespace Excel.Models.Upload
{
    public class ExcelTextColumn : ExcelColumnMapping
    {
        public bool VaildateMaxLength { get; set; }
        public int TextMaxLegth { get; set; }
    }
}
