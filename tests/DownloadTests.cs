using Excel;
using Excel.Models;
using Excel.Models.Layout;
using OfficeOpenXml;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Excel.Tests
{
    public class Patient
    {
        public string Name { get; set; }
        public string Gender { get; set; }
        public string GenderId { get; set; }
    }

    public class DownloadTests
    {
        [Fact]
        public void DownLoad_WritesTemplateWithDropDown()
        {
            var rows = new List<Patient> { new Patient { Name = "Sara", Gender = "Female" } };
            var layout = new Layout(10, 1, "A", "C", 3, 20, rows, new[] { 3 })
            {
                DropDownColumns = new List<DropDownColumn>
                {
                    new DropDownColumn { ColumnName = "B", objectName = "Genders", IdHiddenColumnNumber = 3, HiddenColumnName = "C1",
                        Src = new List<CLKP> { new CLKP { ID = 2, Name = "Female" } } },
                },
            };

            var response = new ExcelFile(layout, "Patients.xlsx", "Patients").DownLoad();

            Assert.Equal("Patients.xlsx", response.Content.Headers.ContentDisposition.FileName);
            using var package = new ExcelPackage(new MemoryStream(response.Content.ReadAsByteArrayAsync().Result));
            var sheet = package.Workbook.Worksheets["Patients"];
            Assert.Equal("Sara", sheet.Cells["A2"].Text);
            Assert.Equal("=VLOOKUP(B2,Genders!A2:B4000,2,FALSE)", sheet.Cells["C2"].Formula);
            Assert.Equal("Female", package.Workbook.Worksheets["Genders"].Cells["A2"].Text);
            Assert.Equal(0, sheet.Column(3).Width);
        }
    }
}
