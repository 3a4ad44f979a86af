using System;
using System.Diagnostics;
using System.Globalization;

namespace WinStore.Instrumentation
{
    /// <summary>
    /// Writes the tasks' log, one line an entry, to the trace listeners with its level as the category.
    /// </summary>
    public static class Log
    {
        public static void LogVerbose(string format, params object[] args)
        {
            Write("Verbose", format, args);
        }

        public static void LogInformation(string format, params object[] args)
        {
            Write("Information", format, args);
        }

        public static void LogWarning(string format, params object[] args)
        {
            Write("Warning", format, args);
        }

        public static void LogExceptionCatch(Exception ex, string message)
        {
            Write("Error", "{0} {1}: {2}", message, ex.GetType().Name, ex.Message);
        }

        private static void Write(string level, string format, params object[] args)
        {
            Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, format, args), level);
        }
    }
}
