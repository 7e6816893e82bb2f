/*
 * Builds and styles EPPlus worksheets for data-entry templates: it loads collections into sheets,
 * writes footers, adds list, number, text and custom data validations, applies banded row styling,
 * and locks or hides columns. Each drop-down method adds a hidden sheet that holds the choices and
 * points a list validation on the visible sheet at that sheet's cells. The two-level variant also
 * writes defined names, so the child list follows the text chosen in the parent column. The shared
 * ExcelFileSettings supplies MaxNumberOfRows, the last row covered by column-wide drop-downs and
 * by default row styling. The other members are separate helpers, plus checks that map a chosen
 * cell text back to an ID and test string length.
 */
using Excel.Models;
using OfficeOpenXml;
using OfficeOpenXml.DataValidation;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Excel
{
    /// <summary>
    /// Holds no per-sheet state; every method acts on the worksheet, package or model passed to it,
    /// so calls can be made in any order, except that drop-down sheet names must differ between
    /// calls.
    /// </summary>
    internal class ExcelHelperManager : IExcelHelperManager
    {
        /// <summary>
        /// Read by the drop-down methods and by LoadSheetStyle for MaxNumberOfRows, which is the
        /// bottom row of every "X2:X{Max}" range built here.
        /// </summary>
        public ExcelFileSettings _ExcelFileSettings;
        public ExcelHelperManager(ExcelFileSettings excelFileSettings)
        {
            _ExcelFileSettings = excelFileSettings;
        }
        object lockMe = new object();
        /// <summary>
        /// Single letters only, so a position lookup works just for columns A to Z; a name such as
        /// "AA" is not in the list.
        /// </summary>
        List<string> Cols = new List<string>() { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
        /// <summary>
        /// Loads the model collection with a header row at the HeaderStartIndex address, then sizes
        /// columns and sets the odd-page footer; when SheetModelObj is null, only the sizing and
        /// footer are applied.
        /// </summary>
        public void LoadSheetLayout(ExcelWorksheet worksheet, SheetLayoutModel sheetLayoutModel)
        {
            // The cast to dynamic makes overload resolution happen at runtime, so the generic
            // LoadFromCollection is bound to the object's real collection type.
            if (sheetLayoutModel.SheetModelObj != null)
                worksheet.Cells[sheetLayoutModel.HeaderStartIndex].LoadFromCollection((dynamic)sheetLayoutModel.SheetModelObj, true);

            // Runs after loading so widths match the loaded text; the argument is the minimum
            // width.
            worksheet.Cells.AutoFitColumns(0);
            // The EPPlus page-number and page-count codes are placed in the text, so Excel fills
            // them in per printed page, e.g. "Page 2 of 5".
            worksheet.HeaderFooter.OddFooter.RightAlignedText =
        string.Format("Page {0} of {1}", ExcelHeaderFooter.PageNumber, ExcelHeaderFooter.NumberOfPages);
            worksheet.HeaderFooter.OddFooter.CenteredText = ExcelHeaderFooter.SheetName;


        }

        /// <summary>
        /// Like LoadDropDown, but the validation goes on the single CellPosition range and may read
        /// any column of the hidden sheet, not just column A.
        /// </summary>
        public void LoadDataInPosition(LoadDrpDownDataModel loadDrpDownDataModel)
        {
            /*
               HEADERS MUST IN THE MODEL OF THE LIST, DO NOT USE [DISPALY NAME]
               HEADERS SHOULD BE UNIQUE NAME WITH NO SPACES
            */
            var listSheet = loadDrpDownDataModel.package.Workbook.Worksheets.Add(loadDrpDownDataModel.objectName);
            // The header row takes row 1, so items land in rows 2 to Count+1, which is why the
            // formula below starts at row 2.
            listSheet.Cells["A1"].LoadFromCollection(loadDrpDownDataModel.data, true);
            listSheet.Hidden = eWorkSheetHidden.Hidden;
            // The validation is added to the visible worksheet from the model, while the choices
            // live on the new hidden sheet.
            var validationDropDown = loadDrpDownDataModel.worksheet.DataValidations.AddListValidation(loadDrpDownDataModel.CellPosition);
            validationDropDown.ShowErrorMessage = true;
            validationDropDown.ErrorStyle = OfficeOpenXml.DataValidation.ExcelDataValidationWarningStyle.stop;
            validationDropDown.ErrorTitle = "The value you entered is not valid";
            validationDropDown.Error = "Enter valid data";
            validationDropDown.ShowInputMessage = true;
            validationDropDown.AllowBlank = false;
            // Example: objectName "Units", ColumnName "B" and 3 items give "=Units!$B$2:$B$4".
            validationDropDown.Formula.ExcelFormula =
                   "=" + loadDrpDownDataModel.objectName + "!$" + loadDrpDownDataModel.ColumnName + "$2:$" + loadDrpDownDataModel.ColumnName + "$" + (loadDrpDownDataModel.data.Count + 1);
        }



        /// <summary>
        /// Puts a list drop-down on rows 2 to MaxNumberOfRows of ColumnName, with the choices taken
        /// from column A of a new hidden sheet named objectName.
        /// </summary>
        public void LoadDropDown(LoadDrpDownDataModel loadDrpDownDataModel)
        {
            // Pre-fills the whole validated range with the default, so every row starts with a
            // value even though blanks are not allowed.
            if (loadDrpDownDataModel.DisplayDefaultValue)
                loadDrpDownDataModel.worksheet.Cells[loadDrpDownDataModel.ColumnName + "2:" + loadDrpDownDataModel.ColumnName + _ExcelFileSettings.MaxNumberOfRows].Value = loadDrpDownDataModel.DefaultValue;
            var listSheet = loadDrpDownDataModel.package.Workbook.Worksheets.Add(loadDrpDownDataModel.objectName);
            listSheet.Cells["A1"].LoadFromCollection(loadDrpDownDataModel.data, true);
            listSheet.Hidden = eWorkSheetHidden.Hidden;
            var validationDropDown = loadDrpDownDataModel.worksheet.DataValidations.AddListValidation(loadDrpDownDataModel.ColumnName + "2:" + loadDrpDownDataModel.ColumnName + _ExcelFileSettings.MaxNumberOfRows);
            validationDropDown.ShowErrorMessage = true;
            validationDropDown.ErrorStyle = OfficeOpenXml.DataValidation.ExcelDataValidationWarningStyle.stop;
            validationDropDown.ErrorTitle = "The value you entered is not valid";
            validationDropDown.Error = "Enter valid data";
            validationDropDown.ShowInputMessage = true;
            validationDropDown.AllowBlank = false;
            // Only column A is used, so the first property of the data items must hold the text to
            // show. Example: 10 items give "=objectName!$A$2:$A$11".
            validationDropDown.Formula.ExcelFormula = "=" + loadDrpDownDataModel.objectName + "!$A$2:$A$" + (loadDrpDownDataModel.data.Count + 1);
        }


        /// <summary>
        /// Builds parent and child drop-downs. Column A of a hidden sheet lists the parent names;
        /// each later column lists one parent's children; each child block gets a defined name
        /// equal to the parent's name with spaces replaced by underscores.
        /// </summary>
        public void LoadTwoDependentDropDown(LoadTwoDependentDrpDownDataModel loadDrpDownDataModel)
        {

            // Hidden before it is filled; hiding does not affect how validations and names refer
            // to it.
            var dependenceList = loadDrpDownDataModel.Package.Workbook.Worksheets.Add(loadDrpDownDataModel.ObjectName);
            dependenceList.Hidden = eWorkSheetHidden.Hidden;
            if (loadDrpDownDataModel.DisplayDefaultValue)
                loadDrpDownDataModel.Worksheet.Cells[loadDrpDownDataModel.ParentColumnName + "2:" + loadDrpDownDataModel.ParentColumnName + _ExcelFileSettings.MaxNumberOfRows].Value = loadDrpDownDataModel.DefaultValue;

            // Parent names start at row 1 with no header, so N parents fill A1 to AN, matching the
            // "$A$1:$A$N" formula below.
            int row = 1;
            for (int cols = 0; cols < loadDrpDownDataModel.DataOfParent.Count; cols++)
            {

                dependenceList.Cells[row++, 1].Value = GetValidRangeName(loadDrpDownDataModel.DataOfParent[cols].Name);
            }
            // Child values start at row 2 because row 1 of each child column holds the parent name
            // as a label.
            int rows = 2;
            for (int cols = 0; cols < loadDrpDownDataModel.DataOfChilds.Count; cols++)
            {
                // Reads DataOfParent at the child index, so DataOfChilds must not be longer than
                // DataOfParent or the indexer throws; child list i belongs to parent i.
                dependenceList.Cells[1, (2 + cols)].Value = loadDrpDownDataModel.DataOfParent[cols].Name;
                foreach (var child in loadDrpDownDataModel.DataOfChilds[cols])
                {
                    dependenceList.Cells[rows, (2 + cols)].Value = child.Name;
                    rows++;
                }

                // Resets to row 2 so that each child column starts at the top.
                rows = 2;
            }
            var validationDropDown =
            loadDrpDownDataModel.Worksheet.DataValidations.AddListValidation(loadDrpDownDataModel.ParentColumnName + "2:" + loadDrpDownDataModel.ParentColumnName + _ExcelFileSettings.MaxNumberOfRows);
            validationDropDown.ShowErrorMessage = true;
            validationDropDown.ErrorStyle = OfficeOpenXml.DataValidation.ExcelDataValidationWarningStyle.stop;
            validationDropDown.ErrorTitle = "The value you entered is not valid";
            validationDropDown.Error = "Enter valid data";
            validationDropDown.ShowInputMessage = true;
            validationDropDown.AllowBlank = false;
            // The parent choices are the underscored names, so a picked value matches a defined
            // name created below.
            validationDropDown.Formula.ExcelFormula =
                   "=" + loadDrpDownDataModel.ObjectName + "!$A$1:$A$" + loadDrpDownDataModel.DataOfParent.Count;


            validationDropDown =
            loadDrpDownDataModel.Worksheet.DataValidations.AddListValidation(loadDrpDownDataModel.ChildsColumnName + "2:" + loadDrpDownDataModel.ChildsColumnName + _ExcelFileSettings.MaxNumberOfRows);
            validationDropDown.ShowErrorMessage = true;
            validationDropDown.ErrorStyle = OfficeOpenXml.DataValidation.ExcelDataValidationWarningStyle.stop;
            validationDropDown.ErrorTitle = "The value you entered is not valid";
            validationDropDown.Error = "Enter valid data";
            validationDropDown.ShowInputMessage = true;
            validationDropDown.AllowBlank = false;
            // INDIRECT reads the parent column's text as a reference; since that text is a defined
            // name, the child list becomes that parent's block of children.
            validationDropDown.Formula.ExcelFormula = "=INDIRECT(" + loadDrpDownDataModel.ParentColumnName + "2:" + loadDrpDownDataModel.ParentColumnName + _ExcelFileSettings.MaxNumberOfRows + ")";

            // Bounded by both lists, so a parent without a child list gets no defined name.
            for (int cols = 0; cols < loadDrpDownDataModel.DataOfParent.Count && cols < loadDrpDownDataModel.DataOfChilds.Count; cols++)
            {
                string defind_area = ExcelCellAddress.GetColumnLetter(cols + 2) + "2";
                if (loadDrpDownDataModel.DataOfChilds[cols].Count > 1)
                {
                    // Only extended into a range for two or more children. Example: cols 0 with 3
                    // children gives column B and "B2:B4"; one child gives just "B2".
                    defind_area += ":" + ExcelCellAddress.GetColumnLetter(cols + 2) + (2 + loadDrpDownDataModel.DataOfChilds[cols].Count - 1);
                }

                var pName = GetValidRangeName(loadDrpDownDataModel.DataOfParent[cols].Name);
                loadDrpDownDataModel.Package.Workbook.Names.Add(pName, dependenceList.Cells[defind_area]);
            }

        }

        /// <summary>
        /// Replaces only spaces, e.g. "New York" becomes "New_York"; other characters pass through
        /// unchanged, and a null name throws.
        /// </summary>
        public string GetValidRangeName(string originalName)
        {

            return originalName.Replace(' ', '_');

        }
        /// <summary>
        /// Returns the zero-based list position, so "A" gives 0 and "C" gives 2; any name not in A
        /// to Z gives -1.
        /// </summary>
        public int GetColumnIndexByName(string colName)
        {
            return Cols.IndexOf(colName);
        }

        /// <summary>
        /// Creates a VBA project and writes a Worksheet_Change handler into the first worksheet.
        /// For each listed column, an edit in that column clears the cell one column to its right.
        /// The workbook must be saved in a macro-enabled format for the code to be kept.
        /// </summary>
        public void ClearChildColumnWhenParentColumnChanged(ExcelPackage package, List<string> childsCols)
        {
            package.Workbook.CreateVBAProject();
            package.Workbook.Worksheets[0].CodeModule.Code = "public " + " Sub Worksheet_Change(ByVal Target As Range)\r\n";
            // Each column adds its own If block, and all blocks run on every change; the compared
            // number comes from GetColumnIndexByName.
            foreach (var cols in childsCols)
            {
                package.Workbook.Worksheets[0].CodeModule.Code += @"On Error Resume Next
If Target.Column = " + GetColumnIndexByName(cols) + @" Then
Application.EnableEvents = False
Target.Offset(0, 1).ClearContents
End If
";
            }
            package.Workbook.Worksheets[0].CodeModule.Code += @"exitHandler:
Application.EnableEvents = True
Exit Sub
End Sub
";

        }

        #region Sheet Design and Style        
        /// <summary>
        /// Styles the header row, then bands and borders every row from the one after the header
        /// down to MaxRows, then locks and hides columns. FromCell and ToCell are column letters
        /// joined with row numbers, e.g. "A" and "F" with header row 1 give "A1:F1".
        /// </summary>
        public void LoadSheetStyle(ExcelWorksheet worksheet, SheetStyleModel sheetStyleModel, int? MaxRows = null)
        {
            //Locking the first header [header names] row
            worksheet.Row(sheetStyleModel.HeaderRowNo).Style.Locked = true;
            // Freezes the rows above HeaderRowNo+1, so the header stays visible; column 1 means no
            // columns are frozen.
            worksheet.View.FreezePanes(sheetStyleModel.HeaderRowNo + 1, 1);
            string RangeOfLockedHeaders = sheetStyleModel.FromCell + sheetStyleModel.HeaderRowNo + ":" + sheetStyleModel.ToCell + sheetStyleModel.HeaderRowNo;
            //Add a background color to the rows as the excel default:
            worksheet.Cells[RangeOfLockedHeaders].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[RangeOfLockedHeaders].Style.Fill.BackgroundColor.SetColor(Color.FromArgb(90, 154, 214));
            worksheet.Cells[RangeOfLockedHeaders].Style.Font.Color.SetColor(Color.White);
            worksheet.Cells[RangeOfLockedHeaders].Style.Font.Bold = true;
            if (MaxRows == null)
            {
                MaxRows = _ExcelFileSettings.MaxNumberOfRows;
            }
            // Styles each row separately up to MaxRows, so the number of cells styled grows with
            // MaxRows times the column span; a MaxRows at or below the header row styles nothing.
            for (int row = sheetStyleModel.HeaderRowNo + 1; row <= MaxRows; row++)
            {
                string RowRange = sheetStyleModel.FromCell + row + ":" + sheetStyleModel.ToCell + row;

                worksheet.Cells[RowRange].Style.Fill.PatternType = ExcelFillStyle.Solid;
                // Odd rows get light blue and even rows white. Example: with header row 1, row 2
                // is white, row 3 blue, row 4 white.
                worksheet.Cells[RowRange].Style.Fill.BackgroundColor.SetColor((row + 1) % 2 == 0 ? Color.FromArgb(222, 235, 247) : Color.White);
                worksheet.Cells[RowRange].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                worksheet.Cells[RowRange].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                worksheet.Cells[RowRange].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                worksheet.Cells[RowRange].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                worksheet.Cells[RowRange].Style.Border.Top.Color.SetColor(Color.FromArgb(90, 154, 214));
                worksheet.Cells[RowRange].Style.Border.Right.Color.SetColor(Color.LightGray);
                worksheet.Cells[RowRange].Style.Border.Bottom.Color.SetColor(Color.FromArgb(90, 154, 214));
                worksheet.Cells[RowRange].Style.Border.Left.Color.SetColor(Color.LightGray);
            }

            //set locked columns
            foreach (var LockedCol in sheetStyleModel.LockedCols)
            {
                // Columns are 1-based numbers. The enclosing loop needs LockedCols to be non-null,
                // unlike HiddenCols, which is checked first.
                worksheet.Column(LockedCol).Style.Locked = true;
            }
            //Set hidden columns
            if (sheetStyleModel.HiddenCols != null)
            {
                foreach (var HiddenCol in sheetStyleModel.HiddenCols)
                {
                    worksheet.Column(HiddenCol).Hidden = true;
                }
            }
        }

        /// <summary>
        /// Column numbers are 1-based, as in EPPlus; an empty array does nothing.
        /// </summary>
        public void HideColumns(ExcelWorksheet worksheet, int[] Columns)
        {
            foreach (var Col in Columns)
            {
                worksheet.Column(Col).Hidden = true;
            }
        }

        /// <summary>
        /// Like LockRow, setting Locked only marks the cells; Excel enforces it once the sheet is
        /// protected.
        /// </summary>
        public void LockColumns(ExcelWorksheet worksheet, int[] Columns)
        {
            foreach (var Col in Columns)
            {
                worksheet.Column(Col).Style.Locked = true;
            }
        }

        public void UnLockColumns(ExcelWorksheet worksheet, int[] Columns)
        {
            foreach (var Col in Columns)
            {
                worksheet.Column(Col).Style.Locked = false;
            }
        }

        /// <summary>
        /// Width is in Excel column-width units; 50 is used when no width is given.
        /// </summary>
        public void SetWidthOfColumn(ExcelWorksheet worksheet, int Column, int Width = 50)
        {
            worksheet.Column(Column).Width = Width;
        }
        /// <summary>
        /// IsRichText is set before RichText is read, so the two bold runs, black then red, form
        /// one cell value; wrapping keeps long text inside the cell.
        /// </summary>
        public void AddBlackAndRedTextToCell(ExcelWorksheet worksheet, string blackText, string redText, string cell)
        {
            worksheet.Cells[cell].IsRichText = true;
            worksheet.Cells[cell].Style.WrapText = true;
            var richText = worksheet.Cells[cell].RichText;
            var text = richText.Add(blackText);
            text.Bold = true;
            text.Color = Color.Black;
            var text2 = richText.Add(redText);
            text2.Bold = true;
            text2.Color = Color.Red;
        }

        /// <summary>
        /// Same as AddBlackAndRedTextToCell except that the first run is white, which suits a dark
        /// header fill like the one LoadSheetStyle sets.
        /// </summary>
        public void AddWhiteAndRedTextToCell(ExcelWorksheet worksheet, string blackText, string redText, string cell)
        {
            worksheet.Cells[cell].IsRichText = true;
            worksheet.Cells[cell].Style.WrapText = true;
            var richText = worksheet.Cells[cell].RichText;
            var text = richText.Add(blackText);
            text.Bold = true;
            text.Color = Color.White;
            var text2 = richText.Add(redText);
            text2.Bold = true;
            text2.Color = Color.Red;

        }
        /// <summary>
        /// A custom validation whose formula is always TRUE, so no entry is rejected; it exists
        /// only to show the text as an input prompt.
        /// </summary>
        public void AddTooltip(ExcelWorksheet worksheet, string cellOrRangeOfCells, string text)
        {
            var addCustom = worksheet.DataValidations.AddCustomValidation(cellOrRangeOfCells);
            addCustom.ShowErrorMessage = true;
            addCustom.ErrorStyle = OfficeOpenXml.DataValidation.ExcelDataValidationWarningStyle.stop;
            addCustom.ErrorTitle = "The value you entered is not valid ( Enter Letters and Numbers only )";
            addCustom.Error = text;
            addCustom.ShowInputMessage = true;
            if (!string.IsNullOrEmpty(text))
                addCustom.Prompt = text;
            addCustom.AllowBlank = true;
            addCustom.Operator = OfficeOpenXml.DataValidation.ExcelDataValidationOperator.greaterThanOrEqual;
            // "1>0" is always true, so IF returns TRUE() and every value passes.
            addCustom.Formula.ExcelFormula = "=IF(1>0,TRUE())";
        }
        /// <summary>
        /// Writes the text as a plain value at the given address.
        /// </summary>
        public void AddFixedText(ExcelWorksheet worksheet, string cellOrRangeOfCells, string text)
        {
            worksheet.SetValue(cellOrRangeOfCells, text);
        }

        public void SetDefaultColumnsWidth(ExcelWorksheet worksheet, int width = 100)
        {
            worksheet.DefaultColWidth = width;
        }

        public void LockRow(ExcelWorksheet worksheet, int row = 1)
        {
            worksheet.Row(row).Style.Locked = true;
        }

        /// <summary>
        /// Accepts decimals of zero or more and applies the display format, "0.00" by default, to
        /// the same range.
        /// </summary>
        public void AddDecimalValidation(ExcelWorksheet ExcelSheet, string cellsRange, string decemialFormat = "0.00")
        {
            var AddDecimaled = ExcelSheet.DataValidations.AddDecimalValidation(cellsRange);
            AddDecimaled.ShowErrorMessage = true;
            AddDecimaled.ErrorTitle = "The value you entered is not valid";
            AddDecimaled.Error = "This cell must be a valid Decimal number.";
            AddDecimaled.Operator = OfficeOpenXml.DataValidation.ExcelDataValidationOperator.greaterThanOrEqual;
            // With the greaterThanOrEqual operator, 0 is the lower bound, so negative numbers are
            // rejected.
            AddDecimaled.Formula.Value = 0;
            ExcelSheet.Cells[cellsRange].Style.Numberformat.Format = decemialFormat;
        }


        /// <summary>
        /// Accepts whole numbers of zero or more and shows them with no decimal places.
        /// </summary>
        public void AddIntegerValidation(ExcelWorksheet ExcelSheet, string cellsRange)
        {
            var AddInted = ExcelSheet.DataValidations.AddIntegerValidation(cellsRange);
            AddInted.ShowErrorMessage = true;
            AddInted.ErrorTitle = "The value you entered is not valid";
            AddInted.Error = "This cell must be a valid Integer number.";
            AddInted.Operator = OfficeOpenXml.DataValidation.ExcelDataValidationOperator.greaterThanOrEqual;
            AddInted.Formula.Value = 0;
            ExcelSheet.Cells[cellsRange].Style.Numberformat.Format = "0";
        }

        /// <summary>
        /// Writes a difference formula into rows 2 to countOfExcelRows+1, leaving row 1 for
        /// headers; zero or fewer rows writes nothing.
        /// </summary>
        public void AddVariance(ExcelWorksheet ExcelSheet, int countOfExcelRows, string firstColumn, string secondColumn, string varianceColumn)
        {
            for (int i = 1; i <= countOfExcelRows; i++)
            {
                // Example: first "B", second "C", variance "D", i = 1 puts IF(ISBLANK(C2) =
                // TRUE,"", (C2 - B2)) in D2, so the cell stays empty until C2 has a value.
                ExcelSheet.Cells[varianceColumn + (1 + i)].Formula = "IF(ISBLANK(" + secondColumn + (1 + i) + ") = TRUE,\"\", (" + secondColumn + (1 + i) + " - " + firstColumn + (1 + i) + "))";
            }

        }

        /// <summary>
        /// Rejects entries that are not text, such as numbers, while blanks remain allowed; the
        /// message is used as the error, and as the prompt only when it is non-empty.
        /// </summary>
        public void AddTextOnlyValidation(ExcelWorksheet ExcelSheet, string cells, string errorMessage = "")
        {
            var AddCutommed = ExcelSheet.DataValidations.AddCustomValidation(cells);
            AddCutommed.ShowErrorMessage = true;
            AddCutommed.ErrorStyle = OfficeOpenXml.DataValidation.ExcelDataValidationWarningStyle.stop;
            AddCutommed.ErrorTitle = "The value you entered is not valid ( Enter Letters and Numbers only )";
            AddCutommed.Error = errorMessage;
            AddCutommed.ShowInputMessage = true;
            if (!string.IsNullOrEmpty(errorMessage))
                AddCutommed.Prompt = errorMessage;
            AddCutommed.AllowBlank = true;
            AddCutommed.Operator = OfficeOpenXml.DataValidation.ExcelDataValidationOperator.greaterThanOrEqual;
            // The checked range is put directly into ISTEXT, so the validation tests the entered
            // cell's type.
            AddCutommed.Formula.ExcelFormula = "=ISTEXT(" + cells + ")";
        }

        /// <summary>
        /// The "@" format makes Excel keep typed entries as text, so values like "007" keep their
        /// leading zeros.
        /// </summary>
        public void AddTextFormat(ExcelWorksheet ExcelSheet, string cells, string errorMessage = "")
        {
            ExcelSheet.Cells[cells].Style.Numberformat.Format = "@";
        }

        /// <summary>
        /// Description this method is going to validate the content of the cells of the configured column range,
        /// by default only alpha and numbers are allowed change any of validation properties to your need
        /// </summary>
        /// <param name="ConfigOptions">the configration object which represents all validation options</param>
        public void AddAlphaNumericValidation(ExcelAlphaNumericValidationConfigOptions ConfigOptions)
        {

            // Adds a separate validation for each row from StartCell to EndCell inclusive in
            // ColumnName; if StartCell is past EndCell, nothing is added.
            for (int StartCell = ConfigOptions.StartCell; StartCell <= ConfigOptions.EndCell; StartCell++)
            {
                // CurrentCell is written on the shared options object before GetExcelFormula is
                // called, so each formula is built while it names the current cell; after the loop
                // it holds the last cell.
                ConfigOptions.CurrentCell = ConfigOptions.ColumnName + StartCell;
                var AddCutommed = ConfigOptions.ExcelSheet.DataValidations.AddCustomValidation(ConfigOptions.CurrentCell);
                AddCutommed.ShowErrorMessage = ConfigOptions.ShowErrorMessage;
                AddCutommed.ErrorStyle = ConfigOptions.ErrorStyle;
                AddCutommed.ErrorTitle = ConfigOptions.ErrorTitle;
                AddCutommed.Error = ConfigOptions.Error;
                AddCutommed.ShowInputMessage = ConfigOptions.ShowInputMessage;
                AddCutommed.Prompt = ConfigOptions.Prompt;
                AddCutommed.AllowBlank = ConfigOptions.AllowBlank;
                AddCutommed.Operator = ConfigOptions.Operator;
                AddCutommed.Formula.ExcelFormula = ConfigOptions.GetExcelFormula();
            }
        }


        /// <summary>
        /// Bound at runtime through dynamic, so any validation object that has these properties
        /// works; an object without one of them throws a runtime binder error.
        /// </summary>
        public void SetGeneralValidationError(dynamic ValidationError)
        {
            ValidationError.ErrorTitle = "The value you entered is not valid";
            // Set after ErrorTitle so the prompt title copies the message just assigned.
            ValidationError.PromptTitle = ValidationError.ErrorTitle;
            ValidationError.ErrorStyle = OfficeOpenXml.DataValidation.ExcelDataValidationWarningStyle.stop;
            ValidationError.ShowErrorMessage = true;
            ValidationError.ShowInputMessage = true;
            ValidationError.AllowBlank = false;
        }


        /// <summary>
        /// Returns (ID, true) for the first item whose Name exactly matches the cell text, with
        /// case counted, and (0, false) when no name matches.
        /// </summary>
        public Tuple<long, bool> CheckLookupDataSelectedAndReturnMappedValue(List<CLKP> originalLookUpModel, string selectedStingcell)
        {
            var originalLookUpList = originalLookUpModel.Select(s => s.Name).ToList();
            bool isValidSelectedLookupSelected = false;
            long ValidLookupId = 0;
            isValidSelectedLookupSelected = originalLookUpList.Contains(selectedStingcell);
            if (isValidSelectedLookupSelected)
            {
                // Reached only after Contains found the name, so FirstOrDefault here always finds
                // an item.
                ValidLookupId = originalLookUpModel.Where(s => s.Name == selectedStingcell).FirstOrDefault().ID;
            }
            return Tuple.Create(ValidLookupId, isValidSelectedLookupSelected);
        }
        /// <summary>
        /// True when the length is at or under the limit, e.g. "abc" with 3 gives true; a null
        /// string throws.
        /// </summary>
        public bool CheckMaxLengthStr(string excelStr, int length)
        {
            return excelStr.Length <= length;
        }
        #endregion
    }
}
