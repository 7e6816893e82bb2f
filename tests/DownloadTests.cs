/*
 * Tests ExcelFile.DownLoad, which builds an xlsx HTTP response either from a Layout of rows or
 * from a caller's layout callback. Each test reads the response bytes back with Sheets and checks
 * the written cells, the hidden lookup sheet, its VLOOKUP formula, the data validations, the error
 * text and the row colouring. One test also checks that a failing callback is reported through
 * Trace and rethrown.
 */
using Excel.Models;
using Excel.Models.Layout;
using OfficeOpenXml;
using OfficeOpenXml.DataValidation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Excel.Tests
{
    /// <summary>
    /// Row model for the layouts here and for the uploads in UploadTests. Errors holds messages
    /// separated by ';', which end up in the error column.
    /// </summary>
    public class PatientRow
    {
        public string Name { get; set; }
        public string Gender { get; set; }
        public long GenderId { get; set; }
        public string Errors { get; set; }
    }

    /// <summary>
    /// Two-property model used to check error styling when a blank row sits between two rows with
    /// errors.
    /// </summary>
    public class VisitNote
    {
        public string Name { get; set; }
        public string Errors { get; set; }
    }

    public class DownloadTests
    {
        /// <summary>
        /// Sara carries two errors and Omar none, so only sheet row 2 should turn yellow and get
        /// error text.
        /// </summary>
        private static readonly List<PatientRow> Rows = new List<PatientRow>
        {
            new PatientRow { Name = "Sara", Gender = "Female", Errors = "Name too short;Gender unknown" },
            new PatientRow { Name = "Omar", Gender = "Male" },
        };

        [Fact]
        public async Task DownLoad_WritesTemplateFromLayout()
        {
            // Data starts at row 2, so Sara lands in A2 and Omar in A3. The trailing array names
            // column 3, which the test later expects to have width 0.
            var layout = new Layout(10, 1, "A", "D", 4, 20, Rows, new[] { 3 })
            {
                // The header cell joins its black and red parts, so F1 reads "Notes*".
                HeaderCells = new List<HeaderCell> { new HeaderCell { CellName = "F1", BlackText = "Notes", RedText = "*" } },
                DropDownColumns = new List<DropDownColumn>
                {
                    new DropDownColumn { ColumnName = "B", objectName = "Genders", IdHiddenColumnNumber = 3, HiddenColumnName = "C1",
                        Src = new List<CLKP> { new CLKP { ID = 1, Name = "Male" }, new CLKP { ID = 2, Name = "Female" } } },
                },
                ToolTips = new List<ToolTip> { new ToolTip { StartingCell = "A2", EndCell = "A10", MessageEn = "Patient name", MessageAr = "اسم المريض" } },
                ColumnsWithDefaultValue = new List<ColumnWithDefaultValue> { new ColumnWithDefaultValue { Address = "E1", Text = "Fixed" } },
                HandleErrorsStyle = true,
                ExcelErrorDetails = new ExcelErrorDetails { CheckColumnName = "D", CheckColumnNumber = 4, ToColumnName = "D", ToColumnNumber = 4 },
            };

            // DownLoad returns an HttpResponseMessage that carries the workbook as its content.
            var response = new ExcelFile(layout, "Patients.xlsx", "Patients").DownLoad();

            Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("Patients.xlsx", response.Content.Headers.ContentDisposition.FileName);
            Assert.Equal("application/vnd.ms-excel", response.Content.Headers.ContentType.MediaType);
            var bytes = await response.Content.ReadAsByteArrayAsync();
            // The main sheet is found by the sheet name given to ExcelFile.
            var sheet = Sheets.Read(bytes, "Patients");
            Assert.Equal("Omar", sheet.Cells["A3"].Text);
            Assert.Equal("Notes*", sheet.Cells["F1"].Text);
            Assert.Equal("Fixed", sheet.Cells["E1"].Text);
            // The dropdown source goes to a sheet named after objectName. That sheet is hidden and
            // lists the names from A2 down, so Female is in A3.
            var list = Sheets.Read(bytes, "Genders");
            Assert.Equal(eWorkSheetHidden.Hidden, list.Hidden);
            Assert.Equal("Female", list.Cells["A3"].Text);
            // The hidden id column gets a formula that finds the chosen name in column A of the
            // list sheet and returns column B.
            Assert.Equal("=VLOOKUP(B2,Genders!A2:B4000,2,FALSE)", sheet.Cells["C2"].Formula);
            // The dropdown list validation and the tooltip validation both cover rows 2 to 10 of
            // their columns. The tooltip uses the English message as its prompt.
            Assert.Contains(sheet.DataValidations, v => v.ValidationType.Type == eDataValidationType.List && v.Address.Address == "B2:B10");
            Assert.Contains(sheet.DataValidations.OfType<ExcelDataValidationCustom>(), v => v.Address.Address == "A2:A10" && v.Prompt == "Patient name");
            // The error text is split on ';' into separate rich-text runs, each ending in a
            // newline.
            Assert.Equal(new[] { "Name too short\n", "Gender unknown\n" }, sheet.Cells["D2"].RichText.Select(t => t.Text));
            // FFFFFF00 is the ARGB form of yellow; only the row that has errors is filled.
            Assert.Equal("FFFFFF00", sheet.Cells["A2"].Style.Fill.BackgroundColor.Rgb);
            Assert.NotEqual("FFFFFF00", sheet.Cells["A3"].Style.Fill.BackgroundColor.Rgb);
            Assert.Equal(0, sheet.Column(3).Width);
        }

        [Fact]
        public async Task DownLoad_WritesWorkbookWithoutHiddenColumns()
        {
            // Without a hidden-column array the rows are still written from A2.
            var response = new ExcelFile(new Layout(10, 1, "A", "D", 4, 20, Rows), "Patients.xlsx", "Patients").DownLoad();

            var sheet = Sheets.Read(await response.Content.ReadAsByteArrayAsync(), "Patients");
            Assert.Equal("Sara", sheet.Cells["A2"].Text);
        }

        [Fact]
        public async Task DownLoad_HandsCallbackItsTimeOut()
        {
            // The callback gets the package and the worksheet by ref, along with the time-out
            // given to the ExcelFile constructor, here 30.
            CreateWorkSheetLayout layout = (ref ExcelPackage package, ref ExcelWorksheet worksheet, int timeOut) =>
                worksheet.Cells["A1"].Value = "Time-out " + timeOut;

            // The last constructor argument is true here, and the test expects the sheet to come
            // out protected.
            var response = new ExcelFile("Custom.xlsx", "Custom", 30, true).DownLoad(layout);

            var sheet = Sheets.Read(await response.Content.ReadAsByteArrayAsync(), "Custom");
            Assert.Equal("Time-out 30", sheet.Cells["A1"].Text);
            Assert.True(sheet.Protection.IsProtected);
        }

        [Fact]
        public void DownLoad_LogsLayoutFailureAndThrows()
        {
            // The failure text is captured from Trace output through a listener that writes to a
            // StringWriter.
            var log = new StringWriter();
            var listener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(listener);
            try
            {
                // The callback's exception must come back out of DownLoad unchanged in type.
                Assert.Throws<InvalidOperationException>(() => new ExcelFile("Custom.xlsx", "Custom", 30, false)
                    .DownLoad((ref ExcelPackage package, ref ExcelWorksheet worksheet, int timeOut) => throw new InvalidOperationException("layout failed")));
                // A null layout surfaces as a NullReferenceException.
                Assert.Throws<NullReferenceException>(() => new ExcelFile(null, "Patients.xlsx", "Patients").DownLoad());
            }
            finally
            {
                // The listener is removed even if an assertion fails, so later tests do not write
                // into it.
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains("layout failed", log.ToString());
        }

        [Fact]
        public async Task DownLoad_StylesErrorRowsPastBlankRows()
        {
            // The middle note is empty, so sheet row 3 is blank and Omar's errors belong to row 4.
            var rows = new List<VisitNote> { new VisitNote { Name = "Sara", Errors = "Name too short" }, new VisitNote(), new VisitNote { Name = "Omar", Errors = "Age missing" } };
            var layout = new Layout(10, 1, "A", "B", 2, 20, true, rows)
            {
                ExcelErrorDetails = new ExcelErrorDetails { CheckColumnName = "B", CheckColumnNumber = 2, ToColumnName = "B", ToColumnNumber = 2 },
            };

            var sheet = Sheets.Read(await new ExcelFile(layout, "Patients.xlsx", "Patients").DownLoad().Content.ReadAsByteArrayAsync(), "Patients");

            // Styling must continue past the blank row, so A4 is still filled yellow.
            Assert.Equal("FFFFFF00", sheet.Cells["A4"].Style.Fill.BackgroundColor.Rgb);
            // A single message gives one rich-text run with its trailing newline.
            Assert.Equal("Age missing\n", Assert.Single(sheet.Cells["B4"].RichText).Text);
        }
    }
}
