/*
 * Writes each message through Trace.WriteLine as "[ERROR] message", with the log type in brackets.
 */
using System.Diagnostics;

namespace LogLib
{
    public enum LogType
    {
        ERROR
    }

    public static class LogManager
    {
        public static void OutputDebugString(LogType type, object sender, string message)
        {
            Trace.WriteLine(string.Format("[{0}] {1}", type, message));
        }
    }
}
