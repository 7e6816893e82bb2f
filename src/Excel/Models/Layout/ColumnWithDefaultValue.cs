/*
 * Pairs an address string with text; Layout keeps a list of these.
 */
namespace Excel.Models.Layout
{
    public class ColumnWithDefaultValue
    {
        public string Address { get; set; }
        public string Text { get; set; }
    }
}
