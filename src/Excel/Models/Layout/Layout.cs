/*
 * Describes how to build one worksheet: allowed row count, header row, a from-to cell pair, column
 * count and width, hidden columns, plus lists of header cells, dropdown columns, tooltips and
 * default-valued columns, and an error-column group. Five constructors set the core numbers, and
 * each adds its own mix of a default width, a hidden-column array, a data object and an
 * error-style flag. Every list, the error group and the language and validation flags are left for
 * the caller to assign, so they start null or false.
 */
using System.Collections.Generic;

namespace Excel.Models.Layout
{
    public class Layout
    {
        public int TotalCountOfAllowedRows { get; set; }
        /// <summary>
        /// Untyped payload; only the constructors that take a data argument fill it.
        /// </summary>
        public object Data { get; set; }
        public int HeaderRowNo { get; set; }
        public string FromCell { get; set; }
        public string ToCell { get; set; }
        public int[] HiddenCols { get; set; }
        public int ColumnsCount { get; set; }
        public int DefaultColumnsWidth { get; set; }
        public List<HeaderCell> HeaderCells { get; set; }
        public List<DropDownColumn> DropDownColumns { get; set; }
        public List<ToolTip> ToolTips { get; set; }
        public List<ColumnWithDefaultValue> ColumnsWithDefaultValue { get; set; }

        public bool IsUserLanguageArabic { get; set; }

        public bool InternalValidationEnabled { get; set; }

        public bool HandleErrorsStyle { get; set; }

        public ExcelErrorDetails ExcelErrorDetails { get; set; }
        /// <summary>
        /// Takes a default width and no hidden columns; Data stays null.
        /// </summary>
        public Layout(int totalCountOfAllowedRows, int headerRowNo, string fromCell, string toCell, int columnsCount, int defaultColumnsWidth)
        {
            TotalCountOfAllowedRows = totalCountOfAllowedRows;
            HeaderRowNo = headerRowNo;
            FromCell = fromCell;
            ToCell = toCell;
            ColumnsCount = columnsCount;
            DefaultColumnsWidth = defaultColumnsWidth;
            HiddenCols = null;
        }
       /// <summary>
       /// The only constructor without a width, so DefaultColumnsWidth stays 0; hiddenCols is
       /// stored as given, null included.
       /// </summary>
       public Layout(int totalCountOfAllowedRows, int headerRowNo, string fromCell, string toCell, int columnsCount, int[] hiddenCols)
        {
            TotalCountOfAllowedRows = totalCountOfAllowedRows;
            HeaderRowNo = headerRowNo;
            FromCell = fromCell;
            ToCell = toCell;
            ColumnsCount = columnsCount;
            HiddenCols = hiddenCols;
        }
        public Layout(int totalCountOfAllowedRows, int headerRowNo, string fromCell, string toCell, int columnsCount, int defaultColumnsWidth, object data)
        {
            HeaderRowNo = headerRowNo;
            FromCell = fromCell;
            ToCell = toCell;
            ColumnsCount = columnsCount;
            DefaultColumnsWidth = defaultColumnsWidth;
            HiddenCols = null;
            TotalCountOfAllowedRows = totalCountOfAllowedRows;
            Data = data;
        }

        /// <summary>
        /// Same as the data constructor but also sets HandleErrorsStyle, which every other
        /// constructor leaves false.
        /// </summary>
        public Layout(int totalCountOfAllowedRows, int headerRowNo, string fromCell, string toCell, int columnsCount, int defaultColumnsWidth, bool handleErrorsStyle, object data)
        {
            HeaderRowNo = headerRowNo;
            FromCell = fromCell;
            ToCell = toCell;
            ColumnsCount = columnsCount;
            DefaultColumnsWidth = defaultColumnsWidth;
            HiddenCols = null;
            TotalCountOfAllowedRows = totalCountOfAllowedRows;
            HandleErrorsStyle = handleErrorsStyle;
            Data = data;
        }
        /// <summary>
        /// HiddenCols is cleared and then reassigned, so it ends as hiddenCols.
        /// </summary>
        public Layout(int totalCountOfAllowedRows, int headerRowNo, string fromCell, string toCell, int columnsCount, int defaultColumnsWidth, object data, int[] hiddenCols)
        {
            HeaderRowNo = headerRowNo;
            FromCell = fromCell;
            ToCell = toCell;
            ColumnsCount = columnsCount;
            DefaultColumnsWidth = defaultColumnsWidth;
            HiddenCols = null;
            TotalCountOfAllowedRows = totalCountOfAllowedRows;
            Data = data;
            HiddenCols = hiddenCols;
        }
    }
}
