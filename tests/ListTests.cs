/*
 * Tests the status and yes/no converters on Arabic and English text, the yellow fill that
 * ErrorsOnDescriptionColumnManager puts on an error row, and the workflow lookup in the UiPath
 * map, which turns a xaml file name into its activity.
 */
using Excel.Download;
using Excel.StaticLists;
using OfficeOpenXml;
using UiPath;
using Xunit;

namespace Excel.Tests
{
    public class ListTests
    {
        /// <summary>
        /// Surrounding spaces and letter case are ignored, and any unknown name converts to false.
        /// </summary>
        [Theory]
        [InlineData("مفعل", true)]
        [InlineData(" ACTIVE ", true)]
        [InlineData("غير مفعل", false)]
        [InlineData("Archived", false)]
        public void StatusList_ConvertsNamesToBool(string name, bool expected)
        {
            Assert.Equal(expected, StatusList.ConvertStatusNameToBool(name));
        }

        [Fact]
        public void YesOrNoList_ConvertsNamesToBool()
        {
            // An unknown answer converts to false. IsEqualYes and IsEqualNo each accept only their
            // own word, in either language.
            Assert.True(YesOrNoList.ConvertStatusNameToBool("نعم"));
            Assert.False(YesOrNoList.ConvertStatusNameToBool("No"));
            Assert.False(YesOrNoList.ConvertStatusNameToBool("Maybe"));
            Assert.True(YesOrNoList.IsEqualYes(" yes "));
            Assert.False(YesOrNoList.IsEqualYes("لا"));
            Assert.True(YesOrNoList.IsEqualNo("لا"));
            Assert.False(YesOrNoList.IsEqualNo("Yes"));
        }

        [Fact]
        public void StyleRowWithErrorsBackground_PaintsRowUpToColumn()
        {
            using var package = new ExcelPackage();
            var sheet = package.Workbook.Worksheets.Add("Sheet1");

            // The fill covers columns A through the given column of the one row, so D3 and row 2
            // stay unfilled.
            ErrorsOnDescriptionColumnManager<object>.StyleRowWithErrorsBackground(3, sheet, "C");

            Assert.Equal("FFFFFF00", sheet.Cells["A3"].Style.Fill.BackgroundColor.Rgb);
            Assert.Equal("FFFFFF00", sheet.Cells["C3"].Style.Fill.BackgroundColor.Rgb);
            Assert.NotEqual("FFFFFF00", sheet.Cells["D3"].Style.Fill.BackgroundColor.Rgb);
            Assert.NotEqual("FFFFFF00", sheet.Cells["A2"].Style.Fill.BackgroundColor.Rgb);
        }

        [Fact]
        public void MapFilePathToActivity_CreatesMainWorkflow()
        {
            // Main.xaml maps to a new Main workflow, and any other file name gives null.
            Assert.IsType<Main>(MapFilePathToActivity_93063903935340c8aab522ec692cb083.MapFilePathToActivity("Main.xaml"));
            Assert.Null(MapFilePathToActivity_93063903935340c8aab522ec692cb083.MapFilePathToActivity("Other.xaml"));
        }
    }
}
