/*
 * A lookup entry holding a long ID and three name strings.
 */
namespace Excel.Models
{
    public class CLKP
    {
        public string Name { get; set; }
        public long ID { get; set; }
        public string EnName { get; set; }
        public string ArName { get; set; }
    }
}
