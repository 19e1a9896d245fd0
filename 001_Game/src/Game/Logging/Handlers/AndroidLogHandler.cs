/*
 * Writes Unity log output to the process's standard streams as lines of the form "level tag:
 * message", using the fixed tag "Unity". Logs and warnings go to standard output; every other log
 * type and all exceptions go to standard error.
 */
using System;
using UnityEngine;

namespace Game.Logging.Handlers
{
    public class AndroidLogHandler : ILogHandler
    {
        private const string TAG = "Unity";

        public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
        {
            // Formatting runs only when arguments are given, so a message containing literal
            // braces and no arguments prints unchanged instead of throwing.
            var message = args != null && args.Length > 0 ? string.Format(format, args) : format;
            var writer = logType == LogType.Log || logType == LogType.Warning ? Console.Out : Console.Error;
            writer.WriteLine("{0} {1}: {2}", Level(logType), TAG, message);
        }

        public void LogException(Exception exception, UnityEngine.Object context)
        {
            Console.Error.WriteLine("E {0}: {1}", TAG, exception);
        }

        private static string Level(LogType logType)
        {
            switch (logType)
            {
                case LogType.Log: return "I";
                case LogType.Warning: return "W";
                // Error, Assert and Exception all fall through to "E".
                default: return "E";
            }
        }
    }
}
