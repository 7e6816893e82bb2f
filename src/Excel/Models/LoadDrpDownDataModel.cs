/*
 * Inputs for loading one dropdown: worksheet and package, CLKP entries, a cell position, column
 * and object names, and an optional default value with its display flag.
 */
using OfficeOpenXml;
using System.Collections.Generic;

namespace Excel.Models
{
    public class LoadDrpDownDataModel
    {
        /// <summary>
        /// Public fields rather than properties; unless reset they span 2 to 30000.
        /// </summary>
        public int StartCell = 2;
        public int EndCell = 30000;
        public ExcelWorksheet worksheet { get; set; }
        public List<CLKP> data { get; set; }
        public string CellPosition { get; set; }
        public string ColumnName { get; set; }
        public ExcelPackage package { get; set; }
        public string objectName { get; set; }
        public bool DisplayDefaultValue;
        public string DefaultValue { get; set; }
    }
}
