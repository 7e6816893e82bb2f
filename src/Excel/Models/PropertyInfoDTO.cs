/*
 * A property name with a flag saying whether it is required.
 */
namespace Excel.Models
{
    public class PropertyInfoDTO
    {
        public string PropertyName { get; set; }

        public bool IsRequired { get; set; }
    }
}
