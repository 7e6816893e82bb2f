/*
 * Holds a fixed two-item Yes (Id 1) / No (Id 2) list with English and Arabic names. It matches
 * text read from a sheet against any of the three names after trimming and lower-casing both
 * sides. Unlike StatusList, it has no setter, so the list can only be changed through the
 * reference GetList returns.
 */
using System.Collections.Generic;
using System.Linq;
using Excel;

namespace Excel.StaticLists
{
    public class ExcelFileYesOrNoItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ArName { get; set; }
        public string EnName { get; set; }
    }

    public static class YesOrNoList
    {
        private static List<ExcelFileYesOrNoItem> list = new List<ExcelFileYesOrNoItem>();

        static YesOrNoList()
        {
            list.Add(new ExcelFileYesOrNoItem
            {
                Id = 1,
                Name = "Yes",
                EnName = "Yes",
                ArName = "نعم",
            });

            list.Add(new ExcelFileYesOrNoItem
            {
                Id = 2,
                Name = "No",
                EnName = "No",
                ArName = "لا",
            });
        }

        public static List<ExcelFileYesOrNoItem> GetList()
        {
            // Returns the shared list itself, so items a caller adds or removes affect every later
            // lookup.
            return list;
        }

        public static bool ConvertStatusNameToBool(string name)
        {
            // Returns false both for "No" and for unrecognised text such as "maybe"; IsEqualNo is
            // the way to tell those cases apart. A null name throws inside the predicate.
            var stauts = list.Where(a => a.ArName.ToLower().Trim() == name.ToLower().Trim() || a.EnName.ToLower().Trim() == name.ToLower().Trim() || a.Name.ToLower().Trim() == name.ToLower().Trim()).FirstOrDefault();
            if (stauts != null)
            {
                switch (stauts.Id)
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

        public static bool IsEqualYes(string name)
        {
            // The Id == 1 filter runs before name matching, so " yes " or "نعم" gives true, while
            // "No" or unknown text gives false.
            var stauts = list.Where(a => a.Id == 1 && (a.ArName.ToLower().Trim() == name.ToLower().Trim() || a.EnName.ToLower().Trim() == name.ToLower().Trim() || a.Name.ToLower().Trim() == name.ToLower().Trim())).FirstOrDefault();
            if (stauts != null)
            {
                return true;
            }
            return false;
        }

        public static bool IsEqualNo(string name)
        {
            // Mirrors IsEqualYes for the Id 2 item, so only a name of the "No" entry returns true.
            var stauts = list.Where(a => a.Id == 2 && (a.ArName.ToLower().Trim() == name.ToLower().Trim() || a.EnName.ToLower().Trim() == name.ToLower().Trim() || a.Name.ToLower().Trim() == name.ToLower().Trim())).FirstOrDefault();
            if (stauts != null)
            {
                return true;
            }
            return false;
        }

    }
}
