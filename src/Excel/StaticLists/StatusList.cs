/*
 * Keeps a shared, replaceable list of bilingual status items, seeded with Active (Id 1) and in
 * Active (Id 2). It turns text read from a sheet into a bool by matching it against any of each
 * item's three names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Excel.StaticLists
{
    public class ExcelFileStatusItem
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public string EnName { get; set; }

        public string ArName { get; set; }
    }

    public static class StatusList
    {
        private static List<ExcelFileStatusItem> List = new List<ExcelFileStatusItem>();

        static StatusList()
        {
            List.Add(new ExcelFileStatusItem
            {
                Id = 1,
                Name = "Active",
                EnName = "Active",
                ArName = "مفعل",
            });

            List.Add(new ExcelFileStatusItem
            {
                Id = 2,
                Name = "in Active",
                EnName = "in Active",
                ArName = "غير مفعل",
            });
        }

        public static void SetList(List<ExcelFileStatusItem> list)
        {
            // Stores the given list itself, so every later lookup and GetList call uses the
            // caller's items.
            List = list;
        }

        public static List<ExcelFileStatusItem> GetList()
        {
            // Returns the live shared list, not a copy.
            return List;
        }

        //convert status name exported from excel to bool
        public static bool ConvertStatusNameToBool(string name)
        {
            // Both sides are lower-cased and trimmed, so " ACTIVE " matches Id 1; a null name
            // throws when ToLower is called on it.
            var status = List.Where(a => a.ArName.ToLower().Trim() == name.ToLower().Trim() || a.EnName.ToLower().Trim() == name.ToLower().Trim() || a.Name.ToLower().Trim() == name.ToLower().Trim()).FirstOrDefault();
            if (status != null)
            {
                // Only Id 1 yields true. Id 2, any other Id and unmatched text all give false, so
                // unknown text can't be told apart from "in Active".
                switch (status.Id)
                {
                    case 1:
                        return true;
                    case 2:
                        return false;
                    default:
                        return false;
                }
            }
            return false;
        }
    }
}
