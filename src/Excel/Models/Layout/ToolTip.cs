/*
 * A cell span from StartingCell to EndCell with two message strings.
 */
namespace Excel.Models.Layout
{
    public class ToolTip
    {
        public string StartingCell { get; set; }
        public string EndCell { get; set; }
        public string MessageAr { get; set; }
        public string MessageEn { get; set; }
    }
}
