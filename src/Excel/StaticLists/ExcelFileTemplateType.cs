/*
 * Declares two small Id-plus-text types and two generic static holders, each of which exposes one
 * settable list.
 */
using System.Collections.Generic;

namespace Excel.StaticLists
{
    public class ExcelFileTemplateType
    {
        public int Id { get; set; }

        public string Code { get; set; }
    }


    
    public static class ExcelFileTemplateTypes<TEntity> where TEntity : class
    {
        /// <summary>
        /// A static property on a generic class exists once per type argument, so each TEntity has
        /// its own list; it is null until a caller sets it.
        /// </summary>
        public static List<TEntity> TemplateList { get; set; }
    }


    public class ExcelTemplateType
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }



    public static class ExcelTemplateTypeshere<TEntity> where TEntity : class
    {
        public static List<TEntity> TemplateList { get; set; }
    }
}
