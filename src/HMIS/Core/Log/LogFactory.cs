/*
 * Writes log lines through System.Diagnostics.Trace, so they reach whatever trace listeners are
 * registered at the time. Each line is tagged with the full name of the type argument T, and
 * exceptions are written with their full ToString text.
 */
using HMIS.Core.Log.Enums;
using System;
using System.Diagnostics;

namespace HMIS.Core.Log
{
    public static class LogFactory<T>
    {
        public static void Log(LogLevel level, string message, LogType type)
        {
            Trace.WriteLine(level + " " + type + " " + typeof(T).FullName + ": " + message);
        }

        public static void LogException(Exception ex)
        {
            Trace.WriteLine("Exception " + typeof(T).FullName + ": " + ex);
        }
    }
}
