/*
 * Fills an EPPlus worksheet from a Layout description through an IExcelHelperManager. It loads
 * data and styles first, then header cells, drop-down columns with VLOOKUP id formulas, fixed
 * text, column widths and tooltips. Error highlighting is optional, and hidden columns come last,
 * before the package is saved. The order matters: the formula and error steps count rows through
 * worksheet.Dimension, so data must already be loaded. Hidden columns end at width 0 because
 * hiding runs after the width step. Error highlighting paints each row that has error text yellow
 * and rewrites that text as one line per entry.
 */
namespace Excel
{
    using Excel.Enums;
    using Excel.Models;
    using Excel.Models.Layout;
    using OfficeOpenXml;
    using OfficeOpenXml.DataValidation;
    using OfficeOpenXml.Style;
    using System;
    using System.Linq;
    using System.Drawing;
    using HMIS.Core.Log;

  
    public class LayoutManager
    {
        private Excel.Models.Layout.Layout Layout;

        public LayoutManager(Excel.Models.Layout.Layout layout)
        {
            this.Layout = layout;
        }
        /// <summary>
        /// Runs every layout step in a fixed order; the helper is built with
        /// Layout.TotalCountOfAllowedRows and the data block starts at A1.
        /// </summary>
        public void CreateSheetLayout(ref ExcelPackage package, ref ExcelWorksheet worksheet)
        {

            IExcelHelperManager _excelHelperManager = new ExcelHelperManager(new ExcelFileSettings(Layout.TotalCountOfAllowedRows));
            SheetLayoutModel sheetLayoutModel = new SheetLayoutModel()
            {
                SheetModelObj = Layout.Data,
                HeaderStartIndex = "A1"
            };
            SheetStyleModel sheetStyleModel = new SheetStyleModel()
            {
                HeaderRowNo = Layout.HeaderRowNo,
                FromCell = Layout.FromCell,
                ToCell = Layout.ToCell,
                HiddenCols = Layout.HiddenCols,
            };
            // This must come first: AddVlookupFormale and GetLastRowWithData take their row counts
            // from worksheet.Dimension, which reflects only cells already written.
            _excelHelperManager.LoadSheetLayout(worksheet, sheetLayoutModel);
            _excelHelperManager.LoadSheetStyle(worksheet, sheetStyleModel);
            // Columns 1 through Layout.ColumnsCount are set again to width 55 by
            // EnforceColumnDefaultWidth below.
            _excelHelperManager.SetDefaultColumnsWidth(worksheet, Layout.DefaultColumnsWidth);
            LoadHeader(_excelHelperManager, ref worksheet);
            LoadDropDownColumns(_excelHelperManager, ref worksheet, ref package);
            LoadColumnsWithFixedText(_excelHelperManager, ref worksheet);
            EnforceColumnDefaultWidth(_excelHelperManager, ref worksheet);
            ApplyToolTips(_excelHelperManager, ref worksheet);
            // This step reads Layout.ExcelErrorDetails for the column numbers and names it works
            // with.
            if (Layout.HandleErrorsStyle)
            {

                DownloadExcelDataErrors(ref worksheet, ref package);
            }
            // Runs after the width step, so hidden columns end at width 0 rather than 55.
            EnforceHideColumns(ref worksheet, ref package);
            package.Save();


        }

        #region Private Functions
        /// <summary>
        /// Writes each configured header cell from its BlackText and RedText through the helper; a
        /// null or empty HeaderCells list writes nothing.
        /// </summary>
        private void LoadHeader(IExcelHelperManager _excelHelperManager, ref ExcelWorksheet worksheet)
        {
            if (Layout.HeaderCells != null && Layout.HeaderCells.Any())
            {
                foreach (HeaderCell item in Layout.HeaderCells)
                {
                    _excelHelperManager.AddWhiteAndRedTextToCell(worksheet, item.BlackText, item.RedText, item.CellName);
                }
            }
        }
        /// <summary>
        /// For each drop-down column, writes the id lookup formulas first and then has the helper
        /// build the list from item.Src; a null or empty DropDownColumns list does nothing.
        /// </summary>
        private void LoadDropDownColumns(IExcelHelperManager _excelHelperManager, ref ExcelWorksheet worksheet, ref ExcelPackage package)
        {
            if (Layout.DropDownColumns != null && Layout.DropDownColumns.Any())
            {
                foreach (DropDownColumn item in Layout.DropDownColumns)
                {
                    LoadDrpDownDataModel loadDrpDownDataModel = new LoadDrpDownDataModel()
                    {
                        worksheet = worksheet,
                        data = item.Src,
                        ColumnName = item.ColumnName,
                        package = package,
                        objectName = item.objectName
                    };
                    // DefaultValue is copied only when DisplayDefaultValue is set; otherwise the
                    // model keeps its own defaults.
                    if (item.DisplayDefaultValue)
                    {
                        loadDrpDownDataModel.DisplayDefaultValue = true;
                        loadDrpDownDataModel.DefaultValue = item.DefaultValue;

                    }
                    AddVlookupFormale(_excelHelperManager, ref worksheet, item.objectName, item.ColumnName, item.IdHiddenColumnNumber, item.HiddenColumnName);
                    _excelHelperManager.LoadDropDown(loadDrpDownDataModel);

                }

            }

        }
        private void LoadColumnsWithFixedText(IExcelHelperManager _excelHelperManager, ref ExcelWorksheet worksheet)
        {
            if (Layout.ColumnsWithDefaultValue != null && Layout.ColumnsWithDefaultValue.Any())
            {
                foreach (ColumnWithDefaultValue item in Layout.ColumnsWithDefaultValue)
                {
                    _excelHelperManager.AddFixedText(worksheet, item.Address, item.Text);
                }
            }
        }
        private void ApplyValidation()
        {

        }
        /// <summary>
        /// Each tooltip covers StartingCell:EndCell, so B2 and B500 give B2:B500, with the Arabic
        /// or English message chosen by IsUserLanguageArabic.
        /// </summary>
        private void ApplyToolTips(IExcelHelperManager _excelHelperManager, ref ExcelWorksheet worksheet)
        {
            if (Layout.ToolTips != null && Layout.ToolTips.Any())
            {
                foreach (ToolTip item in Layout.ToolTips)
                {
                    string cellAddress = item.StartingCell + ":" + item.EndCell;
                    _excelHelperManager.AddTooltip(worksheet, cellAddress, (Layout.IsUserLanguageArabic ? item.MessageAr : item.MessageEn));
                }
            }

        }
        private void ApplyTextOnlyValidation(IExcelHelperManager _excelHelperManager, ref ExcelWorksheet worksheet, string rangeOfCells)
        {
            _excelHelperManager.AddTextOnlyValidation(worksheet, rangeOfCells, "");

        }
        /// <summary>
        /// Applies the width, 55 unless given, to each column from 1 to Layout.ColumnsCount; a
        /// count of 0 changes nothing.
        /// </summary>
        private void EnforceColumnDefaultWidth(IExcelHelperManager _excelHelperManager, ref ExcelWorksheet worksheet, int width = 55)
        {
            for (int i = 1; i <= Layout.ColumnsCount; i++)
            {
                _excelHelperManager.SetWidthOfColumn(worksheet, i, width);

            }
        }

        /// <summary>
        /// Writes a header into HiddenColumnName made of the drop-down sheet name plus Id, with a
        /// red star. It then adds one VLOOKUP per data row that maps the chosen text to its id from
        /// that sheet.
        /// </summary>
        private void AddVlookupFormale(IExcelHelperManager _excelHelperManager, ref ExcelWorksheet worksheet, string drpWorkSheetName, string ReadFromColumn, int columnNumber, string HiddenColumnName)
        {
            // The end row of the used range bounds the loop, so rows below the last written cell
            // get no formula.
            int rowsCount = worksheet.Dimension.End.Row;

            _excelHelperManager.AddWhiteAndRedTextToCell(worksheet, drpWorkSheetName + "Id", "*", HiddenColumnName);
            for (int i = 2; i <= rowsCount; i++)
            {
                // For row 3, ReadFromColumn C and sheet Cities this gives
                // =VLOOKUP(C3,Cities!A2:B4000,2,FALSE). It is an exact match returning column B,
                // and text not found in A2:A4000 yields #N/A.
                worksheet.Cells[i, columnNumber].Formula = "=VLOOKUP(" + ReadFromColumn + i + "," + drpWorkSheetName + "!A2:B4000,2,FALSE)";
            }
        }

        /// <summary>
        /// Scans rows 2 to Dimension.Rows across columns 1 to ToColumnNumber and returns the
        /// highest row holding any non-empty value. It returns 1 when none do, so the caller's loop
        /// from row 2 runs zero times.
        /// </summary>
        private int GetLastRowWithData(ref ExcelWorksheet worksheet)
        {
            return worksheet
                 .Cells[2, 1, worksheet.Dimension.Rows, Layout.ExcelErrorDetails.ToColumnNumber]
                 .Select((OfficeOpenXml.ExcelRangeBase cell) => new { Value = ((cell.Value) ?? string.Empty).ToString(), Row = cell.Start.Row })
                 .Where((c) => !string.IsNullOrEmpty(c.Value))
                 .Select(c => c.Row)
                 .DefaultIfEmpty(1).Max();
        }

        /// <summary>
        /// Each row up to the last filled one whose CheckColumnNumber cell has text is highlighted
        /// and has that text rewritten; rows with an empty check cell are left untouched.
        /// </summary>
        public void DownloadExcelDataErrors(ref ExcelWorksheet worksheet, ref ExcelPackage package)
        {          
            int lastNonEmptyRow = GetLastRowWithData(ref worksheet);
            for (int i = 2; i <= lastNonEmptyRow; i++)
            {
                if (worksheet.Cells[i, Layout.ExcelErrorDetails.CheckColumnNumber].Value != null && !string.IsNullOrEmpty(worksheet.Cells[i, Layout.ExcelErrorDetails.CheckColumnNumber].Value.ToString()))
                {
                    StyleRowWithErrorsBackground(i, Layout.ExcelErrorDetails,worksheet);
                    WriteErrorsOnDescriptionColumn(i, worksheet);                                                                                   
                }
            }
        }


        /// <summary>
        /// Hides each column number listed in HiddenCols; a null list hides none.
        /// </summary>
        public void EnforceHideColumns(ref ExcelWorksheet worksheet, ref ExcelPackage package)
        {
            if (Layout.HiddenCols != null)
            foreach (var hiddenColumn in Layout.HiddenCols)
            {
                HideColumn(ref worksheet, hiddenColumn);
            }
        }

        private void HideColumn(ref ExcelWorksheet excelWorksheet, int ColumnNumber)
        {
            excelWorksheet.Column(ColumnNumber).Style.Hidden = true;
            excelWorksheet.Column(ColumnNumber).Width = 0;
        }

        /// <summary>
        /// Reads the error text at CheckColumnName plus the row and splits it on semicolons. It
        /// clears the cell and writes each non-empty part back as a black rich-text run ending in a
        /// line break. "Name required;Date invalid;" becomes two lines, and the empty piece after
        /// the final semicolon is dropped.
        /// </summary>
        private void WriteErrorsOnDescriptionColumn(int i, ExcelWorksheet excelWorksheet)
        {
            var errorCell = excelWorksheet.Cells[Layout.ExcelErrorDetails.CheckColumnName + i.ToString()];
            var errors = errorCell.Value == null ? new string[0] : errorCell.Value.ToString().Split(';');

            // The parts were already read into errors, so the plain value can be cleared before
            // the rich-text runs are added.
            excelWorksheet.Cells[Layout.ExcelErrorDetails.CheckColumnName + i.ToString()].Value = null;
            errorCell.Style.WrapText = true;
            errorCell.Style.VerticalAlignment = ExcelVerticalAlignment.Top;
            errorCell.Style.Font.Color.SetColor(Color.Black);
            foreach (var error in errors)
                if (!string.IsNullOrEmpty(error))
                    errorCell.RichText.Add(error + "\r\n").Color = Color.Black;
        }

        /// <summary>
        /// Styles columns A through ToColumnName of row i, so row 5 with ToColumnName H gives
        /// A5:H5. The cells get a solid yellow fill, bold black text, blue top and bottom borders
        /// and light gray side borders.
        /// </summary>
        public void StyleRowWithErrorsBackground(int i, ExcelErrorDetails excelErrorDetails, ExcelWorksheet excelWorksheet)
        {
            string rowCells = "A" + i.ToString() + ":" + excelErrorDetails.ToColumnName + i.ToString();
            excelWorksheet.Cells[rowCells].Style.Fill.PatternType = ExcelFillStyle.Solid;
            excelWorksheet.Cells[rowCells].Style.Fill.BackgroundColor.SetColor(Color.Yellow);
            excelWorksheet.Cells[rowCells].Style.Font.Color.SetColor(Color.Black);
            excelWorksheet.Cells[rowCells].Style.Font.Bold = true;
            excelWorksheet.Cells[rowCells].Style.Border.Top.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[rowCells].Style.Border.Right.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[rowCells].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[rowCells].Style.Border.Left.Style = ExcelBorderStyle.Thin;

            excelWorksheet.Cells[rowCells].Style.Border.Top.Color.SetColor(Color.FromArgb(90, 154, 214)); //blue
            excelWorksheet.Cells[rowCells].Style.Border.Right.Color.SetColor(Color.LightGray);
            excelWorksheet.Cells[rowCells].Style.Border.Bottom.Color.SetColor(Color.FromArgb(90, 154, 214)); //blue
            excelWorksheet.Cells[rowCells].Style.Border.Left.Color.SetColor(Color.LightGray);

        }
        #endregion
    }
}
