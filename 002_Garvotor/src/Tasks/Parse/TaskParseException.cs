/*
 * Parse error carrying a position and an optional file name, with a message like "tasks(3,14):
 * unexpected token"; without a file name the message starts with "(line,column)".
 */
using System;

namespace Garvotor.Tasks.Parse
{
    public class TaskParseException : Exception
    {
        public TaskParseException(int line, int column, string message) : this(line, column, null, message)
        {
        }

        public TaskParseException(int line, int column, string fileName, string message)
            : base(string.Format("{0}({1},{2}): {3}", fileName, line, column, message))
        {
            Line = line;
            Column = column;
            FileName = fileName;
        }

        public int Line { get; private set; }
        public int Column { get; private set; }
        public string FileName { get; private set; }
    }
}
