/*
 * Stores a maximum row count and derives from it a second count that is 500 rows larger; both can
 * only be set by the constructor.
 */
namespace Excel
{
    public class ExcelFileSettings
    {
        public int MaxNumberOfRows { get; private set; }
        public int NumberOfRowsToCheckIfFileExceedMaxNumberOfRows { get; private set; }

        public ExcelFileSettings(int maxNumberOfRows)
        {
            this.MaxNumberOfRows = maxNumberOfRows;
            NumberOfRowsToCheckIfFileExceedMaxNumberOfRows = (MaxNumberOfRows + 500);

        }
    }
}
