/*
 * Cell name plus two text parts, as AddBlackAndRedTextToCell takes them.
 */
namespace Excel.Models.Layout
{
    public class HeaderCell
    {
        public string CellName { get; set; }
        public string BlackText { get; set; }
        public string RedText { get; set; }
    }
}
