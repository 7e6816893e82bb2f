/*
 * Holds settings for an Excel custom data validation that admits only letters, digits and spaces,
 * building its formula from a cell reference and giving default messages and error style through
 * field initializers.
 */
using OfficeOpenXml;
using OfficeOpenXml.DataValidation;
using System;

namespace Excel
{
    class ExcelAlphaNumericValidationConfigOptions
    {
        public ExcelWorksheet ExcelSheet { get; set; }
        public string ColumnName { get; set; }
        /// <summary>
        /// Spliced as raw text into the formula twice, so it must be a valid cell reference such as
        /// A2.
        /// </summary>
        public string CurrentCell { get; set; }
        public string ExcelFormula { get; set; }
        public string GetExcelFormula()
        {
            // MID over ROW(INDIRECT("1:"&LEN)) splits the cell into single characters; SEARCH
            // errors on any character absent from the list, SUMPRODUCT propagates that error, and
            // ISNUMBER returns false.
            return "=ISNUMBER(SUMPRODUCT(SEARCH(MID(" + CurrentCell + ", ROW(INDIRECT(\"1:\" & LEN(" + CurrentCell + "))), 1), \"0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZض ص ث ق ف لإ غ إ ع ه خ ح ج د ش س ي ب ل لأ ا أ ت ن م ك ط ذ ئ ء ؤ ر لا لآ ى آ ة و \")))";
        }
        public int StartCell = 2;
        public int EndCell = 10000;
        public bool ShowErrorMessage = true;
        public ExcelDataValidationWarningStyle ErrorStyle = ExcelDataValidationWarningStyle.stop;
        public string ErrorTitle = "The value you entered is not valid";
        public string Error = "Enter valid data text or numbers onlys without any Special Chars";
        public bool ShowInputMessage = true;
        public string Prompt = "Enter valid data text or numbers only without any Special Chars";
        public Boolean AllowBlank = true;
        public ExcelDataValidationOperator Operator = ExcelDataValidationOperator.greaterThanOrEqual;
    }
}
