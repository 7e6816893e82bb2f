/*
 * Tests the static methods of ImportDataMethodService against temporary workbooks written by
 * Sheets. The covered methods check the template mark on a _meta sheet, look for headers in row 1
 * or, in the Extended variants, in row 2, and pull cell text out by a property-to-header mapping.
 * Others validate rows against Visit, check lookup text against dropdown data, map row
 * dictionaries onto models, and write error workbooks beside the source file. Row numbers in
 * results are sheet rows, so with headers in row 1 the first data row is 2.
 */
using Excel.Models.Upload;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static Excel.Service.ImportDataMethodService;

namespace Excel.Tests
{
    /// <summary>
    /// Import model: its display names are the expected headers, and its property types decide
    /// which cell text is valid.
    /// </summary>
    public class Visit
    {
        /// <summary>
        /// The header for Name is "Full Name", and error messages use that header rather than the
        /// property name.
        /// </summary>
        [Display(Name = "Full Name")]
        [Required]
        public string Name { get; set; }
        public int Age { get; set; }
        public decimal Fee { get; set; }
        public DateTime? Date { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// A field rather than a property; the mapping test expects it to be filled with the sheet
        /// row number.
        /// </summary>
        public int RowNumber;
    }

    public class ImportTests
    {
        /// <summary>
        /// The column order matches the values returned by Row, so index 0 is the name and index 4
        /// is the email.
        /// </summary>
        private static readonly object[] Headers = { "Full Name", "Age", "Fee", "Date", "Email" };
        /// <summary>
        /// A row placed above the headers for the Extended methods, which read their headers from
        /// row 2.
        /// </summary>
        private static readonly object[] Qualifier = { "Qualifier" };
        /// <summary>
        /// Maps each property name to its display name, or to the property name itself where no
        /// Display attribute exists, as with Age.
        /// </summary>
        private static readonly Dictionary<string, string> Mapping = GetPropertyDisplayNames<Visit>();

        /// <summary>
        /// The defaults form one valid row, with its date written as day/month/year.
        /// </summary>
        private static object[] Row(string name = "Sara", string age = "34", string fee = "12.5", string date = "31/01/2024", string email = "sara@example.com")
        {
            return new object[] { name, age, fee, date, email };
        }

        /// <summary>
        /// Error workbooks are written into the source file's folder under the returned name.
        /// Sheets gives every workbook a folder of its own, so the names never clash between tests.
        /// </summary>
        private static ExcelWorksheet ReadBeside(string path, string name)
        {
            return Sheets.Read(Path.Combine(Path.GetDirectoryName(path), name));
        }

        [Theory]
        [InlineData("HMIS-Template", true)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void IsValidTemplateFromSystemExcel_NeedsMetaSheetWithB1(string meta, bool expected)
        {
            // With meta null no _meta sheet is added and the check fails. An empty B1 fails too,
            // and only text in B1 passes.
            var path = Sheets.Write(Headers);
            if (meta != null)
            {
                using var package = new ExcelPackage(new FileInfo(path));
                package.Workbook.Worksheets.Add("_meta").Cells["B1"].Value = meta;
                package.Save();
            }

            Assert.Equal(expected, IsValidTemplateFromSystemExcel(path));
        }

        [Fact]
        public void ExcelContainsRequiredHeaders_ReadsRowOneOrRowTwo()
        {
            // The qualifier is in row 1 and the headers are in row 2.
            var path = Sheets.Write(Qualifier, Headers);
            // A path that has no file, used to show that the checks return false instead of
            // throwing.
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");

            // The Extended check reads row 2, and all of the listed headers must be present.
            Assert.True(ExcelContainsRequiredHeadersExtended(path, new List<string> { "Full Name", "Email" }));
            Assert.True(ExcelContainsRequiredHeaders(path, new List<string> { "Qualifier" }));
            // The plain check reads only row 1, so headers in row 2 are not seen.
            Assert.False(ExcelContainsRequiredHeaders(path, new List<string> { "Full Name" }));
            Assert.False(ExcelContainsRequiredHeadersExtended(path, new List<string> { "Full Name", "Phone" }));
            Assert.False(ExcelContainsRequiredHeaders(missing, new List<string> { "Qualifier" }));
            Assert.False(IsValidTemplateFromSystemExcel(missing));
        }

        [Fact]
        public void ExtractSelectedColumns_KeepsValuesUnderTheirHeaders()
        {
            // The second row's null cells are not written, and extraction returns them as empty
            // strings under their property names.
            var path = Sheets.Write(Headers, Row(), Row(name: null, age: "5", fee: null, date: null, email: "e@x.com"));

            var rows = ExtractSelectedColumns(path, Mapping);

            Assert.Equal("Full Name", Mapping["Name"]);
            Assert.Equal("Age", Mapping["Age"]);
            Assert.Equal("Sara", rows[0]["Name"]);
            Assert.Equal(("", "5", "e@x.com"), (rows[1]["Name"], rows[1]["Age"], rows[1]["Email"]));
        }

        [Fact]
        public void GetTheDataAfterValidation_SplitsValidAndInvalidRows()
        {
            // Sheet row 2 is valid, while row 3 has a non-numeric Age.
            var path = Sheets.Write(Headers, Row(), Row("Omar", age: "x"));

            var result = GetTheDataAfterValidation<Visit>(path, Mapping);

            // Valid rows come back as dictionaries keyed by property name.
            Assert.Equal("Sara", Assert.Single(result.CorrectedData)["Name"]);
            Assert.Equal(new[] { 2 }, result.RowNumberAndColumnName.CorrectedRowsNumber);
            // Each invalid row is keyed by its sheet row and gets one message naming the failing
            // header.
            Assert.Equal(new Dictionary<int, string> { [3] = "Invalid data entered in column: Age" }, result.RowNumberAndColumnName.IncorectedRecordWithError);
            // The total counts data rows, both valid and invalid.
            Assert.Equal(2, result.RowNumberAndColumnName.TotalDataCount);
        }

        /// <summary>
        /// Age rejects a decimal, Fee rejects letters, and Date rejects ISO order. An empty
        /// required Name fails under its display name, and emails without a dotted domain or with
        /// consecutive dots are rejected.
        /// </summary>
        [Theory]
        [InlineData(1, "1.5", "Age")]
        [InlineData(2, "abc", "Fee")]
        [InlineData(3, "2024-01-31", "Date")]
        [InlineData(0, null, "Full Name")]
        [InlineData(4, "sara@example", "Email")]
        [InlineData(4, "sara..ali@example.com", "Email")]
        public void GetTheDataAfterValidation_RejectsBadCells(int column, string value, string header)
        {
            var row = Row();
            row[column] = value;
            var path = Sheets.Write(Headers, row);

            var errors = GetTheDataAfterValidation<Visit>(path, Mapping).RowNumberAndColumnName.IncorectedRecordWithError;

            // The single data row is sheet row 2.
            Assert.Equal("Invalid data entered in column: " + header, errors[2]);
        }

        [Fact]
        public void GetTheDataAfterValidation_FlagsDuplicatesAndSkipsBlankRows()
        {
            // Row 3 repeats row 2. Row 4 has text only in a sixth, unmapped column and counts as
            // blank. Omar is in row 5.
            var path = Sheets.Write(Headers, Row(), Row(), new object[] { null, null, null, null, null, "note" }, Row("Omar"));

            var rows = GetTheDataAfterValidation<Visit>(path, Mapping).RowNumberAndColumnName;

            // The blank row is left out of the total, so three rows are counted.
            Assert.Equal(3, rows.TotalDataCount);
            Assert.Equal(new[] { 2, 5 }, rows.CorrectedRowsNumber);
            // The duplicate message names the first row that held the same values.
            Assert.Equal("Duplicate record detected with record number (2).", rows.IncorectedRecordWithError[3]);
        }

        [Fact]
        public void GetTheDataAfterValidationExtended_ReadsHeadersFromRowTwo()
        {
            // The Extended variant reads its headers from row 2, so the data rows are 3 and 4.
            var path = Sheets.Write(Qualifier, Headers, Row(), Row("Omar", age: "x"));

            var rows = GetTheDataAfterValidationExtended<Visit>(path, Mapping).RowNumberAndColumnName;

            Assert.Equal(new[] { 3 }, rows.CorrectedRowsNumber);
            Assert.Equal(new Dictionary<int, string> { [4] = "Invalid data entered in column: Age" }, rows.IncorectedRecordWithError);
        }

        [Fact]
        public void GetTheDataAfterValidation_FindsHeadersPastTheMappedCount()
        {
            // The extra leading column moves every mapped header one place right, so Email sits in
            // the sixth column, past the five mapped headers, and must still be found.
            var headers = new object[] { "Notes" }.Concat(Headers).ToArray();
            var row = new object[] { "first visit" }.Concat(Row(email: "sara@example")).ToArray();

            var errors = GetTheDataAfterValidation<Visit>(Sheets.Write(headers, row), Mapping).RowNumberAndColumnName.IncorectedRecordWithError;
            var extendedErrors = GetTheDataAfterValidationExtended<Visit>(Sheets.Write(Qualifier, headers, row), Mapping).RowNumberAndColumnName.IncorectedRecordWithError;

            Assert.Equal("Invalid data entered in column: Email", errors[2]);
            Assert.Equal("Invalid data entered in column: Email", extendedErrors[3]);
        }

        [Fact]
        public void GetTheDataAfterValidation_ThrowsWhenMappingNamesNoProperty()
        {
            // The mapping names a Phone property that Visit lacks, so both variants throw
            // KeyNotFoundException.
            var headers = Headers.Concat(new object[] { "Phone" }).ToArray();
            var row = Row().Concat(new object[] { "555" }).ToArray();
            var mapping = new Dictionary<string, string>(Mapping) { ["Phone"] = "Phone" };

            Assert.Throws<KeyNotFoundException>(() => GetTheDataAfterValidation<Visit>(Sheets.Write(headers, row), mapping));
            Assert.Throws<KeyNotFoundException>(() => GetTheDataAfterValidationExtended<Visit>(Sheets.Write(Qualifier, headers, row), mapping));
        }

        /// <summary>
        /// The headers of a service sheet used for the lookup checks.
        /// </summary>
        private static readonly object[] LookupHeaders = { "Billing Group", "Product Code", "Physician" };
        /// <summary>
        /// Keys are the dropdown data's table names, and values are the sheet headers.
        /// </summary>
        private static readonly Dictionary<string, string> LookupMapping = new Dictionary<string, string>
        {
            ["BillingGroup"] = "Billing Group", ["ProductCode"] = "Product Code", ["Physician"] = "Physician",
        };

        /// <summary>
        /// Writes the qualifier in row 1, the lookup headers in row 2 and the given rows from row
        /// 3. It then checks rows 3 and 4 against dropdown data holding one valid entry per table.
        /// The result maps each failing sheet row to its message.
        /// </summary>
        private static Dictionary<int, string> CheckServiceLookups(params object[][] rows)
        {
            var qualifiers = new ServicePriceLIstTemplateDropDownData { BillingGroup = { [1] = "Lab" }, ProductCode = { [1] = "P1" }, Physician = { [1] = "D01" } };
            var path = Sheets.Write(new[] { Qualifier, LookupHeaders }.Concat(rows).ToArray());
            return CheckTheSimpleDataExistance(qualifiers, new List<int> { 3, 4 }, path, LookupMapping);
        }

        [Fact]
        public void CheckTheSimpleDataExistance_ReportsUnknownServiceLookups()
        {
            // Only row 4 has an unknown billing group, so only that row is reported.
            var errors = CheckServiceLookups(new object[] { "Lab", "P1", "D01" }, new object[] { "Xray", "P1", "D01" });

            Assert.Equal(new Dictionary<int, string> { [4] = "There is no Billing Group with name: Xray" }, errors);
            // A headers-only sheet checked against empty dropdown data throws
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() =>
                CheckTheSimpleDataExistance(new ServicePriceLIstTemplateDropDownData(), new List<int> { 2 }, Sheets.Write(LookupHeaders), LookupMapping));
        }

        /// <summary>
        /// Matching ignores case. An empty physician passes, while an empty product code fails with
        /// an empty name in its message. A physician name gets the hint to use a code. When both
        /// the billing group and the physician are wrong, only the billing group is reported, as
        /// one message per row.
        /// </summary>
        [Theory]
        [InlineData("lab", "p1", null, null)]
        [InlineData("Lab", null, "D01", "There is no Product Code with name: ")]
        [InlineData("Lab", "P1", "Dr Ali", "There is no Physician with name: Dr Ali You should add physician code not name")]
        [InlineData("Xray", "P1", "Dr Ali", "There is no Billing Group with name: Xray")]
        public void CheckTheSimpleDataExistance_AppliesLookupRules(string billingGroup, string productCode, string physician, string expected)
        {
            var errors = CheckServiceLookups(new object[] { billingGroup, productCode, physician });

            Assert.Equal(expected, errors.TryGetValue(3, out var error) ? error : null);
        }

        [Fact]
        public void CheckTheSimpleDataExistance_ReadsItemHeadersFromRowOne()
        {
            // With item dropdown data the headers are read from row 1, so the data rows are 2 and
            // 3.
            var qualifiers = new ItemPriceLIstTemplateDropDownData { BillingGroup = { [1] = "Lab" }, ProductCode = { [1] = "P1" }, PricingType = { [1] = "Fixed" }, SalesUOM = { [1] = "Box" } };
            var path = Sheets.Write(new object[] { "Billing Group", "Sales UOM" }, new object[] { "Lab", "Box" }, new object[] { "Lab", "Each" });
            var mapping = new Dictionary<string, string> { ["BillingGroup"] = "Billing Group", ["SalesUOM"] = "Sales UOM" };

            var errors = CheckTheSimpleDataExistance(qualifiers, new List<int> { 2, 3 }, path, mapping);

            // Sales UOM is checked through its mapped header, and "Each" is not among its values.
            Assert.Equal(new Dictionary<int, string> { [3] = "There is no Sales UOM with name: Each" }, errors);
            // A workbook with no cells at all makes the check throw a plain Exception.
            Assert.Throws<Exception>(() => CheckTheSimpleDataExistance(qualifiers, new List<int> { 2 }, Sheets.Write(), mapping));
        }

        [Fact]
        public void GetTheListOfMappableDataType_MapsChosenRowsOntoModels()
        {
            var path = Sheets.Write(Headers, Row(), Row("Omar", fee: "1.23456"));

            // Only sheet row 3, Omar, is read from the file.
            var data = GetTheListOfRequiredDataFromTheFile(path, Mapping, new List<int> { 3 });
            var culture = Thread.CurrentThread.CurrentCulture;
            // The culture is switched to German, whose decimal separator is a comma, to show that
            // the fee text is parsed the same way regardless.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Visit visit;
            try
            {
                visit = Assert.Single(GetTheListOfMappableDataType<Visit>(data));
            }
            finally
            {
                // The culture is restored in finally, so a failing assertion does not leak it into
                // other tests.
                Thread.CurrentThread.CurrentCulture = culture;
            }

            // "1.23456" comes out rounded to 1.235, "31/01/2024" is read as day/month/year, and
            // RowNumber is set to sheet row 3.
            Assert.Equal(("Omar", 34, 1.235m, (DateTime?)new DateTime(2024, 1, 31), 3), (visit.Name, visit.Age, visit.Fee, visit.Date, visit.RowNumber));
        }

        [Fact]
        public void GetTheListOfMappableDataType_RejectsOtherDateFormats()
        {
            var data = new List<Dictionary<string, string>> { new Dictionary<string, string> { ["Date"] = "2024-01-31" } };

            // Only the day/month/year form is accepted, so an ISO date throws FormatException
            // during mapping.
            Assert.Throws<FormatException>(() => GetTheListOfMappableDataType<Visit>(data));
        }

        [Fact]
        public void GetTheListOfRequiredDataFromTheFileExtended_ReadsHeadersFromRowTwo()
        {
            var path = Sheets.Write(Qualifier, Headers, Row("Omar"));

            var row = Assert.Single(GetTheListOfRequiredDataFromTheFileExtended(path, Mapping, new List<int> { 3 }));

            // The sheet row is added to each dictionary as text under the RowNumber key.
            Assert.Equal(("Omar", "3"), (row["Name"], row["RowNumber"]));
        }

        [Fact]
        public async Task AddNewErrorsToExcelFileAsync_WritesRowsWithTheirErrors()
        {
            var path = Sheets.Write(Headers, Row(), Row("Omar", age: "x"));
            var data = GetTheListOfRequiredDataFromTheFile(path, Mapping, new List<int> { 3 });

            // The errors are keyed by sheet row, matching the RowNumber value in the data.
            var name = await AddNewErrorsToExcelFileAsync(path, data, new Dictionary<int, string> { [3] = "Invalid data entered in column: Age" }, Mapping);

            Assert.Equal("BookErrorValidation.xlsx", name);
            var sheet = ReadBeside(path, name);
            // The output headers are the display names, followed by "Original Row Number" and
            // "Error".
            Assert.Equal(new[] { "Full Name", "Age", "Fee", "Date", "Email", "Original Row Number", "Error" }, Sheets.Row(sheet, 1));
            // The row's original text, including the invalid "x", is kept beside its source row
            // number and message.
            Assert.Equal(new[] { "Omar", "x", "12.5", "31/01/2024", "sara@example.com", "3", "Invalid data entered in column: Age" }, Sheets.Row(sheet, 2));
        }

        [Theory]
        [InlineData(false, "BookErrorValidation.xlsx")]
        [InlineData(true, "BookErrorSaving.xlsx")]
        public async Task AddNewErrorsToExcelFileExtendedAsync_PutsQualifierAboveHeaders(bool savingError, string expectedName)
        {
            var path = Sheets.Write(Qualifier, Headers, Row("Omar"));
            var data = GetTheListOfRequiredDataFromTheFileExtended(path, Mapping, new List<int> { 3 });

            // The last argument chooses the output file name, shown in the InlineData.
            var name = await AddNewErrorsToExcelFileExtendedAsync(path, data, new Dictionary<int, string> { [3] = "Not saved" }, Mapping, savingError);

            Assert.Equal(expectedName, name);
            var sheet = ReadBeside(path, name);
            // In the output the qualifier text moves to K1, while the headers stay in row 2 and
            // the data starts in row 3.
            Assert.Equal("Qualifier", sheet.Cells["K1"].Text);
            Assert.Equal(("Full Name", "Error"), (sheet.Cells["A2"].Text, sheet.Cells["G2"].Text));
            Assert.Equal(("Omar", "3", "Not saved"), (sheet.Cells["A3"].Text, sheet.Cells["F3"].Text, sheet.Cells["G3"].Text));
        }

        [Theory]
        [InlineData(false, "BookErrorValidation.xlsx", "")]
        [InlineData(true, "BookErrorSaving.xlsx", "Sara")]
        public async Task AddErrorsToExcelFileAsync_AddsErrorColumn(bool savingError, string expectedName, string keptRow)
        {
            // Sheet row 2 is error-free, while row 3 gets a message.
            var path = Sheets.Write(new object[] { "Full Name", "Age" }, new object[] { "Sara", "34" }, new object[] { "Omar", "x" });

            // The third argument is the header given to the error column added after the existing
            // columns.
            var name = await AddErrorsToExcelFileAsync(path, new Dictionary<int, string> { [3] = "Age is wrong" }, "Error", savingError);

            Assert.Equal(expectedName, name);
            var sheet = ReadBeside(path, name);
            Assert.Equal(new[] { "Full Name", "Age", "Error" }, Sheets.Row(sheet, 1));
            Assert.Equal(new[] { "Omar", "x", "Age is wrong" }, Sheets.Row(sheet, 3));
            // Without the saving flag, A2 of the error-free row comes back empty, while Omar stays
            // in row 3. With the flag, Sara's row is kept.
            Assert.Equal(keptRow, sheet.Cells["A2"].Text);
        }

        [Fact]
        public async Task AddErrorsToExcelFileAsync_FillsExistingErrorColumn()
        {
            // The sheet already has an Error column holding an old message for row 2.
            var path = Sheets.Write(new object[] { "Full Name", "Error" }, new object[] { "Omar", "Old error" });

            var name = await AddErrorsToExcelFileAsync(path, new Dictionary<int, string> { [2] = "New error" }, "Error");

            // The existing column is reused, no third column is added, and the new message
            // replaces the old one.
            Assert.Equal(new[] { "Omar", "New error" }, Sheets.Row(ReadBeside(path, name), 2));
        }
    }
}
