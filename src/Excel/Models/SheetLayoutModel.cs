/*
 * Input to LoadSheetLayout: an optional long ID with an optional int pair, an untyped sheet model
 * object and a header start string.
 */
using System.Collections.Generic;

namespace Excel.Models
{
    public class SheetLayoutModel
    {
        public long? BulkMigrationSteupId { get; set; }
        public KeyValuePair<int, int>? BulkMigrationSteupIdRowCol { get; set; }
        public object SheetModelObj { get; set; }
        public string HeaderStartIndex { get; set; }
    }
}
