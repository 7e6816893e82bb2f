/*
 * Provides the three accepted extension names, .xlsx, .xlsm and .xls, each wrapped in an internal
 * class that holds only a Name.
 */
using System.Collections.Generic;

namespace Excel.StaticLists
{
    internal class ExcelFileExtension
    {
        internal string Name { get; set; }
    }

    internal static class ExcelFileExtensions
    {
        internal static List<ExcelFileExtension> GetList()
        {
            // A new list is built on every call, so a caller that edits the result does not change
            // what later callers get.
            return new List<ExcelFileExtension>
            {
                new ExcelFileExtension
                {
                    Name = ".xlsx",
                },
                new ExcelFileExtension
                {
                    Name = ".xlsm",
                },
                new ExcelFileExtension
                {
                    Name = ".xls",
                },
            };
        }
    }
}
