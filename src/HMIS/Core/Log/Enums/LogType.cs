/*
 * Defines the categories passed to LogFactory.Log; Api is the only one.
 */
namespace HMIS.Core.Log.Enums
{
    public enum LogType
    {
        Api
    }
}
