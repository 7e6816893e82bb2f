/*
 * Generates a template workbook from sample records with one drop-down column, saves it to the
 * current directory under the name from the response's Content-Disposition header, then imports a
 * workbook through the same property mapping. The file read back is the path given as the first
 * argument, or the template just written. The validation result supplies the invalid row numbers
 * and their messages, which are printed and then used to pull those rows back out. Those rows and
 * messages are passed on to build an error workbook, whose location is printed.
 */
using Excel;
using Excel.Models;
using Excel.Models.Layout;
using Excel.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Example
{
    public class Patient
    {
        public string Name { get; set; }
        public int Age { get; set; }
        public string Email { get; set; }
        public string Gender { get; set; }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var patients = new List<Patient>
            {
                new Patient { Name = "Sara Ali", Age = 34, Email = "sara@example.com", Gender = "Female" },
                new Patient { Name = "Omar Said", Age = 51, Email = "omar.example.com", Gender = "Male" },
                new Patient { Name = "Lina Haddad", Age = 27, Email = "lina@example.com", Gender = "Female" },
            };
            var layout = new Layout(20, 1, "A", "E", 5, 20, patients)
            {
                DropDownColumns = new List<DropDownColumn>
                {
                    new DropDownColumn
                    {
                        // Column D gets a drop-down whose choices come from Src, each entry
                        // pairing an ID with a display name.
                        ColumnName = "D",
                        objectName = "Genders",
                        IdHiddenColumnNumber = 5,
                        HiddenColumnName = "E1",
                        Src = new List<CLKP> { new CLKP { ID = 1, Name = "Male" }, new CLKP { ID = 2, Name = "Female" } },
                    },
                },
            };

            var response = new ExcelFile(layout, "Patients.xlsx", "Patients").DownLoad();
            // GetFullPath resolves the header's file name against the current working directory.
            var template = Path.GetFullPath(response.Content.Headers.ContentDisposition.FileName);
            // Result blocks until the body is read, and WriteAllBytes replaces any existing file
            // at that path.
            File.WriteAllBytes(template, response.Content.ReadAsByteArrayAsync().Result);
            Console.WriteLine("Template: " + template + " (" + new FileInfo(template).Length + " bytes)");

            // A relative argument is also resolved against the current working directory.
            var path = args.Length > 0 ? Path.GetFullPath(args[0]) : template;
            // The same mapping goes to all three import calls, so every step reads the columns the
            // same way.
            var mapping = ImportDataMethodService.GetPropertyDisplayNames<Patient>();
            var result = ImportDataMethodService.GetTheDataAfterValidation<Patient>(path, mapping);
            var rows = result.RowNumberAndColumnName;
            Console.WriteLine("Rows: " + rows.TotalDataCount + ", valid: " + string.Join(", ", rows.CorrectedRowsNumber));
            foreach (var error in rows.IncorectedRecordWithError)
                Console.WriteLine("Row " + error.Key + ": " + error.Value);

            // Only the rows flagged invalid by validation are read back, so their data lines up
            // with the error messages keyed by row number.
            var invalid = ImportDataMethodService.GetTheListOfRequiredDataFromTheFile(path, mapping, rows.InCorrectedRowsNumber);
            var errorFile = ImportDataMethodService.AddNewErrorsToExcelFileAsync(path, invalid, rows.IncorectedRecordWithError, mapping).Result;
            Console.WriteLine("Error workbook: " + errorFile);

            Console.WriteLine("Main.xaml: " + UiPath.MapFilePathToActivity_93063903935340c8aab522ec692cb083.MapFilePathToActivity("Main.xaml"));
        }
    }
}
