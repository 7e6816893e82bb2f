/*
 * Tests UploadExcel<PatientRow>, which reads an uploaded workbook into PatientRow objects using
 * column rules for a required text cell and a dropdown whose id sits in another column. The upload
 * is handed over as an HttpPostedFile whose constructor is invoked through reflection. The checks
 * cover the mapped values, the per-row error text and the review result it triggers, and how the
 * file name, content and row count choose the result code. A further test checks that
 * downloadExcel returns a stored stream as an attachment.
 */
using Excel.Enums;
using Excel.Models;
using Excel.Models.Upload;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web;
using Xunit;

namespace Excel.Tests
{
    public class UploadTests
    {
        // As ASP.NET makes it for a controller: name, content type, stream, offset, length.
        private static HttpPostedFile Posted(string name, byte[] bytes)
        {
            // HttpPostedFile has no public constructor, so the non-public one is found by its
            // parameter types and invoked. The stream starts at offset 0 and spans all the bytes.
            return (HttpPostedFile)typeof(HttpPostedFile)
                .GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(string), typeof(string), typeof(Stream), typeof(long), typeof(long) }, null)
                .Invoke(new object[] { name, "application/vnd.ms-excel", new MemoryStream(bytes), 0L, (long)bytes.Length });
        }

        /// <summary>
        /// Column 1 fills Name and is required. Column 2 fills Gender, and its id in column 3 fills
        /// GenderId. Any messages from either column are appended to Errors.
        /// </summary>
        private static UploadExcel<PatientRow> Upload(int maxAllowedLength)
        {
            return new UploadExcel<PatientRow>(
                new List<ExcelTextColumn> { new ExcelTextColumn { ColumnNumber = 1, ClassModelPropertyName = "Name", Required = true, RequiredMessage = "Name is required", ErrorPropertyName = "Errors" } },
                new List<ExcelDropdownColumn> { new ExcelDropdownColumn { ColumnNumber = 2, IdColumnNumber = 3, ClassModelPropertyName = "Gender", IdModelPropertyName = "GenderId", ErrorPropertyName = "Errors" } },
                maxAllowedLength, 3);
        }

        [Fact]
        public void UploadFileService_ReadsRowsAndMarksRequiredCells()
        {
            // The third row has no name and shows #N/A, the text a failed Excel lookup gives, in
            // place of a gender id.
            var path = Sheets.Write(new object[] { "Name", "Gender", "GenderId" }, new object[] { "Sara", "Female", 2 }, new object[] { null, "Male", "#N/A" });

            var output = Upload(10).UploadFileService(Posted("Patients.xlsx", File.ReadAllBytes(path)));

            // Any row error makes the result NeedToReview instead of Success.
            Assert.Equal(UploadResult.NeedToReview, output.Result);
            Assert.Equal("Patients.xlsx", output.FileName);
            var rows = (List<PatientRow>)output.Data;
            Assert.Equal(("Sara", "Female", 2L, (string)null), (rows[0].Name, rows[0].Gender, rows[0].GenderId, rows[0].Errors));
            // An id cell that is not a number leaves GenderId at 0. The required message ends with
            // the ';' separator.
            Assert.Equal(("Male", 0L, "Name is required;"), (rows[1].Gender, rows[1].GenderId, rows[1].Errors));
            // Each row error is also reported as a validation exception carrying the same message.
            Assert.Equal("Name is required;", Assert.Single(output.ValidationExceptions).Message);
        }

        // rows: the data rows under the header; 0 writes a sheet with no cells, -1 sends no workbook
        // (nothing, or for .xls the signature of a legacy binary file).
        [Theory]
        [InlineData("Patients.txt", 2, 10, UploadResult.WrongFile)]
        [InlineData("Patients.xls", -1, 10, UploadResult.WrongFile)]
        [InlineData("Patients.xlsx", -1, 10, UploadResult.EmptyExcel)]
        [InlineData("Patients.xlsx", 0, 10, UploadResult.EmptyExcel)]
        [InlineData("Patients.xlsx", 2, 1, UploadResult.ExceedMaxLength)]
        [InlineData("Patients.xlsx", 1, 10, UploadResult.Success)]
        public void UploadFileService_ChecksFileAndRowCount(string name, int rows, int maxAllowedLength, UploadResult expected)
        {
            var legacy = new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };
            // Take keeps the header plus the requested number of data rows, and 0 keeps nothing at
            // all.
            var bytes = rows < 0 ? (name.EndsWith(".xls") ? legacy : new byte[0])
                : File.ReadAllBytes(Sheets.Write(new[] { new object[] { "Name", "Gender", "GenderId" }, new object[] { "Sara", "Female", 2 }, new object[] { "Omar", "Male", 1 } }.Take(rows == 0 ? 0 : rows + 1).ToArray()));

            // A .txt name is refused even though its content is a valid workbook. Empty content
            // and a sheet with no cells both count as empty. Two data rows exceed a maximum of 1,
            // while one row within 10 passes with no errors.
            Assert.Equal(expected, Upload(maxAllowedLength).UploadFileService(Posted(name, bytes)).Result);
        }

        [Fact]
        public async Task DownloadExcel_SendsWorkbookAsAttachment()
        {
            var bytes = new byte[] { 80, 75, 3, 4 };

            // The response carries the stream's bytes unchanged, with the model's file name in the
            // content disposition.
            var response = Upload(10).downloadExcel(new UploadResultModel { FileName = "Reviewed.xlsx", Stream = new MemoryStream(bytes) });

            Assert.Equal("Reviewed.xlsx", response.Content.Headers.ContentDisposition.FileName);
            Assert.Equal(bytes, await response.Content.ReadAsByteArrayAsync());
        }
    }
}
