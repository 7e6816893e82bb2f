/*
 * Inputs for a parent dropdown and its child dropdowns: parent CLKP entries, a list of CLKP lists
 * for the children, both column names, worksheet, package, object name and default-value options.
 */
using OfficeOpenXml;
using System.Collections.Generic;

namespace Excel.Models
{
    public class LoadTwoDependentDrpDownDataModel
    {
        /// <summary>
        /// Same public span fields as the single-dropdown model, defaulting to 2 and 30000.
        /// </summary>
        public int StartCell = 2;
        public int EndCell = 30000;
        public ExcelWorksheet Worksheet { get; set; }
        public List<CLKP> DataOfParent { get; set; }
        public List<List<CLKP>> DataOfChilds { get; set; }
        public string ParentColumnName { get; set; }
        public string ChildsColumnName { get; set; }
        public ExcelPackage Package { get; set; }
        public string ObjectName { get; set; }
        public bool DisplayDefaultValue;
        public string DefaultValue { get; set; }
    }
}
