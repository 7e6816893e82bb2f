/*
 * Formats an EPPlus worksheet so that one column, named by the DescriptionColumn field ("j"),
 * holds a list of errors for each row. The header cell of that column is given a blue fill and a
 * bilingual title. A row with errors is painted yellow from column A to the given column. Its
 * errors are written into that row's cell as rich-text lines. Otherwise the cell goes back to its
 * alternating background. StyleDescriptionColumnHeader clears the whole column, so it has to run
 * before any errors are written, or it wipes them. StyleRowWithErrorsBackground is static and
 * takes the column letter as a parameter instead of reading the field.
 */
using System.Collections.Generic;
using System.Drawing;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace Excel.Download
{
    public class ErrorsOnDescriptionColumnManager<T>
    {
        //change column header of description column to show errors description
        private void StyleDescriptionColumnHeader(ExcelWorksheet excelWorksheet)
        {
            // String concatenation, so "j" + 1 gives the address "j1", the header cell in row 1.
            var headerCell = DescriptionColumn + 1;

            // The range "j:j" covers the entire column, so every value and style in it is removed
            // before the header is rebuilt.
            excelWorksheet.Cells[DescriptionColumn + ":" + DescriptionColumn].Clear();

            excelWorksheet.Cells[headerCell].Style.Font.Bold = true;
            excelWorksheet.Cells[headerCell].Style.Fill.PatternType = ExcelFillStyle.Solid;
            excelWorksheet.Cells[headerCell].Style.Fill.BackgroundColor.SetColor(Color.FromArgb(14, 136, 243));
            excelWorksheet.Cells[headerCell].Style.Border.Top.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[headerCell].Style.Border.Right.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[headerCell].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[headerCell].Style.Border.Left.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[headerCell].Style.Border.Top.Color.SetColor(Color.FromArgb(90, 154, 214));
            excelWorksheet.Cells[headerCell].Style.Border.Right.Color.SetColor(Color.LightGray);
            excelWorksheet.Cells[headerCell].Style.Border.Bottom.Color.SetColor(Color.FromArgb(90, 154, 214));
            excelWorksheet.Cells[headerCell].Style.Border.Left.Color.SetColor(Color.LightGray);
            excelWorksheet.Cells[headerCell].Style.Font.Color.SetColor(Color.White);
            excelWorksheet.Cells[headerCell].Value = "Errors Description / بيان الاخطاء";

            // Column index 10 is column J, the same column as the default field value; it does not
            // follow the field if that changes.
            excelWorksheet.Column(10).Width = 130;
        }

        private string DescriptionColumn = "j";

        //style row background to yellow when rows has errors
        public static void StyleRowWithErrorsBackground(int i, ExcelWorksheet excelWorksheet,string DescriptionColumn)

        {
           // For example, i = 5 and column "j" give "A5:j5", so the whole row up to and including
           // the description cell gets the error style.
           var range = "A" + i + ":" + DescriptionColumn + i;
            excelWorksheet.Cells[range].Style.Fill.PatternType = ExcelFillStyle.Solid;
            excelWorksheet.Cells[range].Style.Fill.BackgroundColor.SetColor(Color.Yellow);
            excelWorksheet.Cells[range].Style.Font.Color.SetColor(Color.Black);
            excelWorksheet.Cells[range].Style.Font.Bold = true;
            excelWorksheet.Cells[range].Style.Border.Top.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[range].Style.Border.Right.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[range].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[range].Style.Border.Left.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[range].Style.Border.Top.Color.SetColor(Color.FromArgb(90, 154, 214));
            excelWorksheet.Cells[range].Style.Border.Right.Color.SetColor(Color.LightGray);
            excelWorksheet.Cells[range].Style.Border.Bottom.Color.SetColor(Color.FromArgb(90, 154, 214));
            excelWorksheet.Cells[range].Style.Border.Left.Color.SetColor(Color.LightGray);
        }

        //restore original alternating background of description cell
        private void StyleRowWithOriginalBackground(int i, ExcelWorksheet excelWorksheet)
        {
            // A single-cell range; i = 5 gives "j5:j5".
            var range = DescriptionColumn + i + ":" + DescriptionColumn + i;

            excelWorksheet.Cells[range].Style.Fill.PatternType = ExcelFillStyle.Solid;
            // Alternates by row parity: i = 3 gives 4 % 2 == 0, so light blue; i = 4 gives 5 % 2
            // == 1, so white.
            excelWorksheet.Cells[range].Style.Fill.BackgroundColor.SetColor((i + 1) % 2 == 0 ? Color.FromArgb(222, 235, 247) : Color.White);
            excelWorksheet.Cells[range].Style.Border.Top.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[range].Style.Border.Right.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[range].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[range].Style.Border.Left.Style = ExcelBorderStyle.Thin;
            excelWorksheet.Cells[range].Style.Border.Top.Color.SetColor(Color.FromArgb(90, 154, 214));
            excelWorksheet.Cells[range].Style.Border.Right.Color.SetColor(Color.LightGray);
            excelWorksheet.Cells[range].Style.Border.Bottom.Color.SetColor(Color.FromArgb(90, 154, 214));
            excelWorksheet.Cells[range].Style.Border.Left.Color.SetColor(Color.LightGray);
        }

        //write all errors on description column for one row
        private void WriteErrorsOnDescriptionColumn(int i, ExcelWorksheet excelWorksheet, List<string> errors)
        {
            //first clear value of description column
            excelWorksheet.Cells[DescriptionColumn + i].Value = null;
            // Styling is set once on the cell, before the loop adds the error runs to it.
            var cell = excelWorksheet.Cells[DescriptionColumn + i];
            cell.Style.WrapText = true;
            cell.Style.VerticalAlignment = ExcelVerticalAlignment.Top;
            cell.Style.Font.Color.SetColor(Color.Black);
            foreach (var error in errors)
            {
                // Each error becomes its own black run ending in CRLF, so with WrapText on each
                // one shows on a separate line. An empty list leaves the cell empty.
                cell.RichText.Add(error + "\r\n").Color = Color.Black;
            }
        }
    }
}
