using OfficeOpenXml;
using System;
using System.IO;
using System.Linq;

namespace Excel.Tests
{
    // Writes workbooks for the tests and reads the library's output back, both with EPPlus.
    internal static class Sheets
    {
        // One row an array; a null leaves the cell out. Each workbook gets a folder of its own.
        public static string Write(params object[][] rows)
        {
            var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            var path = Path.Combine(directory, "Book.xlsx");
            using var package = new ExcelPackage(new FileInfo(path));
            var sheet = package.Workbook.Worksheets.Add("Sheet1");
            for (int row = 0; row < rows.Length; row++)
                for (int column = 0; column < rows[row].Length; column++)
                    if (rows[row][column] != null)
                        sheet.Cells[row + 1, column + 1].Value = rows[row][column];
            package.Save();
            return path;
        }

        public static ExcelWorksheet Read(string path)
        {
            // The package stays open, since disposing it would also dispose the worksheet handed
            // back.
            return new ExcelPackage(new FileInfo(path)).Workbook.Worksheets.First();
        }

        public static string[] Row(ExcelWorksheet sheet, int row)
        {
            // Runs to the last used column of the whole sheet, so shorter rows end in "".
            // Dimension is null on an empty sheet.
            return sheet.Cells[row, 1, row, sheet.Dimension.End.Column].Select(cell => cell.Text).ToArray();
        }

        public static ExcelWorksheet Read(byte[] bytes, string name)
        {
            return new ExcelPackage(new MemoryStream(bytes)).Workbook.Worksheets[name];
        }
    }
}
