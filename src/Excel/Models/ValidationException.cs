/*
 * Number and message pair; it does not derive from Exception, so it cannot be thrown.
 */
namespace Excel.Models
{
    public class ValidationException
    {
        public int Number { get; set; }
        public string Message { get; set; }
    }
}
