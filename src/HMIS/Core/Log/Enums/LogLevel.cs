/*
 * Defines the levels passed to LogFactory.Log; Debug is the only one.
 */
namespace HMIS.Core.Log.Enums
{
    public enum LogLevel
    {
        Debug
    }
}
