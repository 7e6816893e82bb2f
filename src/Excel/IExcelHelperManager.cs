/*
 * Contract for worksheet helpers built on the EPPlus OfficeOpenXml types: sheet layout and style,
 * dropdown lists including a parent-and-child pair, cell text and tooltips, column width, hiding
 * and locking, numeric, text and alphanumeric validation, and two checks on uploaded strings. Most
 * members act on an ExcelWorksheet that is passed in directly or carried inside a model object, so
 * the caller keeps hold of the package and sheet across calls. A delegate type lets callers plug
 * in a routine that builds a sheet's layout.
 */
using Excel.Models;
using Excel.Models.Layout;
using OfficeOpenXml;
using System;
using System.Collections.Generic;

namespace Excel
{
    /// <summary>
    /// Package and worksheet are passed by ref, so a handler may replace the caller's variables;
    /// the timeout integer is passed by value.
    /// </summary>
    public delegate void CreateWorkSheetLayout(ref ExcelPackage excelPackage, ref ExcelWorksheet excelWorksheet, int TransactionTimeOut);

    /// <summary>
    /// Declared without an access modifier, so the interface is internal to its assembly.
    /// </summary>
    interface IExcelHelperManager
    {
        void LoadSheetLayout(ExcelWorksheet worksheet, SheetLayoutModel sheetLayoutModel);
        /// <summary>
        /// The model's StartCell and EndCell default to 2 and 30000 unless the caller changes them.
        /// </summary>
        void LoadDataInPosition(LoadDrpDownDataModel loadDrpDownDataModel);
        void LoadDropDown(LoadDrpDownDataModel loadDrpDownDataModel);
        /// <summary>
        /// The two-dropdown model carries the same StartCell and EndCell defaults of 2 and 30000.
        /// </summary>
        void LoadTwoDependentDropDown(LoadTwoDependentDrpDownDataModel loadDrpDownDataModel);
        string GetValidRangeName(string originalName);
        int GetColumnIndexByName(string colName);
        void ClearChildColumnWhenParentColumnChanged(ExcelPackage package, List<string> childsCols);
        void LoadSheetStyle(ExcelWorksheet worksheet, SheetStyleModel sheetStyleModel, int? MaxRows = null);
        void AddBlackAndRedTextToCell(ExcelWorksheet worksheet, string blackText, string redText, string cell);
        void AddWhiteAndRedTextToCell(ExcelWorksheet worksheet, string blackText, string redText, string cell);
        void SetDefaultColumnsWidth(ExcelWorksheet worksheet, int width = 100);
        void AddTooltip(ExcelWorksheet worksheet, string cellOrRangeOfCells, string text);
        void LockRow(ExcelWorksheet worksheet, int row = 1);
        void HideColumns(ExcelWorksheet worksheet, int[] Columns);
        void LockColumns(ExcelWorksheet worksheet, int[] Columns);
        void UnLockColumns(ExcelWorksheet worksheet, int[] Columns);
        void SetWidthOfColumn(ExcelWorksheet worksheet, int Column, int Width = 50);
        void AddDecimalValidation(ExcelWorksheet ExcelSheet, string cellsRange, string decemialFormat = "0.00");
        void AddIntegerValidation(ExcelWorksheet ExcelSheet, string cellsRange);
        void AddVariance(ExcelWorksheet ExcelSheet, int countOfExcelRows, string firstColumn, string secondColumn, string varianceColumn);
        void AddTextOnlyValidation(ExcelWorksheet ExcelSheet, string cells, string errorMessage = "");
        void AddTextFormat(ExcelWorksheet ExcelSheet, string cells, string errorMessage = "");
        void AddAlphaNumericValidation(ExcelAlphaNumericValidationConfigOptions ConfigOptions);
        Tuple<long, bool> CheckLookupDataSelectedAndReturnMappedValue(List<CLKP> originalLookUpModel, string selectedStingcell);
        bool CheckMaxLengthStr(string excelStr, int length);
        void AddFixedText(ExcelWorksheet worksheet, string cellOrRangeOfCells, string text);
    }
}
