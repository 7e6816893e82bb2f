/*
 * One dropdown column for Layout: its name, a hidden column number and name, CLKP source entries,
 * an object name, and an optional default value with its display flag.
 */
using System.Collections.Generic;

namespace Excel.Models.Layout
{
    public class DropDownColumn
    {
        public string ColumnName { get; set; }
        public int IdHiddenColumnNumber { get; set; }
        public List<CLKP> Src { get; set; }
        public string objectName { get; set; }
        public bool DisplayDefaultValue { get; set; }
        public string DefaultValue { get; set; }
        public string HiddenColumnName { get; set; }

    }
}
