/*
 * Input to LoadSheetStyle: header row, a from-to cell pair, and column numbers to lock and to
 * hide.
 */
namespace Excel.Models
{
    public class SheetStyleModel
    {
        public int HeaderRowNo { get; set; }
        public string FromCell { get; set; }
        public string ToCell { get; set; }
        public int[] LockedCols { get; set; }
        public int[] HiddenCols { get; set; }
        /// <summary>
        /// Both arrays start empty rather than null, so consumers can loop over them unassigned.
        /// </summary>
        public SheetStyleModel()
        {
            this.LockedCols = new int[0];
            this.HiddenCols = new int[0];
        }
    }
}
